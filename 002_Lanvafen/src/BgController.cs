/*
 * Registers the background view on the forward layer and forward depth.
 */
using UnityEngine;
using DG.Tweening;

public class BgController : UIController
{
    public BgController() : base(UIType.BgView, UILayer.Forward, UIDepth.Forward)
    { }
}
