/*
 * Lets the user pick a local image file, crops it and hands the result to a callback set by the
 * caller. SelectFile opens the file browser, and the chosen file is copied into the temporary
 * cache and loaded in a coroutine on a shared host object. The loaded image is then shown in the
 * crop tool at 512 by 512. When cropping completes, the texture is recorded once in texList,
 * passed to callback if one is set, and the temporary copy is deleted; Destroy destroys every
 * recorded texture.
 */
using UnityEngine;
using System.Collections;
using System.IO;
using System.Collections.Generic;
using System;

/// <summary>
/// 调用相册/相机图片时使用类
/// </summary>
public class GetLocalPic
{
    public Action<Texture2D> callback;
    /// <summary>
    /// Every cropped texture returned, without duplicates, so that Destroy can release them.
    /// </summary>
    private List<Texture2D> texList;
    public GetLocalPic()
    {
        texList = new List<Texture2D>();
    }

    public void Destroy()
    {
        for (int i = 0; i < texList.Count; i++)
        {
            GameObject.Destroy(texList[i]);
        }
    }

    public void SelectFile()
    {
        FileBrowserController con = (Singleton<UIManager>.Instance.GetController(UIType.FileBrowserView) as FileBrowserController);
        Singleton<UIManager>.Instance.ShowUI(UIType.FileBrowserView, null, FileBrowserModel.FileBrowserType.File, "png|jpg|jpeg|bmp|gif");
        con.Callback = TakePhotoFinished;
    }

    private void TakePhotoFinished(string path)
    {
        if (string.IsNullOrEmpty(path)) return;
        string savePath = string.Format("{0}{1}{2}", MJPath.TemporaryCacheFilePath, DateTime.Now.Ticks, Path.GetExtension(path));
        File.Copy(path, savePath, true);

        MJSingleton<MiniMonoBehaviour>.Instance.StartCoroutine(LoadTexture(savePath));
    }

    private IEnumerator LoadTexture(string path)
    {
        WWW www = new WWW("file:///" + path);
        while (!www.isDone)
        {
            yield return null;
        }
        // On a load error the coroutine ends and the crop tool is not opened.
        if (www.error != null) yield break;

        Singleton<UIManager>.Instance.ShowUI(UIType.CropToolView, null, www.texture, true, new Vector2(512, 512));
        CropToolController cropToolC = (Singleton<UIManager>.Instance.GetController(UIType.CropToolView) as CropToolController);
        cropToolC.OnCompleted = (tex) =>
        {
            if (!texList.Contains(tex))
                texList.Add(tex);

            if (callback != null)
            {
                callback(tex);
            }
            File.Delete(path);
        };
    }
}
