/*
 * Shows the user's tags as toggle chips and lets the user add new ones and pick a selection. On
 * Start the tags are fetched through APIHelper.GetTags and laid out left to right in wrapping
 * rows, with the input field kept after the last chip. A tag typed into the field is sent through
 * APIHelper.AddTag and appears only once the request returns OK. Clicking chips toggles them while
 * activeCount enforces a cap on active tags. Confirm passes the texts of the active chips to
 * onConfirmAction and hides the panel.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using Lanvafen.MelvoVio;
using Lanvafen.MelvoVio.Models;
using Lanvafen.Http;

public class AddTagPanel : MonoBehaviour
{
    GameObject tagTemplate;
    Transform poolRoot;
    List<GameObject> tagPool;
    Transform content;
    /// <summary>
    /// Taken from the template's height and used, together with itemVerticalInterval, as the step
    /// between rows.
    /// </summary>
    float itemHeight;
    /// <summary>
    /// Anchored position for the next chip. x grows rightward and y moves down one row at a time,
    /// so y is zero or negative.
    /// </summary>
    Vector2 nextPos = Vector2.zero;
    float itemHorizontalInterval = 10;
    float itemVerticalInterval = 10;
    /// <summary>
    /// A chip that would end past this width starts a new row.
    /// </summary>
    float rowWidth = 1334;
    int activeLimit = 5;
    int tagLimit = 20;
    GameObject confirmBtn;
    GameObject closeBtn;
    GameObject inputField;

    /// <summary>
    /// Number of chips counted as active. OnTagClick changes it and HighLightedTags overwrites it.
    /// </summary>
    int activeCount;

    void Start()
    {
        tagTemplate = transform.Find("Template/Tag").gameObject;
        itemHeight = tagTemplate.GetComponent<RectTransform>().sizeDelta.y;
        poolRoot = transform.Find("Pool");
        tagPool = new List<GameObject>();
        content = transform.Find("Content");
        confirmBtn = transform.Find("Confirm").gameObject;
        inputField = transform.Find("Content/InputField").gameObject;
        closeBtn = transform.Find("Bg/CloseBtn").gameObject;
        UIClickListener.Get(confirmBtn).ClickHandler += OnConfirmBtnClick;
        // Plain assignment replaces any close handler already on the button, unlike the += used
        // for Confirm.
        UIClickListener.Get(closeBtn).ClickHandler = OnCloseBtnClick;
        inputField.GetComponent<InputField>().onEndEdit.AddListener(OnEndInput);

        FillTag();
    }

    private void OnCloseBtnClick(GameObject go)
    {
        this.gameObject.SetActive(false);
    }

    private void OnConfirmBtnClick(GameObject go)
    {
        List<string> tags = new List<string>();
        // Collects text from each active ToggleButton under content. GetComponentsInChildren skips
        // inactive objects by default.
        ToggleButton[] toggles = content.GetComponentsInChildren<ToggleButton>();
        for (int i = 0; i < toggles.Length; i++)
        {
            if (toggles[i].isActive)
            {
                tags.Add(toggles[i].gameObject.GetComponentInChildren<Text>().text);
            }
        }
        if (onConfirmAction != null)
        {
            onConfirmAction(tags);
        }
        this.gameObject.SetActive(false);
    }

    private void OnEndInput(string value)
    {
        if (string.IsNullOrEmpty(value))
        {
            return;
        }
        // The input field is itself a child of content, hence the +1. With 20 chips childCount is
        // 21, so the new tag is refused and the field is cleared.
        if (content.childCount >= tagLimit + 1)
        {
            inputField.GetComponent<InputField>().text = string.Empty;
            HTTPEvents.ErrorHandle(-1, "最多创建" + tagLimit + "个标签");
            return;
        }
        // The chip is added only after the server accepts the tag. On any other status nothing is
        // shown and the typed text stays.
        APIHelper.AddTag(value, delegate(TagItem r, HTTPStatus s)
        {
            if (s == HTTPStatus.OK)
            {
                GameObject go = AddTag(value);
                UIClickListener.Get(go).ClickHandler += OnTagClick;
                inputField.GetComponent<InputField>().text = string.Empty;
            }
        });
    }

    public event System.Action<List<string>> onConfirmAction;

    private void FillTag()
    {
        APIHelper.GetTags(delegate(List<TagItem> r, HTTPStatus s)
        {
            if (s == HTTPStatus.OK)
            {
                // At most tagLimit tags are shown; for example, 30 returned tags show only the
                // first 20.
                int count = r.Count >= tagLimit ? tagLimit : r.Count;
                for (int i = 0; i < count; i++) 
                {
                    GameObject go = AddTag(r[i].Name);
                    UIClickListener.Get(go).ClickHandler += OnTagClick;
                
                }
            }
        });
    }

    private GameObject AddTag(string content)
    {
        GameObject tag = GetNewOption();
        // The parameter content shadows the field, so this.content is the parent transform here.
        tag.transform.SetParent(this.content, false);
        tag.transform.Find("Content").GetComponent<Text>().text = content;
        // Width grows linearly with character count: 4 characters give 4 * 34 + 3 = 139.
        int size = content.Length;
        tag.GetComponent<RectTransform>().sizeDelta = new Vector2(size * 34 + 3, 71.3f);
        tag.GetComponentInChildren<Text>().gameObject.GetComponent<RectTransform>().sizeDelta = new Vector2(size * 34 + 3, 71.3f); ;


        // Wrapping example: with nextPos.x at 1200, a 139-wide chip would end at 1339, past 1334.
        // So y drops by itemHeight + 10 and x resets to 0, the chip is placed at (0, y), and
        // nextPos.x becomes 149.
        if (nextPos.x + tag.GetComponent<RectTransform>().sizeDelta.x > rowWidth)
        {
            nextPos -= new Vector2(0, itemHeight + itemVerticalInterval);
            nextPos.x = 0;
        }
        tag.GetComponent<RectTransform>().anchoredPosition = nextPos;
        nextPos += new Vector2(tag.GetComponent<RectTransform>().sizeDelta.x + itemHorizontalInterval, 0);

        // The input field gets a 207-unit slot. If it does not fit after the chip, it goes to the
        // start of the next row. nextPos is not advanced for it.
        float rectWidth = 207;
        if (nextPos.x + rectWidth > rowWidth)
        {
            inputField.GetComponent<RectTransform>().anchoredPosition = new Vector2(0, nextPos.y - itemHeight - itemVerticalInterval);
        }
        else
        {
            inputField.GetComponent<RectTransform>().anchoredPosition = nextPos;
        }
        return tag;
    }

    /// <summary>
    /// Turns each chip on or off by whether its text is in tags. activeCount becomes the list's
    /// size, not the number of chips turned on.
    /// </summary>
    private void HighLightedTags(List<string> tags)
    {
        for (int i = 0; i < content.childCount; i++)
        {
            string text = content.GetChild(i).GetComponentInChildren<Text>().text;
            if (tags.Contains(text))
            {
                TurnOn(content.GetChild(i).GetComponent<ToggleButton>());
            }
            else
            {
                TurnOff(content.GetChild(i).GetComponent<ToggleButton>());
            }
        }
        activeCount = tags.Count;
    }

    /// <summary>
    /// Reuses the first pooled chip if there is one; otherwise it instantiates the template. The
    /// caller parents the result.
    /// </summary>
    public GameObject GetNewOption()
    {
        GameObject go = null;
        if (tagPool.Count > 0)
        {
            go = tagPool[0];
            tagPool.Remove(go);
        }
        else
        {
            go = Instantiate(tagTemplate);
        }
        return go;
    }

    private void OnTagClick(GameObject go)
    {
        // The check treats isActive as the chip's state after this click. If the chip just turned
        // on while activeLimit chips are already active, it is turned back off and an error is
        // shown; for example, with 5 active a sixth is refused and the count stays 5.
        if (activeCount >= activeLimit && IsTurnOn(go.GetComponent<ToggleButton>()))
        {
            TurnOff(go.GetComponent<ToggleButton>());
            HTTPEvents.ErrorHandle(-1, "最多选择" + activeLimit + "个标签");
            return;
        }

        // Otherwise the count follows the new state: on adds one, off removes one.
        if (go.GetComponent<ToggleButton>().isActive)
        {
            activeCount++;
        }
        else
        {
            activeCount--;
        }
    }

    bool IsTurnOn(ToggleButton tb)
    {
        return tb.isActive;
    }

    /// <summary>
    /// TurnOff and TurnOn call IsOn only when the state actually differs.
    /// </summary>
    void TurnOff(ToggleButton tb)
    {
        if (tb.isActive)
        {
            tb.IsOn(false);
        }
    }

    void TurnOn(ToggleButton tb)
    {
        if (!tb.isActive)
        {
            tb.IsOn(true);
        }
    }
}
