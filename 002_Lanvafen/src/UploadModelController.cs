/*
 * Upload panel flow: the close button goes back one UI step, and the select button opens the file
 * browser for fbx files with Upload as its callback. Upload shows the file name and sends the
 * file. On an OK answer it stores the link on UploadModelManager and loads that bundle. Edit
 * copies the prefab into the manager, measures it, and swaps this view for EditModelView.
 */
using Lanvafen.MelvoVio;
using Lanvafen.Http;
using UnityEngine;

/// <summary>
/// Uploads the picked model file; the server answers the link of the bundle made from it, whose
/// model becomes UploadModelManager's model, edited next in EditModelView.
/// </summary>
public class UploadModelController : UIController
{
    public UploadModelController()
        : base(UIType.UploadModelView, UILayer.Forward, UIDepth.Forward)
    {
    }

    protected override void SetView()
    {
        UploadModelView uploadView = view as UploadModelView;
        uploadView.close.AddClickListener(go => Singleton<UIManager>.Instance.BackUI());
        uploadView.select.button.onClick.AddListener(SelectFile);
    }

    private void SelectFile()
    {
        FileBrowserController browser = Singleton<UIManager>.Instance.GetController(UIType.FileBrowserView) as FileBrowserController;
        Singleton<UIManager>.Instance.ShowUI(UIType.FileBrowserView, null, FileBrowserModel.FileBrowserType.File, "fbx");
        // Upload gets the path that the browser passes to Callback.
        browser.Callback = Upload;
    }

    private void Upload(string path)
    {
        if (string.IsNullOrEmpty(path) || view == null)
        {
            return;
        }
        (view as UploadModelView).fileName.TextContent = IOHandle.GetFileName(path);
        APIHelper.DoWaiting();
        // Leading dots are trimmed, so an extension of ".fbx" is sent as "fbx".
        APIHelper.UploadGoodsFile(ConfigHelper.Address, IOHandle.Read(path), IOHandle.GetExtension(path).TrimStart('.'), (url, status) =>
        {
            // Any other status stores nothing and loads nothing.
            if (status == HTTPStatus.OK)
            {
                Singleton<UploadModelManager>.Instance.modelLink = url.Link;
                AssetBundleManager.LoadAsset<GameObject>(ConfigHelper.WebConfig.BundlePath + url.Link, "UploadModel", Edit);
            }
        });
    }

    /// <summary>
    /// modelSize is the size in metres of the model's renderers.
    /// </summary>
    private void Edit(GameObject prefab)
    {
        if (prefab == null)
        {
            // modelLink still holds the link set in Upload, even though this load failed.
            HTTPEvents.ErrorHandle(-1, "模型加载失败");
            return;
        }
        UploadModelManager manager = Singleton<UploadModelManager>.Instance;
        manager.model = Object.Instantiate(prefab);
        // Instantiate adds "(Clone)" to the copy's name, so the prefab's name is put back.
        manager.model.name = prefab.name;
        if (manager.model.GetComponent<MaterialsPicker>() == null)
        {
            manager.model.AddComponent<MaterialsPicker>();
        }
        // The box starts with zero size at the model's position, so that point is always inside
        // it. Renderers spanning x 1 to 3 on a model at x 0 give a width of 3, not 2. With no
        // renderers, modelSize is zero.
        Bounds bounds = new Bounds(manager.model.transform.position, Vector3.zero);
        foreach (Renderer render in manager.model.GetComponentsInChildren<Renderer>())
        {
            bounds.Encapsulate(render.bounds);
        }
        manager.modelSize = bounds.size;
        DestroyView(() => Singleton<UIManager>.Instance.ShowUI(UIType.EditModelView, null, -1));
    }
}
