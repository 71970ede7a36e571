using UnityEngine;
using Lanvafen.MelvoVio.Models;

/// <summary>
/// The close-up panel of a picked material: its metallic and smoothness, each a slider with a
/// number input, sent to the selected MaterialControl.
/// </summary>
public class MaterialControlView : MonoBehaviour, IControlView
{
    private SliderGroup metallic;
    private SliderGroup smoothness;

    /// <summary>
    /// args[0] is the material's IMaterial.
    /// </summary>
    public void Open(params object[] args)
    {
        IMaterial material = (IMaterial)args[0];
        metallic = new SliderGroup(transform.Find("Metallic"), material.Metallic, 0, 1, value => ViewHelper.Execute("Metallic", value));
        smoothness = new SliderGroup(transform.Find("Smoothness"), material.Smoothness, 0, 1, value => ViewHelper.Execute("Smoothness", value));
    }

    public void Close()
    {
        Destroy(gameObject);
    }

    public void Refresh()
    {

    }
}
