/*
 * Registration controller for the home register view, on the Forward layer at Forward depth.
 */
using UnityEngine;
using Lanvafen.MelvoVio.Models;
using Lanvafen.Http;
using Lanvafen.MelvoVio;

public class HomeRegisterController : RegisterController
{
    public HomeRegisterController() : base(UIType.HomeRegisterView, UILayer.Forward, UIDepth.Forward) { }
}
