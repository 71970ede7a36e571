/*
 * Panel of a selected wall. Start builds a delete button and length and width sliders, and every
 * action goes through ViewHelper.Execute to the selected object.
 */
using Lanvafen.MelvoVio.Models;
using UnityEngine;
using UnityEngine.UI;

public class WallControlView : MonoBehaviour, IControlView
{
    Wall wall;

    public void Open(params object[] args)
    {
        // args[0] must be a Wall. ViewHelper.Open calls this right after instantiating the panel,
        // before Unity runs Start, which reads wall.
        wall = (Wall)args[0];
    }
    void Start()
    {
        transform.Find("Title/Delete").GetComponent<Button>().onClick.AddListener(() =>
        {
            ViewHelper.Execute("Delete");
        });
        // The ranges are the clamps of SetLength and WallWidth; a new length moves both ends.
        new SliderGroup(transform.Find("Length"), Vector2.Distance(DataController.Plan.GetVertexData(wall.StartId), DataController.Plan.GetVertexData(wall.EndId)), 0.1f, 100f,
            value =>
            {
                ViewHelper.Execute("SetLength", value, WallSurfacesController.AdjustType.Both);
            });
        new SliderGroup(transform.Find("Width"), wall.Width, 0.01f, 0.4f,
            value =>
            {
                // Matches the setter of a WallWidth property by its method name. VertexUpdate then
                // rebuilds the wall with the new width.
                ViewHelper.Execute("set_WallWidth", value);
                ViewHelper.Execute("VertexUpdate");
            });
    }
    void Update()
    {
        // Delete acts only when no input field in the panel has focus, so typing in a slider's
        // field is not taken as a delete.
        if (Input.GetKeyUp(KeyCode.Delete) && !System.Array.Exists(GetComponentsInChildren<InputField>(), f => f.isFocused))
            ViewHelper.Execute("Delete");
    }
    public void Close()
    {
        Destroy(gameObject);
    }

    public void Refresh()
    {

    }
}
