/*
 * Edits a door or window in a side panel and sends each change through ViewHelper.Execute under a
 * command name. Open must run before Start, because Start reads the doorway and width limit that
 * Open stores. Types 10 and above are windows and lower types are doors. The type decides the
 * title, the four type labels, and whether the panel shows a sill-distance slider (windows) or a
 * mirror button (doors). The height and distance limits depend on each other and on floor height,
 * so each slider's callback resets the other slider's range.
 */
using Lanvafen.MelvoVio.Models;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class DoorwayControlView : MonoBehaviour, IControlView
{
    Doorway doorway;
    ToggleGroup typeGroup;
    float maxWidth;
    SliderGroup distance;
    SliderGroup height;
    float heightValue;

    public void Open(params object[] args)
    {
        doorway = (Doorway)args[0];
        maxWidth = (float)args[1];
    }
    void Start()
    {
        int startIndex;
        string titleText;
        string[] metainfo;
        string[] metainfo1 = new string[] { "单开门", "双开门", "移门", "门洞" };
        string[] metainfo2 = new string[] { "普通窗", "落地窗", "飘窗", "窗洞" };
        if (doorway.Type >= 10)
        {
            titleText = "窗";
            metainfo = metainfo2;
            startIndex = 10;
            // Distance can reach floor height minus window height minus 0.1. For example, a floor
            // of 2.8 and a height of 1.5 give a maximum of 1.2.
            distance = new SliderGroup(transform.Find("Distance"), doorway.Distance,
                0,
                 HousePlanHelper.FloorHeight - doorway.Size.Y - 0.1f,
                value =>
                {
                    ViewHelper.Execute("Distance", value);
                    // The new height range uses doorway.Distance as it reads after Execute has
                    // run.
                    height.SetRanges(0.1f, HousePlanHelper.FloorHeight - doorway.Distance - 0.1f);
                });
        }
        else
        {
            titleText = "门";
            metainfo = metainfo1;
            startIndex = 0;
            Transform mirror = transform.Find("Title/Mirror");
            mirror.gameObject.SetActive(true);
            mirror.GetComponent<Button>().onClick.AddListener(() =>
            {
                ViewHelper.Execute("Mirror");
            });
            transform.Find("Distance").gameObject.SetActive(false);
            // Without the distance row, the panel is shortened to 640x438.
            GetComponent<RectTransform>().sizeDelta = new Vector2(640, 438);
        }
        Transform rotate = transform.Find("Title/Rotate");
        rotate.gameObject.SetActive(true);
        rotate.GetComponent<Button>().onClick.AddListener(() =>
        {
            ViewHelper.Execute("Rotate");
        });
        transform.Find("Title/Text").GetComponent<Text>().text = titleText;
        transform.Find("Title/Delete").GetComponent<Button>().onClick.AddListener(() =>
        {
            ViewHelper.Execute("Delete");
        });
        new SliderGroup(transform.Find("Width"), doorway.Size.X, 0.1f, maxWidth,
            value =>
            {
                ViewHelper.Execute("Width", value);
            });
        // height is assigned after the distance callback that uses it was created. That callback
        // reads the field only when it runs.
        height = new SliderGroup(transform.Find("Height"), doorway.Size.Y,
            0.1f,
            HousePlanHelper.FloorHeight - doorway.Distance - 0.1f,
            value =>
            {
                ViewHelper.Execute("Height", value);
                if (doorway.Type >= 10)
                    distance.SetRanges(0, HousePlanHelper.FloorHeight - doorway.Size.Y - 0.1f);
            });
        typeGroup = transform.Find("Type").GetComponent<ToggleGroup>();
        Toggle[] toggles = typeGroup.GetComponentsInChildren<Toggle>();
        for (int i = 0; i < toggles.Length; i++)
        {
            // Copying i gives each listener its own index. Toggles are matched to labels by child
            // order, and a doorway type outside the four leaves no toggle pre-selected.
            int index = i;
            Toggle toggle = toggles[index];
            if (index == doorway.Type - startIndex)
                toggle.isOn = true;
            Text textComponent = toggle.GetComponentInChildren<Text>();
            textComponent.text = metainfo[index];
            toggle.onValueChanged.AddListener((isOn) =>
            {
                if (isOn)
                {
                    // Sends the absolute type: for example, the third window toggle sends 2 + 10 =
                    // 12.
                    ViewHelper.Execute("Type", index + startIndex);
                    textComponent.color = Color.white;
                }
                else
                {
                    textComponent.color = Color.black;
                }
            });
        }
    }
    void Update()
    {
        // The Delete key removes the doorway unless an input field in this panel has focus, so a
        // keypress while typing a value is not taken as a delete.
        if (Input.GetKeyUp(KeyCode.Delete) && !System.Array.Exists(GetComponentsInChildren<InputField>(), f => f.isFocused))
            ViewHelper.Execute("Delete");
    }
    public void Close()
    {
        Destroy(gameObject);
    }

    public void Refresh()
    {

    }
}
