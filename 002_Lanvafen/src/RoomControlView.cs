/*
 * Builds a room settings panel. Open supplies the room, then Start lays out one toggle per
 * configured room type plus a custom name field. Every name choice or delete is passed on through
 * ViewHelper.Execute. Open has to run before Start, because the layout reads room.Name to
 * preselect a type or fill the custom field.
 */
using UnityEngine;
using UnityEngine.UI;
using Lanvafen.MelvoVio.Models;
using System;

public class RoomControlView : MonoBehaviour, IControlView
{
    private Lanvafen.MelvoVio.Models.Room room;
    private ToggleGroup typeGroup;

    public void Open(params object[] args)
    {
        this.room = (Lanvafen.MelvoVio.Models.Room)args[0];
    }

    private void Start()
    {
        transform.Find("Title/Delete").GetComponent<Button>().onClick.AddListener(() => ViewHelper.Execute("Delete"));

        var typeToggle = transform.Find("Type");
        typeGroup = typeToggle.GetComponent<ToggleGroup>();
        var customInputField = typeToggle.Find("Custom").GetComponent<InputField>();

        var tempGo = typeToggle.Find("Template").gameObject;
        var types = ConfigHelper.Category.RoomTypes;

        // Places the templates three to a row, 200 apart across and 70 down per row, so i = 4
        // lands at (200, -70).
        for (int i = 0; i < types.Count; i++)
        {
            var go = Instantiate(tempGo);
            go.SetActive(true);
            var text = go.GetComponentInChildren<Text>();
            text.text = types[i].Name;
            go.transform.SetParent(typeToggle, false);
            var pos = new Vector2(200 * (i % 3), -70 * (i / 3));
            go.GetComponent<RectTransform>().anchoredPosition = pos;
            // Copies the loop index so each listener keeps its own type rather than the last value
            // of i.
            int index = i;
            go.GetComponent<Toggle>().onValueChanged.AddListener(isOn => 
            {
                if (isOn)
                {
                    ViewHelper.Execute("Name", ConfigHelper.Category.RoomTypes[index].Name);
                    text.color = Color.white;

                    if (!string.IsNullOrEmpty(customInputField.text))
                    {
                        customInputField.text = string.Empty;
                        customInputField.image.color = new Color32(255, 228, 146, 255);
                        customInputField.textComponent.color = Color.black;
                    }
                }
                else
                {
                    // Turning a toggle off when none is left on falls back to the fixed default
                    // name.
                    if (!typeGroup.AnyTogglesOn()) ViewHelper.Execute("Name", "未命名");
                    text.color = Color.black;
                }
            });
            // The listener is already attached, so preselecting here also fires it and executes
            // Name with the room's current name.
            if (types[i].Name == room.Name)
                go.GetComponent<Toggle>().isOn = true;
        }

        // A name that matches no type is shown in the custom field instead.
        if (types.FindIndex(m=> m.Name == room.Name) == -1)
        {
            SetCustomName(customInputField, room.Name);
        }

        customInputField.onEndEdit.AddListener(value =>
        {
            if (!string.IsNullOrEmpty(value))
            {
                SetCustomName(customInputField, value);
                typeGroup.SetAllTogglesOff();
                ViewHelper.Execute("Name", value);
            }
        });

        // The custom field takes the grid cell right after the last type. The panel height below
        // adds 70 per row: with 5 types, (6 / 3 + 1) * 70 = 210, so the height is 310.
        customInputField.GetComponent<RectTransform>().anchoredPosition = new Vector2(200 * (types.Count % 3), -70 * (types.Count / 3));

        (this.transform as RectTransform).sizeDelta = new Vector2(640, 100 + ((types.Count + 1) / 3 + 1) * 70);
    }

    private void Update()
    {
        // The Delete key removes the room unless the custom field has focus, so typing there is
        // not taken as a delete.
        if (Input.GetKeyUp(KeyCode.Delete) && !transform.Find("Type/Custom").GetComponent<InputField>().isFocused)
        {
            ViewHelper.Execute("Delete");
        }
    }

    /// <summary>
    /// The default name shows as an empty field in the idle colours; any other name fills the field
    /// and highlights it.
    /// </summary>
    private void SetCustomName(InputField inputField, string value)
    {
        if (value != "未命名")
        {
            inputField.text = value;
            inputField.textComponent.color = Color.white;
            inputField.image.color = new Color32(255, 103, 0, 255);
        }
        else
        {
            inputField.text = string.Empty;
            inputField.image.color = new Color32(255, 228, 146, 255);
            inputField.textComponent.color = Color.black;
        }
    }

    public void Close()
    {
        Destroy(gameObject);
    }

    /// <summary>
    /// Nothing to refresh, since the panel reads its state once in Start.
    /// </summary>
    public void Refresh()
    {
    }
}
