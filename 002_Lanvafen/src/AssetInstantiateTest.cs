/*
 * Access tiers, valued 0 to 3 from None up to Enterprise.
 */
using System;
using UnityEngine;

class AssetInstantiateTest : ITest
{
    public AssetInstantiateTest()
    {
    
    }

    public void Execute()
    {

    }

    public void OnGUI()
    {
    }

    public void Update()
    {
        if (Input.GetKeyDown(KeyCode.K))
        {
            // When K is pressed, the bundle path plus the Test component's asset name and
            // ".lanvafen" names a file, and AssetBundleManager loads it. Textures and materials
            // are shown on a new plane at the origin, and any other asset is cloned at the origin.
            var path = GameObject.Find("Main").GetComponent<Test>().TestAssetName+".lanvafen";
            Debug.Log(path);
            AssetBundleManager.LoadAsset<UnityEngine.Object>(ConfigHelper.WebConfig.BundlePath + path, string.Empty, assetObject =>
            {
                // Exact type comparison, so only Texture2D and Material take the plane branch.
                if (assetObject.GetType() == typeof(Texture2D) || assetObject.GetType() == typeof(Material))
                {
                    var go = GameObject.CreatePrimitive(PrimitiveType.Plane);
                    go.transform.position = Vector3.zero;
                    //贴图
                    if (assetObject.GetType() == typeof(Texture2D))
                    {
                        go.GetComponent<Renderer>().material.SetTexture("_MainTex", assetObject as Texture2D); ;
                    }
                    //材质
                    else
                    {
                        var mat = assetObject as Material;
                        // Replaces the shader with the one Shader.Find resolves for the same name,
                        // so the material uses the runtime's shader rather than its loaded
                        // reference.
                        mat.shader = Shader.Find(mat.shader.name);
                        go.GetComponent<Renderer>().material = mat;
                    }
                }
                //模型
                else
                {
                    var go = UnityEngine.Object.Instantiate(assetObject) as GameObject;
                    go.transform.position = Vector3.zero;
                }

            });

        }

    }
}
