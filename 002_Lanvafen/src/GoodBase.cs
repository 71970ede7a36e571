/*
 * Unity component that stores an integer id on a GameObject.
 */
using UnityEngine;

public class GoodBase : MonoBehaviour {
	public int id;
}
