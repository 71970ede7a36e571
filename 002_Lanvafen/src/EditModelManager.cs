/*
 * Holds the editing state for the model held by UploadModelManager: a static instance set in
 * Awake, template-backed lists for lamps and lamp axes, and a helper plane and point kept under an
 * "aider" root. Its bounds helpers merge the world boxes of all renderers into a center and a
 * size. These drive re-centring the model pivot, sizing a box collider on the model root, and
 * scaling the helper plane and point. The three On...ViewOpen methods switch between one root box
 * collider plus a ModelController with visible helpers, and per-part mesh colliders with the
 * controller removed and the helpers hidden.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class EditModelManager : MonoBehaviour {

    /// <summary>
    /// Set in Awake. The Reput methods also reach AiderRoot through this static rather than through
    /// this.
    /// </summary>
    public static EditModelManager instance;

    public int modelID;

    public GameObject lamp;

    public GameObject lampAxis;

    public GameObject attachPlanePrefab;

    public GameObject attachPointPrefab;

    public Transform poolRoot;

    private GameObject selectedLight;

    public GameObject attachPoint;

    public GameObject attachPlane;

    public List<GameObject> lampPool = new List<GameObject>();

    public List<GameObject> lampAxisPool = new List<GameObject>();

    /// <summary>
    /// Maps each pool list, by reference, to the template cloned when that list is empty. BindPool
    /// fills it in Start.
    /// </summary>
    private Dictionary<List<GameObject>, GameObject> dicPool = new Dictionary<List<GameObject>, GameObject>();

    public ModelAttachType modelAttachType = ModelAttachType.Floor;

    // 场景中的灯光
    public List<GameObject> lightsList = new List<GameObject>();

    /// <summary>
    /// Helper point and plane positions in the model's local space. The Reput methods multiply them
    /// by a factor before placing the helpers.
    /// </summary>
    public Vector3 oldLocalPointPos = Vector3.zero;

    public Vector3 oldLocalPlanePos = Vector3.zero;

    private Transform aiderRoot = null;

    public GameObject SelectedLight
    {
        get
        {
            return selectedLight;
        }
        set
        {
            selectedLight = value;
            // The setter also pushes the value to the AddLightingPanel found under this object's
            // parent, so both hold the same light.
            transform.parent.GetComponentInChildren<AddLightingPanel>().selectedLight = value;
        }
    }

    // 模型辅助物体的父对象
    public Transform AiderRoot
    {
        get
        {
            // Created on first access under the model's parent, so the helpers sit beside the
            // model rather than under it and do not follow its transform.
            if (null == aiderRoot)
            {
                GameObject go = new GameObject();
                go.transform.SetParent(Singleton<UploadModelManager>.Instance.model.transform.parent);
                go.name = "aider";
                aiderRoot = go.transform;
            }
            return aiderRoot;
        }
    }

    private void Awake()
    {
        instance = this;
        // This needs UploadModelManager to hold the model already when this object wakes.
        ClearChildCollider(Singleton<UploadModelManager>.Instance.model);
    }

    private void Start ()
    {
        lamp = transform.Find("Templates/Lamp").gameObject;
        lampAxis = transform.Find("Templates/LampAxis").gameObject;
        attachPlanePrefab = transform.Find("Templates/AssistPlane").gameObject;
        attachPointPrefab = transform.Find("Templates/AttachPoint").gameObject;
        poolRoot = transform.Find("PoolRoot");
        // BindPool must run before GetFromPool is called on an empty lampPool or lampAxisPool;
        // otherwise the dictionary lookup throws KeyNotFoundException.
        BindPool(lamp, lampPool);
        BindPool(lampAxis, lampAxisPool);
    }

    public void PutIntoPool(GameObject child, List<GameObject> pool)
    {
        child.transform.SetParent(poolRoot.transform, false);
        if (!pool.Contains(child))
        {
            pool.Add(child);
        }
    }

    public GameObject GetFromPool(List<GameObject> pool)
    {
        GameObject go = null;
        if (pool.Count > 0)
        {
            // Reuses objects from the front of the list. A list only refills through PutIntoPool.
            go = pool[0];
            pool.RemoveAt(0);
        }
        else
        {
            go = GameObject.Instantiate(dicPool[pool]);
        }
        return go;
    }

    private void BindPool(GameObject template, List<GameObject> pool)
    {
        if (dicPool.ContainsKey(pool))
        {
            dicPool[pool] = template;
        }
        else
        {
            dicPool.Add(pool, template);
        }
    }

    /// <summary>
    /// 模型中心校正
    /// </summary>
    public void RegulateCenter(GameObject modelParent)
    {
        //临时保存模型父物体的位置，方便后面还原
        var oldModelParentPos = modelParent.transform.position;

        //将模型父物体移动到原点
        modelParent.transform.position = Vector3.zero;

        //计算模型中心（的世界坐标）
        Vector3 center = GetCenter(modelParent);

        //还原模型父物体的位置
        modelParent.transform.position = oldModelParentPos;

        //移动模型父物体位置，其下的子物体位置不变
        modelParent.transform.position += center;

        //遍历所有的子物体
        var allMeshRenderers = modelParent.transform.GetComponentsInChildren<MeshRenderer>();
        // Example: a parent at (10,0,0) whose renderers span a box centred at (11,2,0) gives a
        // center of (1,2,0) while the parent sits at the origin. The parent moves to (11,2,0) and
        // each top-level part moves back by (1,2,0), so nothing moves in the world but the pivot
        // now lies at the bounds center.
        for (int i = 0; i < allMeshRenderers.Length; i++)
        {
            // A part under another part has already moved with that part.
            if (allMeshRenderers[i].transform != modelParent.transform && allMeshRenderers[i].transform.parent.GetComponentInParent<MeshRenderer>() != null)
                continue;
            allMeshRenderers[i].transform.position -= center;
        }

    }

    //计算边界框的中心
    public Vector3 GetCenter(GameObject modelParent)
    {
        // A default Bounds is a zero box at the origin, so it is replaced by the first renderer's
        // box instead of merged with it. With no renderers the center is Vector3.zero.
        Bounds bounds = new Bounds();

        //获取该父物体下的所有模型渲染器
        var renderers = modelParent.GetComponentsInChildren<Renderer>();

        //合并所有的边界框
        for (int i = 0; i < renderers.Length; i++)
        {
            if (i == 0)
                bounds = renderers[i].bounds;
            else
                bounds.Encapsulate(renderers[i].bounds);
        }

        //合并后边界框的中心，即该父物体下模型的中心
        return bounds.center;
    }


    //计算边界框：整个大物体是以它为单位（所有子物体的边界框的集合）
    public Bounds GetBounds(GameObject modelParent) 
    {
        // Starting from a zero box at the merged center changes nothing, because that center lies
        // inside the merged box. The result is the same world-space axis-aligned box that
        // GetCenter builds.
        var center = GetCenter(modelParent);

        //以中心创建大小为0的包围盒
        Bounds bounds = new Bounds(center, Vector3.zero);

        //获取该父物体下的所有模型渲染器
        var renderers = modelParent.GetComponentsInChildren<Renderer>();

        //创建边界框
        for (int i = 0; i < renderers.Length; i++)
        {
            bounds.Encapsulate(renderers[i].bounds);

        }
        return bounds;
    }

    //计算边界框尺寸
    public Vector3 GetSize(GameObject modelParent) 
    { 
       return GetBounds(modelParent).size;
    }

    /// <summary>
    /// 清除父物体及其子物体上的所有碰撞体
    /// </summary>
    public void ClearChildCollider(GameObject modelParent)
    {
        //遍历该父子物及其子物体
        var allColliders = modelParent.GetComponentsInChildren<Collider>();
        for (int i = 0; i < allColliders.Length; i++)
        {
            // DestroyImmediate removes the colliders at once, so AddParentCollider, which
            // OnOrientationViewOpen calls next, finds no collider on the root.
            GameObject.DestroyImmediate(allColliders[i]);
        }
    }

    /// <summary>
    /// 为模型中所有带网格渲染器的子物体添加网格碰撞体
    /// </summary>
    public void AddChildCollider(GameObject modelParent)
    {
        var allRenderers = modelParent.GetComponentsInChildren<MeshRenderer>();
        for (int i = 0; i < allRenderers.Length; i++)
        {
            var collider = allRenderers[i].gameObject.GetComponent<Collider>();
            if (collider != null)
            {
                // Destroy is deferred to the end of the frame, so the old collider and the new
                // MeshCollider both exist until then.
                Destroy(collider);
            }
            allRenderers[i].gameObject.AddComponent<MeshCollider>();
        }
    }

    /// <summary>
    /// 用边界框给父物体设置边界，要不然会跟不上
    /// </summary>
    public  void AddParentCollider(GameObject modelParent)
    {
        //首先清除原来的（没有碰撞体不影响）
        var collider = modelParent.GetComponent<Collider>();
        if (collider != null)
        {
            Destroy(collider);
        }

        //用本地坐标系下的边界框来计算碰撞体大小
        Quaternion oldRot = modelParent.transform.rotation;

        //运算之前先将模型归零
        modelParent.transform.rotation = Quaternion.Euler(0f, 0f, 0f);

        // The rotation was zeroed so the world bounds are measured with the model unrotated. The
        // box is centred on the pivot, which matches the bounds center once RegulateCenter has
        // moved the pivot there.
        BoxCollider parentBoxCollider = modelParent.AddComponent<BoxCollider>();
        parentBoxCollider.center = Vector3.zero;
        parentBoxCollider.size = GetSize(modelParent);

        //恢复运算之前的旋转角度
        modelParent.transform.rotation = oldRot;
    }

    //如果存在灯光的坏图层Layer的话，射线点击时检测不出来
    public  void SetAsGoodLayer(GameObject go)
    {
        // Applies layer 18 to go and each active descendant. GetComponentsInChildren without
        // includeInactive skips inactive objects, so they keep their layer.
        int goodLayer = 18;
        var transforms = go.GetComponentsInChildren<Transform>();
        foreach (var trans in transforms)
        {
            trans.gameObject.layer = goodLayer;
        }
    }

    //重绘模型辅助平面位置
    public void ReputAttachPlane(float multiple)
    {
        var model = Singleton<UploadModelManager>.Instance.model;
        if (model == null || attachPlane == null)
        {
            return;
        }
        var maxSide = GetModelMaxSide();
        // While the plane is parented to the model, localPosition is model-relative, so
        // oldLocalPlanePos × multiple applies in model space. Reparenting to AiderRoot with
        // worldPositionStays then keeps the resulting world pose.
        attachPlane.transform.SetParent(model.transform, true);
        // With a largest side of 2, the plane becomes 2.4 by 2.4 and almost flat.
        attachPlane.transform.localScale = new Vector3(1.2f * maxSide, 0.000001f, 1.2f * maxSide);
        attachPlane.transform.localPosition = oldLocalPlanePos * multiple;
        attachPlane.transform.rotation = Quaternion.Euler(0f, 0f, 0f);
        attachPlane.transform.SetParent(instance.AiderRoot, true);
    }

    //重绘模型辅助点位置
    public  void ReputAttachPoint(float multiple)
    {
        var model = Singleton<UploadModelManager>.Instance.model;
        if (model == null || attachPoint == null)
        {
            return;
        }
        var maxSide = GetModelMaxSide();
        attachPoint.transform.SetParent(model.transform, true);
        attachPoint.transform.localPosition = oldLocalPointPos * multiple;
        // With a largest side of 2, the point is scaled to 0.1 on each axis.
        attachPoint.transform.localScale = new Vector3(0.05f * maxSide, 0.05f * maxSide, 0.05f * maxSide);
        attachPoint.transform.SetParent(instance.AiderRoot, true);
    }

    public float GetModelMaxSide()
    {
        var size = GetBounds(Singleton<UploadModelManager>.Instance.model).size;
        // Returns the largest axis of the world bounds: a size of (2, 0.5, 3) gives 3.
        return (new float[] { size.x, size.y, size.z }).Max();
    }

    public void OnOrientationViewOpen()
    {
        var model = Singleton<UploadModelManager>.Instance.model;
        // After these two calls the only collider left is one box on the root, replacing any
        // per-part mesh colliders from the type view.
        ClearChildCollider(model);
        AddParentCollider(model);
        AddModelController();
        ShowPlaneAndPoint();
    }

    public void OnLightViewOpen()
    {
        DestroyModelController();
        HidePlaneAndPoint();
    }

    public void OnTypeViewOpen()
    {
        var model = Singleton<UploadModelManager>.Instance.model;
        // The root collider is disabled rather than destroyed, and AddChildCollider then gives
        // each MeshRenderer object its own MeshCollider.
        DisableModelParentCollider(model);
        AddChildCollider(model);
        DestroyModelController();
        HidePlaneAndPoint();
    }

    public void DestroyModelController()
    {
        var model = Singleton<UploadModelManager>.Instance.model;
        ModelController modelController = model.GetComponent<ModelController>();
        if (modelController != null)
        {
            // DestroyImmediate removes the component now, so a GetComponent call in the same frame
            // returns null.
            DestroyImmediate(modelController);
        }
    }

    public void AddModelController()
    {
        var model = Singleton<UploadModelManager>.Instance.model;
        ModelController modelController = model.GetComponent<ModelController>();
        // An existing controller is re-enabled instead of a second one being added.
        if (modelController == null)
        {
            model.AddComponent<ModelController>();
        }
        else
        {
            modelController.enabled = true;
        }
    }

    public void EnabelModelParentCollider(GameObject modelParent)
    {
        Collider collider = modelParent.GetComponent<Collider>();
        if (collider != null)
        {
            collider.enabled = true;
        }
    }

    public  void DisableModelParentCollider(GameObject modelParent)
    {
        Collider collider = modelParent.GetComponent<Collider>();
        if (collider != null)
        {
            collider.enabled = false;
        }
    }

    public void HidePlaneAndPoint()
    {
        // Acts only when both helpers exist; if either is missing, neither is changed.
        if (attachPoint != null && attachPlane != null)
        {
            attachPlane.SetActive(false);
            attachPoint.SetActive(false);
        }
    }

    public void ShowPlaneAndPoint()
    {
        if (attachPoint != null && attachPlane != null)
        {
            attachPlane.SetActive(true);
            attachPoint.SetActive(true);
        }
    }
}
