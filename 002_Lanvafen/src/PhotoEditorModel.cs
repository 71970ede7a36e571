/*
 * Holds the state shared by the capture editor, photo editor and gallery item controllers. That
 * state is the plan being edited, its pictures, the current picture and, for a capture not yet
 * saved, its JPG bytes. The public methods are the handlers those controllers bind to buttons and
 * input fields. They call APIHelper and then report back through closeCallback, deleteCallback and
 * the deleteOp and newCoverOp flags. Whether tex is null decides two things: whether Download
 * writes those bytes or a cached texture, and whether Descript saves the description at once.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using UnityEngine.UI;
using Lanvafen.MelvoVio;
using System.IO;
using Lanvafen.MelvoVio.Models;
using Lanvafen.Http;

/// <summary>
/// 图集编辑界面模型.
/// </summary>
public class PhotoEditorModel : Singleton<PhotoEditorModel>
{
    /// <summary>
    /// The plan whose cover SetCover changes and whose thumb Delete clears.
    /// </summary>
    public HousePlanInfo info;

    public List<EffectPicture> pics;

    public EffectPicture curPic;

    /// <summary>
    /// JPG bytes of an unsaved capture; null while the current picture is already stored.
    /// </summary>
    public byte[] tex;

    public Action closeCallback;

    /// <summary>
    /// Called with the removed index and the index of the picture shown next, or -1 when no picture
    /// is left.
    /// </summary>
    public Action<int, int> deleteCallback;

    /// <summary>
    /// Set after a successful delete, and newCoverOp after a successful cover change. Both are read
    /// when the photo editor is destroyed, to refresh other views.
    /// </summary>
    public bool deleteOp;

    public bool newCoverOp;

    protected override void Init()
    {
        pics = new List<EffectPicture>();
        deleteOp = false;
        newCoverOp = false;
    }

    /// <summary>
    /// 分享.
    /// </summary>
    public void Share()
    {
    }

    /// <summary>
    /// 下载.
    /// </summary>
    public void Download()
    {
        if (curPic != null)
        {
            FileBrowserController fbc = Singleton<UIManager>.Instance.GetController(UIType.FileBrowserView) as FileBrowserController;

            Singleton<UIManager>.Instance.ShowUI(UIType.FileBrowserView, null, FileBrowserModel.FileBrowserType.Directory, string.Empty);

            fbc.Callback = delegate(string s)
            {
                // The file goes into the chosen directory, named with the picture's name, a
                // 14-digit local timestamp down to the second, and .jpg.
                string p = string.Format("{0}/{1}{2}", s, curPic.Name, DateTime.Now.ToString("yyyyMMddHHmmss") + ".jpg");
                if (tex != null)
                {
                    File.WriteAllBytes(p, tex);
                    HTTPEvents.InfoTipsHandle(InfoStr.Pic_DownLoad_Succee);
                }
                else
                {
                    //缓存的图片
                    Texture2D tex2d = RawImageManager.Instance.GetTex(RawImageFlag.Picture, curPic.Picture, true);

                    if (tex2d != null)
                    {
                        // The cached texture's pixels are copied into a new RGB24 texture of the
                        // same size, and that copy is what gets encoded.
                        Texture2D t = new Texture2D(tex2d.width, tex2d.height, TextureFormat.RGB24, tex2d.mipmapCount > 1);
                        t.SetPixels(tex2d.GetPixels());
                        File.WriteAllBytes(p, t.EncodeToJPG());
                        HTTPEvents.InfoTipsHandle(InfoStr.Pic_DownLoad_Succee);
                    }
                }
            };
        }
    }

    /// <summary>
    /// 保存图片.
    /// </summary>
    public void Save()
    {
        APIHelper.DoWaiting();

        // Uploads the capture bytes with the picture's room, name and description under the
        // current plan. Only an OK status closes the editor.
        APIHelper.UploadEffectPicture(curPic.RoomId, curPic.Name, tex, curPic.Description, HousePlanHelper.Plan.Id, delegate(EffectPicture p, HTTPStatus status)
        {
            if (status == HTTPStatus.OK)
            {
                if (closeCallback != null)
                {
                    closeCallback(); 
                }             
            }
        });
    }

    /// <summary>
    /// 放弃.
    /// </summary>
    public void Giveup()
    {
        if (closeCallback != null)
        {
            closeCallback(); 
        }
    }

    /// <summary>
    /// 设置户型图封面.
    /// </summary>
    public void SetCover()
    {
        // Requires a current picture and a non-empty plan id.
        if (curPic != null && info.Id != string.Empty)
        {
            APIHelper.DoWaiting();

            APIHelper.ApplyHousePlanCover(info.Id, curPic.Id, delegate(Empty e, HTTPStatus status)
            {
                if (status == HTTPStatus.OK)
                {
                    info.Thumb = curPic.Thumb;
                    newCoverOp = true;
                }
            });
        }
    }

    /// <summary>
    /// 删除图片
    /// </summary>
    public void Delete()
    {
        if (curPic == null || info == null)
        {
            return;
        }

        APIHelper.DoWaiting();

        APIHelper.DeleteEffectPicture(curPic.Id, delegate(Empty e, HTTPStatus status)
        {
            if (status == HTTPStatus.OK)
            {
                deleteOp = true;

                // The index is read before removal so the browser knows which dot to drop.
                int index = pics.IndexOf(curPic);             
                Singleton<RawImageManager>.Instance.DestroyTex(curPic.Thumb);
                Singleton<RawImageManager>.Instance.DestroyTex(curPic.Picture);
                pics.Remove(curPic);

                if (curPic.Thumb == info.Thumb)
                {
                    info.Thumb = string.Empty;
                }

                int nextIndex = -1;

                if (pics.Count > 0)
                {
                    // After removal the same index points at the picture that followed. Deleting
                    // the last of 3 gives index 2, and 2 % 2 = 0 wraps to the first picture.
                    nextIndex = index % pics.Count;
                    curPic = pics[nextIndex];
                }
                else
                {
                    curPic = null;
                }

                if (deleteCallback != null)
                {
                    deleteCallback(index, nextIndex); 
                }
            }
        });
    }

    /// <summary>
    /// 设置介绍.
    /// </summary>
    /// <param name="s">S.</param>
    public void Descript(string s)
    {
        curPic.Description = s;

        // 已保存的图片（没有未保存的截图）才存到服务器；截图的介绍随 Save 上传.
        if (tex == null)
        {
            APIHelper.DoWaiting();
            APIHelper.ModifyEffectPicture(curPic.Id, curPic.Name, s, null);
        }
    }
}
