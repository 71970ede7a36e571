/*
 * Loads a floor-plan image onto this object's renderer, either picked from disk through the file
 * browser or fetched by path, and then opens the plotting-scale view. The upload event runs
 * TakePhoto, then the browser callback, then TakePhotoFinished. There, .dwg files are sent to the
 * server for a base64 image and other files are read locally; both paths end in LoadTexture and
 * GetPlottingScale. The download event runs DownloadUnitMap, which adds a crop step before the
 * scale view. The static isNewDesign flag, which this class only ever clears, adds a plan-capacity
 * check and makes the scale step start a new plan first.
 */
using Lanvafen.MelvoVio;
using Lanvafen.MelvoVio.Models;
using Lanvafen.Http;
using System.Collections;
using System.IO;
using UnityEngine;

public class TakePic : MonoBehaviour {
    public static bool isNewDesign = false;
    private Renderer render;
    void Start()
    {
        // These registrations are undone in OnDestroy, so the dispatcher stops calling this
        // object's handlers once it is destroyed.
        EventDispatcher.AddListener(MyEventType.UploadButton, TakePhoto);
        EventDispatcher.AddListener<string>(MyEventType.DownLoadUnitMap, DownloadUnitMap);
        render = transform.GetComponent<Renderer>();
    }

    void OnDestroy()
    {
        EventDispatcher.RemoveListener(MyEventType.UploadButton, TakePhoto);
        EventDispatcher.RemoveListener<string>(MyEventType.DownLoadUnitMap, DownloadUnitMap);
    }

    void TakePhoto()
    {
        if(isNewDesign)
        {
            if (!Singleton<MainModel>.Instance.CheckCapacity())
            {
                // The count put into the message is the literal 3, not a value read from the
                // model.
                HTTPEvents.ErrorHandle(-1, string.Format("当前已经创建{0}个方案了，请关闭一个后再新建！", 3));
                return;
            }
        }
        // The controller is looked up before ShowUI, and its Callback is set afterwards; the
        // chosen path comes back through that callback.
        FileBrowserController controller = Singleton<UIManager>.Instance.GetController(UIType.FileBrowserView) as FileBrowserController;
        Singleton<UIManager>.Instance.ShowUI(UIType.FileBrowserView, null, FileBrowserModel.FileBrowserType.File, "png|jpg|jpeg|bmp|gif|dwg");
        controller.Callback = delegate (string s) { TakePhotoFinished(s);  };
    }

    void DownloadUnitMap(string path)
    {
        var mTexLoader = new MJTextureLoader(null);
        // A path containing "://" is used as given; any other path is prefixed with the UI
        // manager's picture folder, so "a.png" becomes picturePath + "a.png".
        Debug.Log(path.Contains("://") ? path : Singleton<UIManager>.Instance.picturePath + path);
        // The indexer's return value is assigned now, and the lambda later replaces it with the
        // texture it receives, fits the width and opens the crop tool with a 2048×2048 size
        // argument.
        render.material.mainTexture = mTexLoader[path.Contains("://") ? path : Singleton<UIManager>.Instance.picturePath + path,
                                                  (Texture2D tex) =>
                                                  {
                                                      render.material.mainTexture = tex;
                                                      render.transform.localScale = new Vector3(tex.width * 1.0f / (tex.height),1,1);
                                                      Singleton<UIManager>.Instance.ShowUI(UIType.CropToolView, null, render.material.mainTexture, false, new Vector2(2048, 2048));
                                                      CropToolController cropController = Singleton<UIManager>.Instance.GetController(UIType.CropToolView) as CropToolController;
                                                      // Cancelling and finishing the crop both go on to
                                                      // the plotting-scale view; only finishing swaps in
                                                      // the cropped texture and refits the width.
                                                      cropController.OnCancel = () =>
                                                      {
                                                          StartCoroutine(GetPlottingScale());
                                                      };
                                                      cropController.OnCompleted = (Texture2D cropTex) =>
                                                      {
                                                          StartCoroutine(GetPlottingScale());
                                                          render.material.mainTexture = cropTex;
                                                          render.transform.localScale = new Vector3(cropTex.width * 1.0f / (cropTex.height), 1, 1);
                                                      };
                                                  },
                                                  true, Priority.Normal];
        render.enabled = true;
        RoomManager.Instance.RenderEnable(true);
        // This runs as soon as the indexer returns, so it sizes the object to whatever texture
        // that call returned.
        render.transform.localScale = new Vector3(render.material.mainTexture.width * 1.0f / (render.material.mainTexture.height), 1, 1);
    }

    private void TakePhotoFinished(string path)
    {
        if (string.IsNullOrEmpty(path)) return;
        // The extension is lowercased so ".DWG" takes the upload branch too.
        var extension = System.IO.Path.GetExtension(path).ToLower();
        if(extension == ".dwg")
        {
            APIHelper.DoWaiting();
            APIHelper.UploadFile(IOHandle.Read(path), extension.TrimStart('.'), (FileURL fileURL, HTTPStatus status) =>
            {
                // The reply is used only with OK status and non-null Data; otherwise nothing
                // follows and no scale view opens.
                if(status == HTTPStatus.OK && fileURL.Data != null)
                {
                    StartCoroutine(GetPlottingScale(fileURL.Link));
                    var data = System.Convert.FromBase64String(fileURL.Data);
                    LoadTexture(data);
                    // The decoded image is cached in the temporary cache folder under the MD5 of
                    // the link's file name.
                    System.String fileMD5 = Md5Hash.GetMd5Hash(IOHandle.GetFileName(fileURL.Link));
                    IOHandle.Save(data, MJPath.TemporaryCacheFilePath + fileMD5);
                }
            });
        } else
        {
            StartCoroutine(GetPlottingScale());
            LoadTexture(IOHandle.Read(path));
        }
    }

    private void LoadTexture(byte[] image)
    {
        // The 1×1 size is a placeholder; LoadImage resizes the texture to the decoded image.
        var texture = new Texture2D(1, 1);
        texture.LoadImage(image);
        render.material.mainTexture = texture;
        render.enabled = true;
        RoomManager.Instance.RenderEnable(true);
        // The X scale is width over height, with Y and Z at 1, so 1024×512 gives (2,1,1).
        render.transform.localScale = new Vector3(texture.width * 1.0f / (texture.height), 1, 1);
    }

    /// <summary>
    /// With a main camera and no new design, this opens the scale view at once. Otherwise it
    /// creates a new plan, waits one frame before touching the camera, opens the view and clears
    /// isNewDesign. texPath is null for locally loaded images.
    /// </summary>
    private IEnumerator GetPlottingScale(string texPath = null)
    {
        if (Camera.main && !isNewDesign)
        {
            Camera.main.orthographicSize = 6.5f;
            Singleton<UIManager>.Instance.ShowUI(UIType.PlottingScaleView, null, texPath);
        } else
        {
            GlobalFunc.NewPlan();
            yield return null;
            Camera.main.orthographicSize = 6.5f;
            Singleton<UIManager>.Instance.ShowUI(UIType.PlottingScaleView, null, texPath);
            isNewDesign = false;
        }
    }
}
