/*
 * Shows one gallery entry: FillData sets the caption and sizes its button to the name, and Update
 * requests the thumbnail once the item's y lies strictly between the gallery view's bounds, then
 * resizes the image in the callback.
 */
using Lanvafen.MelvoVio.Models;
using UnityEngine;
using UnityEngine.UI;

public class PictureGallerysItem : MonoBehaviour
{
    //显示标题
    private RawImage rawImage;
    private Text label;

    private Transform m_Transform;
    private bool loadText;

    public EffectPicture pic;

    public float pos;

    private void Awake()
    {
        m_Transform = transform;
    }

    void Start()
    {
        rawImage = GetComponentInChildren<RawImage>();
        label = transform.Find("Button/Text").GetComponent<Text>();
    }

    public void FillData(EffectPicture pic)
    {
        // FillData can run before Start, so it looks up the child components itself while label is
        // still unset.
        if (!label) { Start(); }     
        this.pic = pic;
        label.text = pic.Name;

        var len = pic.Name.Length;
        var rect = label.transform.parent as RectTransform;
        // A five-character name gives a 200-wide button (40 per character); the height stays 37.4.
        rect.sizeDelta = new Vector2(40 * len, 37.4f);
    }

    public void Update()
    {
        if (!loadText &&
            m_Transform.position.y > PictureGallerysView.yMin
            && m_Transform.position.y < PictureGallerysView.yMax
            && this.pic != null
            && !string.IsNullOrEmpty(this.pic.Thumb))
        {
            // Set before the request, so the thumbnail is requested only once while the item stays
            // in range.
            loadText = true;
            Singleton<RawImageManager>.Instance.SetRawImage(RawImageFlag.Picture, this.pic.Thumb, rawImage, false, () =>
            {
                UIUtility.ImageResize(rawImage);
            });
        }

        pos = m_Transform.position.y;
    }
}
