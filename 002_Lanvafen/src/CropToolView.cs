/*
 * Holds the crop panel's widgets for the controller. WhenAwake finds the RawImage child and
 * records its starting width and height, which the controller later reduces. It locates the crop
 * control by a path searched across the whole scene rather than under this transform. Each frame,
 * a left or right mouse press is passed to UIUtility.IsHitUI, whose callback closes the crop view
 * through the UI manager.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class CropToolView : ViewPresenter
{
    public Texture2D sourceTexture;

    /// <summary>
    /// 取消
    /// </summary>
    public Button cancel;

    /// <summary>
    /// 完成
    /// </summary>
    public Button complete;

    /// <summary>
    /// 裁剪
    /// </summary>
    public CropToolControl cropToolControl;

    /// <summary>
    /// 裁剪区域
    /// </summary>
    public RectTransform rawImage;
    public float rawWidth;
    public float rawHeight;

    protected override void WhenAwake()
    {
        rawImage = transform.Find("RawImage").GetComponent<RectTransform>();
        rawWidth = rawImage.GetComponent<RectTransform>().rect.width;
        rawHeight = rawImage.GetComponent<RectTransform>().rect.height;
        cropToolControl = GameObject.Find("RawImage/CapImage/highlight").transform.GetComponent<CropToolControl>();
    }

    void Update()
    {
        if (Input.GetMouseButtonDown(0) || Input.GetMouseButtonDown(1))
        {
            UIUtility.IsHitUI(transform, null, () =>
            {
                Singleton<UIManager>.Instance.DestroyUI(UIType.CropToolView);
            });
        }
    }
}
