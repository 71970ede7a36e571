/*
 * One recycle bin cell: it shows a plan's thumbnail and name and keeps a tick state. It reports
 * every change to that state, together with the plan, through ChangListEvent, whether the change
 * came from a click on the background or from ChangeIson.
 */
using Lanvafen.MelvoVio.Models;
using System;
using UnityEngine;

/// <summary>
/// 回收站图片及数据
/// </summary>
public class NewRecycleImage : ViewPresenter
{
    public ImageView backGroud;
    public RawImageView showImage;
    public TextView text;
    public ImageView image;
    private HousePlanInfo info;
    public bool ison;
    public Action<bool, HousePlanInfo> ChangListEvent;

    /// <summary>
    /// Static, so every cell shares one fallback texture for plans that have no thumbnail.
    /// </summary>
    public static Texture noPic;
    protected override void WhenAwake()
    {
        ison = false;
        backGroud.AddClickListener(ShowImage);
        base.WhenAwake();
    }

    void OnEnable()
    {
        if (info != null)
        {
            // A cell that is switched back on redraws from the plan it last held.
            FillData(info);
        }
    }

    /// <summary>
    /// 填充数据
    /// </summary>
    /// <param name="info"></param>
    public void FillData(HousePlanInfo info)
    {
        if (noPic == null)
        {
            // Taken from the first cell that fills, before this call can set a thumbnail on it.
            noPic = this.showImage.RawImageTexture;
        }
        this.info = info;
        this.transform.name = info.Id;
        // An empty or null Thumb falls back to the shared texture, so a reused cell does not keep
        // the previous plan's picture.
        if (!string.IsNullOrEmpty(info.Thumb))
        {
            Singleton<RawImageManager>.Instance.SetRawImage(RawImageFlag.Picture, info.Thumb, showImage.rawImage);
        }
        else if (noPic != null)
        {
            showImage.rawImage.texture = noPic;
        }
        text.TextContent = info.Name;
    }

    /// <summary>
    /// 点击backGroud事件让image勾显示
    /// </summary>
    public void ShowImage(GameObject go)
    {
        if (!ison)
        {
            image.gameObject.SetActive(true);
            // Each click flips ison, shows or hides the tick to match, then reports the new state.
            ison = !ison;
            if (ChangListEvent != null)
            {
                ChangListEvent(ison, info);
            }
        }
        else
        {
            image.gameObject.SetActive(false);//关闭勾勾
            ison = !ison;
            if (ChangListEvent != null)
            {
                ChangListEvent(ison, info);
            }
        }
    }

    /// <summary>
    /// 被全选点击后启动勾勾显示
    /// </summary>
    public void ChangeIson(bool select)
    {
        // Unlike ShowImage, this reports even when the state does not change, and ChangList
        // ignores the repeat.
        if (select)
        {
            this.ison = select;
            if (!image.gameObject.activeSelf)
            {
                image.gameObject.SetActive(true);
            }
            if (ChangListEvent != null)
            {
                ChangListEvent(ison, info);
            }
        }
        else
        {
            this.ison = select;
            if (image.gameObject.activeSelf)
            {
                image.gameObject.SetActive(false);
            }
            if (ChangListEvent != null)
            {
                ChangListEvent(ison, info);
            }
        }
    }
}
