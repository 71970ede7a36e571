/*
 * Shows one gallery picture in its own view. PassValue makes it the model's current picture, binds
 * share, download and close, and loads its texture through RawImageManager. SetView and
 * DestroyView clear PhotoEditorModel.tex, so the model treats this picture as stored: Download
 * saves the cached texture, and a description change would go to the server. DestroyView unbinds
 * the handlers and releases the texture cached for the picture path.
 */
using System;
using Lanvafen.MelvoVio.Models;
using Lanvafen.MelvoVio;
using Lanvafen.Http;

/// <summary>
/// 图集库：单个图片.
/// </summary>
public class PictureGallerysItemController : UIController
{
    /// <summary>
    /// Path of the loaded picture, kept so that DestroyView can release its cached texture.
    /// </summary>
    private string texPath = string.Empty;

    /// <summary>
    /// The picturegallerysitem controller.
    /// </summary>
    public PictureGallerysItemController()
        : base(UIType.PictureGallerysItemView, UILayer.Forward, UIDepth.Forward)
    {
    }

    /// <summary>
    /// Passs the value.
    /// </summary>
    /// <param name="args">Arguments.</param>
    public override void PassValue(params object[] args)
    {
        if (args != null && args.Length > 0 && view != null)
        {
            EffectPicture pic = (EffectPicture)args[0];
            // Set before the null check, so a null argument also clears the model's current
            // picture.
            PhotoEditorModel.Instance.curPic = pic;

            // Assigning closeCallback below replaces any earlier handler, so the model's close
            // requests destroy this view.
            if (pic != null)
            {
                //设置回调
                PhotoEditorModel.Instance.closeCallback = CloseCallback;

                //注册事件
                (view as PictureGallerysItemView).share.button.onClick.AddListener(PhotoEditorModel.Instance.Share);
                (view as PictureGallerysItemView).download.button.onClick.AddListener(PhotoEditorModel.Instance.Download);
                (view as PictureGallerysItemView).close.button.onClick.AddListener(CloseCallback);

                (view as PictureGallerysItemView).descript.TextContent = pic.Description;
                 
                //缓存资源
                texPath = pic.Picture;
                Singleton<RawImageManager>.Instance.GetTex(RawImageFlag.Picture, pic.Picture, delegate(UnityEngine.Texture2D tex)
                {
                    (view as PictureGallerysItemView).picture.RawImageTexture = tex;
                    
                    //自适应换算
                    UnityEngine.UI.RawImage img = (view as PictureGallerysItemView).picture.rawImage;
                    UnityEngine.RectTransform p = img.transform.parent as UnityEngine.RectTransform;
                    float w = p.rect.width;
                    // Same 16:9 sizing as the capture editor: a 1280-wide parent gives an image
                    // 1280 by 720.
                    float h = (w / 1920f) * 1080f;
                    img.rectTransform.sizeDelta = new UnityEngine.Vector2(w, h);
                }
                );
            }
        }
    }

    /// <summary>
    /// 设置视图.
    /// </summary>
    protected override void SetView()
    {
        PhotoEditorModel.Instance.tex = null;
    }

    /// <summary>
    /// 关闭回调.
    /// </summary>
    private void CloseCallback()
    {
        DestroyView();
    }

    /// <summary>
    /// Destroies the view.
    /// </summary>
    /// <param name="callback">Callback.</param>
    public override void DestroyView(Action callback = null)
    {
        if (view != null)
        {
            PhotoEditorModel.Instance.closeCallback -= CloseCallback;

            (view as PictureGallerysItemView).share.button.onClick.RemoveListener(PhotoEditorModel.Instance.Share);
            (view as PictureGallerysItemView).download.button.onClick.RemoveListener(PhotoEditorModel.Instance.Download);
            (view as PictureGallerysItemView).close.button.onClick.RemoveListener(CloseCallback);

            // Releases the texture requested in PassValue.
            Singleton<RawImageManager>.Instance.DestroyTex(texPath);
            PhotoEditorModel.Instance.tex = null;

            base.DestroyView(callback);
        }
    }
}
