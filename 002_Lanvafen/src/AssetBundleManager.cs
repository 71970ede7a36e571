/*
 * Fetches encrypted asset bundles by url from a local path, a disk cache or the network, decrypts
 * them, loads each one's first asset, and passes it to callbacks tagged with a group so that
 * groups can be released together. Request and LoadAsset register an AssetBundleRef and append the
 * url to toBeQueue and currentBatch. CheckLoaderQueue starts _DownLoadFile coroutines, and each
 * finished coroutine calls it again so the queue drains. Every coroutine rechecks assetBundleRefs
 * after yielding, so removing a url through Destroy, DestroyByGroup or DestroyALL makes its
 * waiters return.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;
using System;
using Lanvafen.Http;

public static class AssetBundleManager
{
    /// <summary>
    /// Per-url load state shared by every coroutine waiting on that url. isDone ends the byte phase
    /// and isAsyncDone ends bundle loading; both are also set on failure, with binary and
    /// assetObject left null.
    /// </summary>
    class AssetBundleRef
    {
        public string url;
        public List<string> groups = new List<string>();
        public AssetBundle assetBundle;
        public UnityEngine.Object assetObject;
        public byte[] binary;
        public bool isDone;
        public bool isAsyncDone;
    }

    static string cacheDirectory;
    /// <summary>
    /// Counts only network downloads in wwws; reads from a local file or the cache do not count
    /// toward the cap.
    /// </summary>
    static int maxTaskNumber = 5;

    /// <summary>
    /// Removing a url here cancels its running download, because _DownLoadFile checks every frame
    /// that its WWW is still listed.
    /// </summary>
    static Dictionary<string, WWW> wwws = null;
    static Dictionary<string, AssetBundleRef> assetBundleRefs = null;
    
    static List<string> toBeQueue = null;
    /// <summary>
    /// Holds each url requested since the loader last went idle and is the denominator of
    /// Progress(). CheckLoaderQueue empties it when nothing is queued or downloading.
    /// </summary>
    static List<string> currentBatch = null;

    static AssetBundleManager()
    {
        cacheDirectory = MJPath.TemporaryCacheFilePath;
        assetBundleRefs = new Dictionary<string, AssetBundleRef>();
        toBeQueue = new List<string>();
        currentBatch = new List<string>();
        wwws = new Dictionary<string, WWW>();
    }

    public static int MaxTaskNumber
    {
        get { return AssetBundleManager.maxTaskNumber; }
        set { AssetBundleManager.maxTaskNumber = value; }
    }

    /// <summary>
    /// Registers and queues a url without a callback; a url that is already registered, whether
    /// pending, loaded or failed, is left untouched.
    /// </summary>
    public static void Request(string url)
    {
        if(!assetBundleRefs.ContainsKey(url))
        {
            AssetBundleRef abRef = new AssetBundleRef();
            assetBundleRefs.Add(url, abRef);
            // Like LoadAsset, this adds the url to the current batch, so it counts in overall
            // progress.
            if (!toBeQueue.Contains(url))
                toBeQueue.Add(url);
            if (!currentBatch.Contains(url))
                currentBatch.Add(url);
            CheckLoaderQueue();
        }
    }

    /// <summary>
    /// Returns the WWW progress from 0 to 1 while downloading, 2 while still queued, 1 once
    /// registered but no longer queued or downloading, and 3 for an unregistered url.
    /// </summary>
    public static float Progress(string url)
    {
        if (wwws.ContainsKey(url))
        {
            return wwws[url].progress;
        }
        else if (toBeQueue.Contains(url))
        {
            return 2f;
        }
        else if (assetBundleRefs.ContainsKey(url))
        {
            return 1f;
        }
        else
        {
            return 3f;
        }
    }

    /// <summary>
    /// Finished urls count as whole and downloading ones by their average progress. For example, a
    /// batch of 4 with 2 queued, 1 downloading at 0.5 and 1 finished gives 1/4 + 1/4 × 0.5 = 0.375.
    /// </summary>
    public static float Progress()
    {
        if (wwws.Count + toBeQueue.Count == 0)
            return 3f;
        float progress = 0;
        if(wwws.Count > 0)
        {
            foreach(var www in wwws)
            {
                progress += www.Value.progress;
            }
            progress = progress / wwws.Count;
        }
        
        float percent = wwws.Count * 1.0f / currentBatch.Count;
        return ((currentBatch.Count - wwws.Count - toBeQueue.Count) * 1.0f / currentBatch.Count) + percent * progress;
    }

    /// <summary>
    /// The callback can run at once when the asset is already loaded, on a later frame, or never if
    /// the url is destroyed first. It runs only while group is still on the entry, and it receives
    /// null when loading failed or the first asset is not a T.
    /// </summary>
    public static void LoadAsset<T>(string url, string group, Action<T> assetObject) where T:UnityEngine.Object
    {
        MJSingleton<MiniMonoBehaviour>.Instance.StartCoroutine(_CheckAssetIsLoaded(url, assetObject, group));
    }

    static IEnumerator _CheckAssetIsLoaded<T>(string url, Action<T> assetObject, string group) where T : UnityEngine.Object
    {
        // 检查AssetBundle是否被加载过
        if (!assetBundleRefs.ContainsKey(url))
        {
            AssetBundleRef abRef = new AssetBundleRef();
            assetBundleRefs.Add(url, abRef);
            toBeQueue.Add(url);

            currentBatch.Add(url);
            CheckLoaderQueue();
        }

        // Adding the group to an existing entry as well lets a second group keep a shared bundle
        // alive when the first group is released.
        if (!assetBundleRefs[url].groups.Contains(group))
        {
            assetBundleRefs[url].groups.Add(group);
        }

        // 等待从文件中加载完成
        while (!assetBundleRefs[url].isDone)
        {
            yield return null;
            if (!assetBundleRefs.ContainsKey(url))
                yield break;
        }

        // Only the first waiter to resume after the bytes arrive sees binary. Clearing it sends
        // later waiters to the else branch to wait on isAsyncDone, so the bundle is not loaded
        // twice.
        if (assetBundleRefs[url].binary != null)
        {
            AssetBundleCreateRequest abRequest = AssetBundle.LoadFromMemoryAsync(XXTEA.NetDecrypt(assetBundleRefs[url].binary, "YOUR_DECRYPTION_KEY"));
            assetBundleRefs[url].binary = null;

            // 等待AssetBundle异步加载完成
            while (!abRequest.isDone)
            {
                yield return null;
            }
            // If the url was destroyed during the async load, the new bundle and its objects are
            // unloaded because no entry will own them.
            if (!assetBundleRefs.ContainsKey(url))
            {
                if (abRequest.assetBundle)
                    abRequest.assetBundle.Unload(true);
                yield break;
            }

            // This is set before the bundle is checked, so other waiters are released even when
            // loading failed; in that case they find a null assetObject.
            assetBundleRefs[url].isAsyncDone = true;
            AssetBundle assetBundle = abRequest.assetBundle;
            if (assetBundle)
            {
                assetBundleRefs[url].assetBundle = assetBundle;
                assetBundleRefs[url].assetObject = assetBundle.LoadAllAssets()[0];
                T asset = assetBundleRefs[url].assetObject as T;
                if (assetBundleRefs[url].groups.Contains(group))
                {
                    assetObject(asset);
                }
                // Unload(false) frees the bundle's data but keeps the loaded asset alive in
                // assetObject.
                assetBundle.Unload(false);
            }
            else if (assetBundleRefs[url].groups.Contains(group))
            {
                assetObject(null);
            }
        }
        else
        {
            // Reached when another waiter took the bytes or the byte phase failed; the shared
            // asset is read once isAsyncDone is set.
            while (!assetBundleRefs[url].isAsyncDone)
            {
                yield return null;
                if (!assetBundleRefs.ContainsKey(url))
                    yield break;
            }

            if (assetBundleRefs[url].assetObject)
            {
                T asset = assetBundleRefs[url].assetObject as T;
                if (assetBundleRefs[url].groups.Contains(group))
                {
                    assetObject(asset);
                }

            }
            else if (assetBundleRefs[url].groups.Contains(group))
            {
                assetObject(null);
            }
        }
    }

    /// <summary>
    /// Disposing and removing the WWW ends a running download's wait loop. Removing the entry stops
    /// every waiting _CheckAssetIsLoaded.
    /// </summary>
    public static void Destroy(string url)
    {
        toBeQueue.Remove(url);
        currentBatch.Remove(url);

        WWW www;
        if(wwws.TryGetValue(url, out www))
        {
            www.Dispose();
            wwws.Remove(url);
        }

        AssetBundleRef abRef;
        if (assetBundleRefs.TryGetValue(url,out abRef))
        {
            UnityEngine.Object.DestroyImmediate(abRef.assetObject, true);
            if (abRef.assetBundle)
            {
                abRef.assetBundle.Unload(false);
                abRef.assetBundle = null;
            }
            assetBundleRefs.Remove(url);
        }
    }

    /// <summary>
    /// Urls are collected first because Destroy removes entries from the dictionary being
    /// enumerated. An entry is destroyed once no group is left on it, which includes entries from
    /// Request that never had a group. For example, an entry with groups A and B that is released
    /// by A stays loaded for B.
    /// </summary>
    public static void DestroyByGroup(string group)
    {
        List<string> urls = new List<string>();
        foreach (var abRef in assetBundleRefs)
        {
            var inGroup = abRef.Value.groups;
            if (inGroup.Contains(group))
            {
                inGroup.Remove(group);
            }
            if(inGroup.Count == 0)
            {
                urls.Add(abRef.Key);
            }
        }
        foreach(string url in urls)
        {
            Destroy(url);
        }
        Resources.UnloadUnusedAssets();
    }

    /// <summary>
    /// currentBatch is not cleared here; the next CheckLoaderQueue call that finds nothing pending
    /// empties it.
    /// </summary>
    public static void DestroyALL()
    {
        toBeQueue.Clear();

        foreach(var www in wwws)
        {
            if(www.Value != null)
            {
                www.Value.Dispose();
            }
        }
        wwws.Clear();

        foreach(var abRef in assetBundleRefs)
        {
            UnityEngine.Object.DestroyImmediate(abRef.Value.assetObject, true);
            if (abRef.Value.assetBundle)
            {
                abRef.Value.assetBundle.Unload(false);
                abRef.Value.assetBundle = null;
            }
        }
        assetBundleRefs.Clear();

        Resources.UnloadUnusedAssets();
    }

    static IEnumerator _DownLoadFile(string url)
    {
        AssetBundleRef abRef;
        if(!assetBundleRefs.TryGetValue(url, out abRef))
        {
            HTTPEvents.ErrorHandle(-1, "资源似乎被清除了！");
        }

        string name = string.Empty;
        string filePath = string.Empty;
        bool fileExists = false;

        if(url.StartsWith("file://"))
        {
            fileExists = true;
            filePath = url.Remove(0, 7);
        }
        else
        {
            // Only the file name is hashed, so urls ending in the same file name share one cache
            // file.
            name = Md5Hash.GetMd5Hash(IOHandle.GetFileName(url));
            filePath = cacheDirectory + name;
            fileExists = IOHandle.Exists(filePath);
        }

        byte[] encryptedData;
        if (fileExists)
        {
            encryptedData = IOHandle.Read(filePath);
            // A failed read marks both phases done with binary null, so waiters receive null.
            if (encryptedData == null)
            {
                abRef.isDone = true;
                abRef.isAsyncDone = true;
                CheckLoaderQueue();
                yield break;
            }
        }
        else
        {
            var www = new WWW(url);
            wwws.Add(url, www);

            // Ends when the download finishes, or when Destroy or DestroyALL has taken the WWW out
            // of wwws.
            while(wwws.ContainsValue(www) && !www.isDone)
                yield return null;

            if (!wwws.ContainsValue(www))
            {
                CheckLoaderQueue();
                yield break;
            }

            if(www == null)
            {
                wwws.Remove(url);
                abRef.isDone = true;
                abRef.isAsyncDone = true;
                CheckLoaderQueue();
                yield break;
            }

            // A failed download caches nothing and releases its waiters with a null asset.
            if (www.error != null)
            {
                www.Dispose();
                www = null;
                wwws.Remove(url);
                abRef.isDone = true;
                abRef.isAsyncDone = true;

                CheckLoaderQueue();
                yield break;
            }

            encryptedData = www.bytes;
            IOHandle.Save(encryptedData, filePath);

            www.Dispose();
            www = null;
            wwws.Remove(url);
        }

        abRef.binary = encryptedData;
        abRef.isDone = true;

        CheckLoaderQueue();
    }

    /// <summary>
    /// Starts at most one download per call. A local or cached read finishes without yielding and
    /// calls back here, so the next url starts at once. Network downloads pile up to maxTaskNumber
    /// as calls accumulate.
    /// </summary>
    static void CheckLoaderQueue()
    {
        if (wwws.Count >= maxTaskNumber)
            return;

        if (toBeQueue.Count > 0)
        {
            string url = toBeQueue[0];
            toBeQueue.RemoveAt(0);
            MJSingleton<MiniMonoBehaviour>.Instance.StartCoroutine(_DownLoadFile(url));
        }
        else if(toBeQueue.Count == 0 && wwws.Count == 0)
        {
            currentBatch.Clear();
        }
    }
}
