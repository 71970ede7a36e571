/*
 * Downloads textures by url on the shared MiniMonoBehaviour and caches each one by url. A cached
 * texture is answered at once. Otherwise the caller's callback joins loading and the placeholder
 * is returned, with only one download per url however many callers ask. Load caches the result and
 * calls the gathered callbacks.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Downloads textures by url. An indexer answers the loaded texture, or the loading texture while
/// the download runs, and the callback gets the loaded texture.
/// </summary>
public class MJTextureLoader
{
    Texture2D loadingTex;
    Dictionary<string, Texture2D> textures = new Dictionary<string, Texture2D>();
    /// <summary>
    /// Callbacks for each url still downloading, combined into one delegate; an entry lasts from
    /// the first request until Load finishes.
    /// </summary>
    Dictionary<string, Action<Texture2D>> loading = new Dictionary<string, Action<Texture2D>>();

    public MJTextureLoader()
    {
    }

    public MJTextureLoader(Texture2D loadingTex)
    {
        this.loadingTex = loadingTex;
    }

    public Texture2D this[string url, Action<Texture2D> callback]
    {
        get { return this[url, callback, false, Priority.Normal]; }
    }

    public Texture2D this[string url, bool isReadable, Priority priority]
    {
        get { return this[url, null, isReadable, priority]; }
    }

    public Texture2D this[string url, Action<Texture2D> callback, bool isReadable, Priority priority]
    {
        get
        {
            Texture2D texture;
            if (textures.TryGetValue(url, out texture))
            {
                if (callback != null)
                    callback(texture);
                return texture;
            }

            if (loading.ContainsKey(url))
            {
                // A repeat request while the url is downloading only adds its callback, so one
                // download serves every caller.
                loading[url] += callback;
            }
            else
            {
                loading[url] = callback;
                MJSingleton<MiniMonoBehaviour>.Instance.StartCoroutine(Load(url));
            }

            // Callers read the size of what they get at once, so there is always a placeholder.
            if (loadingTex == null)
                loadingTex = new Texture2D(1, 1);
            return loadingTex;
        }
    }

    IEnumerator Load(string url)
    {
        WWW www = new WWW(url);
        yield return www;

        Action<Texture2D> callback = loading[url];
        // Removed before the error check, so after a failed download its callbacks are never
        // called and the next request downloads it again.
        loading.Remove(url);
        if (string.IsNullOrEmpty(www.error))
        {
            Texture2D texture = www.texture;
            textures[url] = texture;
            if (callback != null)
                callback(texture);
        }
        www.Dispose();
    }

    /// <summary>
    /// A later request for this url downloads it again.
    /// </summary>
    public void DestroyTexture(string url)
    {
        Texture2D texture;
        if (textures.TryGetValue(url, out texture))
        {
            UnityEngine.Object.Destroy(texture);
            textures.Remove(url);
        }
    }

    public void DestroyTexture()
    {
        foreach (Texture2D texture in textures.Values)
            UnityEngine.Object.Destroy(texture);
        textures.Clear();
    }
}
