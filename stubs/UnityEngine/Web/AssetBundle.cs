// Stands in for UnityEngine.AsyncOperation and AssetBundle: a bundle is a UTF-8 JSON object of asset name to layout ({"type":"Material"|"Texture2D"} for a blank one).
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
    public class AsyncOperation : CustomYieldInstruction
    {
        internal readonly int m_Frame = Time.frameCount;

        public bool isDone { get { return Time.frameCount > m_Frame; } }
        /// <summary>
        /// Unity reports rising progress while loading, but this stub stays at 0.9 until a later
        /// frame than the one the operation was made on and then gives 1.
        /// </summary>
        public float progress { get { return isDone ? 1f : 0.9f; } }
        public override bool keepWaiting { get { return !isDone; } }
    }

    public class AssetBundleCreateRequest : AsyncOperation
    {
        internal AssetBundle m_Bundle;

        public AssetBundle assetBundle { get { return m_Bundle; } }
    }

    public class AssetBundle : Object
    {
        readonly List<Object> m_Assets = new List<Object>();

        AssetBundle() { }

        public static AssetBundleCreateRequest LoadFromMemoryAsync(byte[] binary)
        {
            return new AssetBundleCreateRequest { m_Bundle = Load(binary) };
        }

        static AssetBundle Load(byte[] binary)
        {
            LitJson.JsonData json;
            try { json = LitJson.JsonMapper.ToObject(Encoding.UTF8.GetString(binary)); }
            catch (LitJson.JsonException) { json = null; }
            if (json == null || !json.IsObject)
            {
                Debug.LogError("Failed to decompress data for the AssetBundle 'Memory'.");
                return null;
            }
            AssetBundle bundle = new AssetBundle();
            foreach (string key in json.Keys)
            {
                LitJson.JsonData layout = json[key];
                string type = layout.IsObject && layout.ContainsKey("type") ? (string)layout["type"] : null;
                Object asset = type == "Material" ? new Material(Shader.Find("Standard")) : type == "Texture2D" ? new Texture2D(2, 2)
                    : (Object)Layout.Build(layout.IsString ? (string)layout : layout.ToJson());
                asset.name = key;
                bundle.m_Assets.Add(asset);
            }
            return bundle;
        }

        public Object[] LoadAllAssets() { return m_Assets.ToArray(); }

        public void Unload(bool unloadAllLoadedObjects)
        {
            if (unloadAllLoadedObjects)
                foreach (Object o in m_Assets) DestroyImmediate(o, true);
            m_Assets.Clear();
            DestroyImmediate(this);
        }
    }
}
