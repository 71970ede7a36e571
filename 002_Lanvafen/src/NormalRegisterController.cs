/*
 * Registration controller for the normal register view, on the Forward layer at UIDepth.LastDepth.
 */
using UnityEngine;
using Lanvafen.MelvoVio.Models;
using Lanvafen.Http;
using Lanvafen.MelvoVio;

public class NormalRegisterController : RegisterController
{
    public NormalRegisterController() : base(UIType.NormalRegisterView, UILayer.Forward, UIDepth.LastDepth) { }
}
