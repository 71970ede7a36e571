/*
 * Keeps a Unity material and its stored IMaterial model in step, and sets up the goods view in
 * which an object's materials are picked and edited. Each ActionName-tagged instance method writes
 * the value to the model first and then to the matching shader property, so both hold the same
 * value. The static EnterGoodsView overloads put a goods object or a copy of it under the plan
 * root on the "Goods" layer, frame the GoodsView camera on its bounds and attach a MaterialsPicker
 * bound to a material list. CreateMaterial reads a model from a material, InitMaterials applies
 * stored models back onto an object's materials, and CopyMaterials deep-copies one goods item's
 * list to another and then reapplies it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Lanvafen.MelvoVio.Models;
using LitJson;

/// <summary>
/// 材质编辑器
/// </summary>
public class MaterialControl : ISelect
{
    /// <summary>
    /// The material this editor writes to; it is set once in the constructor and is not exposed.
    /// </summary>
    Material material;
    public MaterialControl(Material material, IMaterial model)
    {
        this.material = material;
        Model = model;
    }

    public IMaterial Model { get; private set; }

    [ActionName("Metallic")]
    public void Metallic(float metallic)
    {
        Model.Metallic = metallic;
        material.SetFloat("_Metallic", metallic);
    }

    [ActionName("Smoothness")]
    public void Smoothness(float smoothness)
    {
        Model.Smoothness = smoothness;
        // Unity's Standard shaders keep smoothness under the _Glossiness property, so the property
        // name differs from the model field.
        material.SetFloat("_Glossiness", smoothness);
    }

    [ActionName("Standard")]
    public void Standard(bool standard)
    {
        Model.Standard = standard;
        // True selects the metallic "Standard" shader and false the specular one; CreateMaterial
        // reads the flag back by comparing against the same "Standard" name.
        if (standard)
        {
            material.shader = Shader.Find("Standard");
        }
        else
        {
            material.shader = Shader.Find("Standard (Specular setup)");
        }
    }

    [ActionName("Close")]
    public void Close()
    {

    }

    public void Select()
    {
    }

    public void UnSelect()
    {
    }

    public static void EnterGoodsView(GameObject goodsObj)
    {
        // The CameraControl UI is loaded in GoodsView mode first; the GoodsView behaviour is then
        // fetched from CameraControl.Instance further down.
        GUIManager.Load("UI/Prefabs/Control/CameraControl", new object[] { CameraView.GoodsView });
        int layerId = LayerMask.NameToLayer("Goods");
        foreach (var mr in goodsObj.GetComponentsInChildren<MeshRenderer>())
        {
            mr.gameObject.layer = layerId;
            // Every renderer gets a MeshCollider, which Unity physics raycasts need in order to
            // hit the mesh.
            mr.gameObject.AddComponent<MeshCollider>();
        }
        goodsObj.transform.parent = HousePlanHelper.PlanRoot;
        // The bounds cover the whole object, including children, so CorrectPosition receives one
        // center and size for all of it.
        Bounds bounds = CombineMeshes.GetBounds(goodsObj);
        BirdViewBehaviour bb = CameraControl.Instance.GetCameraBehaviour(CameraView.GoodsView) as BirdViewBehaviour;
        bb.CorrectPosition(bounds.center, bounds.size);
        // The main camera's current yaw (y) and pitch (x) are passed, in that order, so the view
        // keeps its present angle.
        bb.EulerAnglesNonDamping(new Vector2(Camera.main.transform.eulerAngles.y, Camera.main.transform.eulerAngles.x));
        // This overload has no goods id, so the picker gets a new empty list that is not stored on
        // any Goods item.
        goodsObj.AddComponent<MaterialsPicker>().Materials = new List<IMaterial>();
        MJSingleton<MiniMonoBehaviour>.Instance.StartCoroutine(RefreshReflectionProbe());
    }
    static IEnumerator RefreshReflectionProbe()
    {
        // The probe refresh runs two seconds after entering the view, on the coroutine host, not
        // in the same frame.
        yield return new WaitForSeconds(2);
        Common.CurPlan.roomsmanager.probesmanager.RefreshProbe(string.Empty);
    }
    public static void EnterGoodsView(GameObject goodsObj, string goodsId)
    {
        Goods goods = HousePlanHelper.GetDecorateItem(goodsId);

        GUIManager.Load("UI/Prefabs/Control/CameraControl", new object[] { CameraView.GoodsView });

        // DM or QM layer objects, and DD layer objects named "ceiling_...", are copied straight
        // from the scene object; anything else is reloaded from its asset bundle.
        if (goodsObj.layer == LayerMask.NameToLayer("DM")
            || goodsObj.layer == LayerMask.NameToLayer("QM")
            || (goodsObj.layer == LayerMask.NameToLayer("DD") && goodsObj.name.StartsWith("ceiling_")))
        {
            GameObject newgoodsObj = GameObject.Instantiate(goodsObj);
            // Only MonoBehaviours on the copy's root are destroyed; components on child objects
            // stay.
            MonoBehaviour[] arr = newgoodsObj.GetComponents<MonoBehaviour>();
            foreach (var item in arr)
            {
                GameObject.Destroy(item);
            }
            int layerId = LayerMask.NameToLayer("Goods");
            newgoodsObj.transform.parent = HousePlanHelper.PlanRoot;
            newgoodsObj.layer = layerId;
            Bounds bounds = CombineMeshes.GetBounds(newgoodsObj);
            BirdViewBehaviour bb = CameraControl.Instance.GetCameraBehaviour(CameraView.GoodsView) as BirdViewBehaviour;
            bb.CorrectPosition(bounds.center, bounds.size);
            // DD ceiling copies get a fixed (180, -90) angle; DM and QM copies keep the main
            // camera's angle.
            if (goodsObj.layer == LayerMask.NameToLayer("DD"))
                bb.EulerAnglesNonDamping(new Vector2(180, -90));
            else
                bb.EulerAnglesNonDamping(new Vector2(Camera.main.transform.eulerAngles.y, Camera.main.transform.eulerAngles.x));
            // A null list is replaced before binding, so the picker and the Goods item hold the
            // same list instance and picks end up on the goods.
            if (goods.Materials == null)
                goods.Materials = new List<IMaterial>();
            newgoodsObj.AddComponent<MaterialsPicker>().Materials = goods.Materials;
        }
        else
        {
            AssetBundleManager.LoadAsset<Object>(ConfigHelper.WebConfig.BundlePath + goods.Path, HousePlanHelper.Plan.Id, assetObject =>
            {
                // Materials of the scene object are collected so edits already made to it carry
                // over to the freshly loaded copy.
                List<Material> oldMats = new List<Material>();
                foreach (var mr in goodsObj.GetComponentsInChildren<MeshRenderer>())
                {
                    oldMats.AddRange(mr.materials);
                }
                GameObject newgoodsObj = GameObject.Instantiate(assetObject) as GameObject;
                int layerId = LayerMask.NameToLayer("Goods");
                foreach (var mr in newgoodsObj.GetComponentsInChildren<MeshRenderer>())
                {
                    mr.gameObject.layer = layerId;
                    mr.gameObject.AddComponent<MeshCollider>();
                    Material[] _materials = mr.sharedMaterials;
                    for (int i = 0; i < _materials.Length; i++)
                    {
                        // Renderer.materials yields per-renderer instances named with an "
                        // (Instance)" suffix, so a bundle material "Wood" matches the old instance
                        // "Wood (Instance)".
                        Material oldMat = oldMats.Find(m => m.name == _materials[i].name + " (Instance)");
                        if (oldMat)
                        {
                            _materials[i] = oldMat;
                        }
                    }
                    // The sharedMaterials array is a copy, so it has to be assigned back for the
                    // replacements to take effect.
                    mr.sharedMaterials = _materials;
                }
                newgoodsObj.transform.parent = HousePlanHelper.PlanRoot;
                // Position, rotation and scale follow the scene object so the loaded copy sits
                // exactly where the original is.
                newgoodsObj.transform.position = goodsObj.transform.position;
                newgoodsObj.transform.eulerAngles = goodsObj.transform.eulerAngles;
                newgoodsObj.transform.localScale = goodsObj.transform.localScale;
                Bounds bounds = CombineMeshes.GetBounds(newgoodsObj);
                BirdViewBehaviour bb = CameraControl.Instance.GetCameraBehaviour(CameraView.GoodsView) as BirdViewBehaviour;
                bb.CorrectPosition(bounds.center, bounds.size);
                bb.EulerAnglesNonDamping(new Vector2(Camera.main.transform.eulerAngles.y, Camera.main.transform.eulerAngles.x));
                if (goods.Materials == null)
                    goods.Materials = new List<IMaterial>();
                newgoodsObj.AddComponent<MaterialsPicker>().Materials = goods.Materials;
            });
        }
    }

    public static IMaterial CreateMaterial(Material material)
    {
        IMaterial m = new IMaterial();
        m.Name = material.name;
        // Only the exact shader name "Standard" counts as metallic; any other shader is treated as
        // specular and its _SpecGlossMap texture is read instead.
        if (material.shader.name == "Standard")
        {
            m.Standard = true;
            m.Metallic = material.GetFloat("_Metallic");
        }
        else
        {
            m.Standard = false;
            m.SpecTexture = material.GetTexture("_SpecGlossMap");
        }
        m.Smoothness = material.GetFloat("_Glossiness");
        return m;
    }

    /// <summary>
    /// 创建时由于无法使用材质引用创建预制体材质
    /// </summary>
    public static void InitMaterials(GameObject obj, string goodsId, string bundle, string group, string modelConfig, string styleId)
    {
        Goods goods = HousePlanHelper.GetDecorateItem(goodsId);
        if (goods == null) return;
        List<IMaterial> ms = goods.Materials;
        if (ms == null || ms.Count == 0) return;

        // Materials are matched below by exact name against each stored IMaterial.Name.
        List<Material> objms = new List<Material>();
        foreach (var mr in obj.GetComponentsInChildren<MeshRenderer>())
        {
            objms.AddRange(mr.materials);
        }
        // Iterates backwards because unmatched entries are removed mid-loop; with three entries,
        // removing index 2 leaves indices 0 and 1 unchanged.
        for (int i = ms.Count - 1; i >= 0; i--)
        {
            IMaterial material = ms[i];
            Material m = objms.Find(m1 => m1.name == material.Name);
            if (m == null)
            {
                // This removes the model from goods.Materials itself, dropping entries that have
                // no material on the object.
                ms.Remove(material);
                continue;
            }
            if (material.Standard)
            {
                m.shader = Shader.Find("Standard");
                m.SetFloat("_Metallic", material.Metallic);
            }
            else
            {
                m.shader = Shader.Find("Standard (Specular setup)");
            }
            // Smoothness is applied for both shaders; the specular branch only swaps the shader.
            m.SetFloat("_Glossiness", material.Smoothness);
        }
    }

    public static void CopyMaterials(GameObject obj, string sourceGoodsId, string targetGoodsId)
    {
        Goods sg = HousePlanHelper.GetDecorateItem(sourceGoodsId);
        Goods tg = HousePlanHelper.GetDecorateItem(targetGoodsId);
        if (sg == null || tg == null || sg.Materials == null) return;
        // The JSON round-trip gives the target its own copy of the list, so later edits to one
        // goods item do not change the other.
        tg.Materials = JsonMapper.ToObject<List<IMaterial>>(JsonMapper.ToJson(sg.Materials));
        // Applies the copied list to obj under the target goods id.
        InitMaterials(obj, targetGoodsId, tg.Path, HousePlanHelper.Plan.Id, tg.ModelConfig, tg.StyleId);
    }
}
