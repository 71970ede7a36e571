/*
 * Shows the uploaded model's stored size and lets the user change the unit its numbers are read
 * in. Choosing millimetres, centimetres or metres scales every mesh vertex by the ratio of the new
 * unit to the old one. It then refreshes the camera framing, the centre, the collider and the
 * attach helpers through EditModelManager.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class SetSizePanel : MonoBehaviour
{
    Dropdown unitDropdown;
    int currentOptionIndex;

    Text length;
    Text width;
    Text heigh;
    void Start()
    {
        unitDropdown = transform.Find("Dropdown").GetComponent<Dropdown>();
        FillOption();
        unitDropdown.onValueChanged.AddListener(OnOptionChanged);

        length = transform.Find("Length").GetComponentInChildren<Text>();
        width = transform.Find("Width").GetComponentInChildren<Text>();
        heigh = transform.Find("Heigh").GetComponentInChildren<Text>();

        // The collider is added before the sizes are shown; OnOptionChanged adds it again after
        // each rescale.
        EditModelManager.instance.AddParentCollider(Singleton<UploadModelManager>.Instance.model);
        ShowSizeData();

    }

    void FillOption()
    {
        unitDropdown.ClearOptions();
        List<Dropdown.OptionData> list = new List<Dropdown.OptionData>();
        AddOptionItem(list, "毫米(mm)");
        AddOptionItem(list, "厘米(cm)");
        AddOptionItem(list, "米(m)");
        unitDropdown.AddOptions(list);
        // Set before Start adds the listener, so it does not trigger OnOptionChanged;
        // currentOptionIndex must match, so the first change is measured from metres.
        unitDropdown.value = 2;
        currentOptionIndex = 2;
    }

    void ShowSizeData()
    {
        // Length shows z, width shows x and height shows y.
        length.text = Singleton<UploadModelManager>.Instance.modelSize.z.ToString();
        width.text = Singleton<UploadModelManager>.Instance.modelSize.x.ToString();
        heigh.text = Singleton<UploadModelManager>.Instance.modelSize.y.ToString();
    }
    void AddOptionItem(List<Dropdown.OptionData> list, string optionContent)
    {
        Dropdown.OptionData item = new Dropdown.OptionData(optionContent);
        list.Add(item);
    }

    void OnOptionChanged(int optionIndex)
    {
        if (currentOptionIndex == optionIndex)
        {
            return;
        }

        // Lights are moved under AiderRoot, with their world pose kept, before the model changes.
        for (int i = 0; i < EditModelManager.instance.lightsList.Count; i++)
        {
            EditModelManager.instance.lightsList[i].transform.SetParent(EditModelManager.instance.AiderRoot, true);
        }

        GameObject model = Singleton<UploadModelManager>.Instance.model;
        GameObject point = EditModelManager.instance.attachPoint;
        GameObject plane = EditModelManager.instance.attachPlane;
        // The attach point and plane positions are stored in the model's local space before the
        // vertices change.
        EditModelManager.instance.oldLocalPointPos = model.transform.InverseTransformPoint(point.transform.position);
        EditModelManager.instance.oldLocalPlanePos = model.transform.InverseTransformPoint(plane.transform.position);

        // Must run before currentOptionIndex is updated, since it reads the old index.
        float multiple = GetMultiple(optionIndex);
        MeshFilter[] meshfilters = model.GetComponentsInChildren<MeshFilter>();
        foreach (MeshFilter meshFilter in meshfilters)
        {
            // MeshFilter.mesh gives each object its own mesh instance, so only this model's copies
            // are edited. The vertices are copied out, scaled and assigned back, and the bounds
            // are recalculated so that GetBounds sees the new size.
            var vs = meshFilter.mesh.vertices;
            for (int i = 0; i < vs.Length; i++)
            {
                Vector3 tmpV = vs[i];
                tmpV *= multiple;
                vs[i] = tmpV;
            }
            meshFilter.mesh.vertices = vs;

            meshFilter.mesh.RecalculateBounds();
        }

        Bounds bounds = CombineMeshes.GetBounds(model);
        BirdViewBehaviour birdViewBehaviour = CameraControl.Instance.GetCameraBehaviour(CameraView.GoodsView) as BirdViewBehaviour;
        birdViewBehaviour.CorrectPosition(bounds.center, bounds.size);
        // Passes the camera's current yaw (y) and pitch (x).
        birdViewBehaviour.EulerAnglesNonDamping(new Vector2(Camera.main.transform.eulerAngles.y, Camera.main.transform.eulerAngles.x));

        EditModelManager.instance.RegulateCenter(model);
        EditModelManager.instance.AddParentCollider(model);

        EditModelManager.instance.ReputAttachPlane(multiple);
        EditModelManager.instance.ReputAttachPoint(multiple);

        // Recorded last, so the next change is measured from this unit.
        currentOptionIndex = optionIndex;
    }

    /// <summary>
    /// Ratio of unit sizes in millimetres, new over old: metres (1000) to millimetres (1) gives
    /// 0.001, shrinking the model a thousandfold, and centimetres to metres gives 100.
    /// </summary>
    float GetMultiple(int newIndex)
    {
        float multiple = 1.0f;
        if (currentOptionIndex != newIndex)
        {
            float num1 = GetEqualNum(currentOptionIndex);
            float num2 = GetEqualNum(newIndex);
            multiple = num2 / num1;
        }
        return multiple;
    }
    float GetEqualNum(int optionIndex)
    {
        // Indexes outside 0 to 2 give 0.
        float num = 0;
        if (optionIndex == 2)
        {
            num = 1000.0f;
        }
        else if (optionIndex == 1)
        {
            num = 10;
        }
        else if (optionIndex == 0)
        {
            num = 1;
        }
        return num;
    }
}
