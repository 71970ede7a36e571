/*
 * An empty MonoBehaviour; attaching it adds a component with no behaviour.
 */
using UnityEngine;

public class WallView : MonoBehaviour {

}
