using UnityEngine;

/// <summary>
/// The model being uploaded, shared by the model editing panels.
/// </summary>
public class UploadModelManager : Singleton<UploadModelManager>
{
    public GameObject model;
    // The link UploadGoodsFile answered for the model; EditModelView saves the goods item with it.
    public string modelLink;
    public Vector3 modelSize;
    public AssistPlaneType assistPlaneType;

    public void SetLayer(GameObject go, int layer)
    {
        go.layer = layer;
        foreach (Transform child in go.transform)
            SetLayer(child.gameObject, layer);
    }
}
