/*
 * Drives the crop panel. PassValue loads the source texture, a crop flag and a size limit into the
 * view, then shrinks the preview rectangle to the image's aspect ratio. SetView wires the two
 * buttons: cancel invokes OnCancel and closes the panel, while complete takes the cropped texture
 * from the view's crop control, hands it to OnCompleted, and closes both this panel and the file
 * browser panel. PassValue reads cropToolView, which only SetView assigns.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

public class CropToolController : UIController
{
    public Texture2D sourceTexture2D;
    public Texture2D targetTexture2D;
    public Action OnCancel;                            //关闭回调 
    public Action<Texture2D> OnCompleted;

    //View script 
    private CropToolView cropToolView;

    public CropToolController() : base(UIType.CropToolView, UILayer.Forward, UIDepth.Forward) { }
    protected override void SetView()
    {
        //set up current view
        cropToolView = view as CropToolView;

        cropToolView.cancel.onClick.AddListener(() =>
        {
            //关闭回调
            if (OnCancel != null)
                OnCancel();
            DestroyView();
        });

        cropToolView.complete.onClick.AddListener(() =>
        {
            Texture2D targetTexture2D = cropToolView.cropToolControl.complete();
            //显示图片 跳转模型页面
            if (OnCompleted != null)
                OnCompleted(targetTexture2D);
            DestroyView();
            //销毁文件选择界面
            FileBrowserController ctrl = Singleton<UIManager>.Instance.GetController(UIType.FileBrowserView) as FileBrowserController;
            ctrl.DestroyView();
        });
    }

    public override void PassValue(params object[] args)
    {
        // With null args, the texture and preview size already stored are applied again without
        // change.
        if (args != null)
        {
            // Expected order: args[0] is the texture, args[1] is a bool for the crop control and
            // args[2] is a Vector2 size limit. The two value-type casts throw if the types differ.
            sourceTexture2D = args[0] as Texture2D;
            cropToolView.cropToolControl.ison = (bool)args[1];
            cropToolView.cropToolControl.maxSize = (Vector2)args[2];

            //求 RawImage 高宽比
            float viewRadius = cropToolView.rawHeight * 1.0f / cropToolView.rawWidth;

            //求 图片 高宽
            float imageRadius = sourceTexture2D.height * 1.0f / sourceTexture2D.width;

            //判断 视觉界面大小
            if (imageRadius > viewRadius)
                cropToolView.rawWidth = cropToolView.rawHeight * sourceTexture2D.width * 1.0f / sourceTexture2D.height;
            else
                cropToolView.rawHeight = cropToolView.rawWidth * sourceTexture2D.height * 1.0f / sourceTexture2D.width;
        }

        // One side has now been reduced so the rectangle matches the image's height-to-width
        // ratio. For example, a 400x300 view and a 1000x1000 image give an image ratio of 1, which
        // is above the view ratio of 0.75, so the width becomes 300*1000/1000 = 300. The stored
        // rawWidth and rawHeight are overwritten, so a later call starts from the reduced size.
        cropToolView.rawImage.sizeDelta = new Vector2(cropToolView.rawWidth, cropToolView.rawHeight);
        cropToolView.rawImage.GetComponent<RawImage>().texture = sourceTexture2D;
    }

    public override void DestroyView(Action callback = null)
    {
        // The view guard makes a repeat call do nothing once the view is gone. Listeners are
        // removed before the base destroys the view.
        if (view)
        {
            cropToolView.cancel.onClick.RemoveAllListeners();
            cropToolView.complete.onClick.RemoveAllListeners();
            base.DestroyView(callback);
        }
    }
}
