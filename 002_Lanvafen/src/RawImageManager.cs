/*
 * Singleton over MJTextureLoader that puts textures onto RawImages. Each requested path is
 * recorded under a RawImageFlag so that a whole group can be destroyed later. SetRawImage shows
 * noTex, or the default avatar, for an empty path. Otherwise the RawImage first gets the loader
 * indexer's return value and then the loaded texture in the callback. Paths without "://" are
 * prefixed with UIManager.picturePath. Init must run first, because it loads the placeholder
 * sprites and creates the loader and cache.
 */
using System;
using System.Collections.Generic;
using Lanvafen.MelvoVio.Models;
using UnityEngine;
using UnityEngine.UI;

public class RawImageManager : Singleton<RawImageManager>
{
    private MJTextureLoader textureLoader;

    private Texture loadingTex;
    private Texture noTex;
    private Texture defaultavatar;

    /// <summary>
    /// Holds the unprefixed paths exactly as callers passed them, one list per flag, with
    /// duplicates skipped by CacheTex.
    /// </summary>
    Dictionary<RawImageFlag, List<string>> cacheTex;

    protected override void Init()
    {
        loadingTex = Singleton<UIManager>.Instance.GetSprite("loading_tex").texture;
        noTex = Singleton<UIManager>.Instance.GetSprite("no_tex").texture;
        defaultavatar = Singleton<UIManager>.Instance.GetSprite("default_avatar").texture;
        textureLoader = new MJTextureLoader(loadingTex as Texture2D);
        cacheTex = new Dictionary<RawImageFlag, List<string>>();
    }

    public void SetRawImage(RawImageFlag flag, string path, RawImage rawImage, bool avatar = false, Action callback = null)
    {
        if (!avatar)
        {
            if (string.IsNullOrEmpty(path))
                rawImage.texture = noTex;
            else
            {
                // A path containing "://" is used as a full URL. Anything else is relative, so
                // "a/b.jpg" becomes picturePath + "a/b.jpg".
                rawImage.texture = textureLoader[path.Contains("://") ? path : (Singleton<UIManager>.Instance.picturePath + path),
                    (Texture2D tex) =>
                    {
                        // Unity's destroyed-object check skips the assignment and the callback
                        // when the RawImage was destroyed during loading. The path is cached
                        // either way.
                        if (rawImage)
                        {
                            rawImage.texture = tex;
                            if(callback != null)
                            {
                                callback();
                            }
                        }
                        CacheTex(flag, path);
                    }];
            }
        }
        else
        {
            // Empty paths always get the default avatar with no download.
            if (string.IsNullOrEmpty(path))
                rawImage.texture = defaultavatar;
            else
            {
                // The avatar branch always prefixes picturePath, even when the path contains
                // "://".
                rawImage.texture = textureLoader[Singleton<UIManager>.Instance.picturePath + path,
                    (Texture2D tex) =>
                    {
                        if (rawImage)
                        {
                            rawImage.texture = tex;
                            if (callback != null)
                            {
                                callback();
                            }
                        }
                        CacheTex(flag, path);
                    }];
            }
        }
    }

    public Texture2D GetTex(RawImageFlag flag, string path, bool isReadable = false, Priority priority = Priority.Normal)
    {
        // GetTex records the path before loading, whereas SetRawImage records it inside the load
        // callback.
        CacheTex(flag, path);
        return textureLoader[path.Contains("://") ? path : (Singleton<UIManager>.Instance.picturePath + path), isReadable, priority];
    }

    public Texture2D GetTex(RawImageFlag flag, string path, System.Action<Texture2D> callback, bool isReadable = false, Priority priority = Priority.Normal)
    {
        CacheTex(flag, path);
        return textureLoader[path.Contains("://") ? path : (Singleton<UIManager>.Instance.picturePath + path), callback, isReadable, priority];
    }

    /// <summary>
    /// 销毁指定KEY下的所有图片
    /// </summary>
    /// <param name="flag"></param>
    public void DestroyCacheTex(RawImageFlag flag)
    {
        if (cacheTex.ContainsKey(flag))
        {
            // The flag's paths are copied to an array and destroyed one by one; the list itself is
            // not changed here.
            DestroyTex(cacheTex[flag].ToArray());
        }
    }

    /// <summary>
    /// 销毁指定的图片
    /// </summary>
    /// <param name="path"></param>
    public void DestroyTex(string path)
    {
        // The same "://" rule used when loading builds the key passed to DestroyTexture.
        textureLoader.DestroyTexture(path != null && path.Contains("://") ? path : (Singleton<UIManager>.Instance.picturePath + path));
    }

    /// <summary>
    /// 销毁指定的图片
    /// </summary>
    /// <param name="path"></param>
    public void DestroyTex(string[] path)
    {
        if (path == null)
            return;
        for(int i = 0; i < path.Length; i++)
        {
            DestroyTex(path[i]);
        }
    }

    /// <summary>
    /// 添加图片路径到缓存中
    /// </summary>
    /// <param name="flag"></param>
    /// <param name="path"></param>
    public void CacheTex(RawImageFlag flag, string path)
    {
        // A flag's list is created on first use.
        if (!cacheTex.ContainsKey(flag))
        {
            cacheTex.Add(flag, new List<string>());
        }
        if (!cacheTex[flag].Contains(path))
        {
            cacheTex[flag].Add(path);
        }
    }
}
