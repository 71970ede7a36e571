/*
 * Component holding a style ID and tone ID, both hidden from the Inspector and starting at -1.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class InfoViewStyleSingleItem : MonoBehaviour
{

    [HideInInspector]
	public int styleID = -1;
    [HideInInspector]
	public int toneID = -1;
}
