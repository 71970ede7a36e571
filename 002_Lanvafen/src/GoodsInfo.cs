/*
 * Holds a goods entry and its id on a scene object.
 */
using UnityEngine;
using Lanvafen.MelvoVio.Models;


public class GoodsInfo:MonoBehaviour
{
	public int      id;
	public GoodsItem  item;
}
