/*
 * Collects and submits a company certification form: name, contact, phone, founding year, size,
 * served areas, introduction and a cropped licence picture. WhenAwake fills the year dropdown,
 * builds the size toggle group and hooks the picture picker and area selector; WhenStart then
 * loads earlier data when the certificate status is 2 or 4. Picked areas are stored in servedareas
 * and shown as removable items. Apply checks each field in turn and stops at the first gap with an
 * error message; on success it sets the status to 2 and goes back.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Lanvafen.MelvoVio.Models;

/// <summary>
/// 认证商户内容
/// </summary>
public class CompanyContent : ViewPresenter
{
    public InputFieldView companyNameInput;//公司名称输入
    public InputFieldView nameInput;//公司联系人输入
    public InputFieldView phoneInput;//公司电话输入

    public InputFieldView companyIntroduceInput;//公司简介
    public RawImageView pic;//营业执照上的公司名称加logo图片
    public ButtonView selectPic;//选择营业执照上的公司名称加logo图片

    private Dropdown year;//商户创建时间
    private MyToggleGroup companyPeopleContent;//公司规模
    private Transform zoneContent;//服务区域

    private GetLocalPic getpic;
    /// <summary>
    /// Server path of the licence picture loaded by FillData; WhenDestroy releases the texture
    /// cached for it.
    /// </summary>
    private string texPath;

    public SelectAreaBtn add;
    private Transform initItem;
    /// <summary>
    /// Area names in the order they were added, without duplicates; Apply joins them and DeleteArea
    /// removes from this list.
    /// </summary>
    private List<string> servedareas;
    protected override void WhenAwake()
    {
        year = m_transform.Find("FoundedTimeDropdown/Dropdown").GetComponent<Dropdown>();
        List<Dropdown.OptionData> dataList = new List<Dropdown.OptionData>();
        int y = System.DateTime.Now.Year;
        // Twenty options counting down from the current year, so with year Y the list is Y, Y-1
        // ... Y-19 and index 0 is the current year.
        for (int i = 0; i < 20; i++)
        {
            dataList.Add(new Dropdown.OptionData((y - i).ToString()));
        }
        year.options = dataList;

        ToggleButton[] companypeople = m_transform.Find("CompanyPeopleContent").GetComponentsInChildren<ToggleButton>();
        companyPeopleContent = new MyToggleGroup(companypeople);

        zoneContent = m_transform.Find("ZoneContent");

        getpic = new GetLocalPic();
        // A null texture from the picker leaves the previous picture in place.
        getpic.callback = (t) =>
        {
            if (t != null)
            {
                pic.rawImage.texture = t;
            }
        };
        selectPic.button.onClick.AddListener(getpic.SelectFile);

        add.SelectAction += AddArea;
        // Template for area items, looked up two levels above the add button.
        initItem = add.transform.parent.parent.Find("InitItem");
        servedareas = new List<string>();
    }

    protected override void WhenStart()
    {
        FillData();
    }

    protected override void WhenDestroy()
    {
        selectPic.button.onClick.RemoveListener(getpic.SelectFile);
        Singleton<RawImageManager>.Instance.DestroyTex(texPath);
    }

    public void Apply(int typeid)
    {
        string compName = companyNameInput.TextContent;
        if (string.IsNullOrEmpty(compName))
        {
            Lanvafen.Http.HTTPEvents.ErrorHandle(-1, InfoStr.Empty_CompanyName);
            return;
        }

        string name = nameInput.TextContent;
        if (string.IsNullOrEmpty(name))
        {
            Lanvafen.Http.HTTPEvents.ErrorHandle(-1, InfoStr.Empty_Name);
            return;
        }

        string phone = phoneInput.TextContent;
        if (string.IsNullOrEmpty(phone))
        {
            Lanvafen.Http.HTTPEvents.ErrorHandle(-1, InfoStr.Empty_Contactphone);
            return;
        }

        // The founding year is the text of the selected dropdown option, parsed as an integer.
        int date = int.Parse(year.options[year.value].text);
        // Index of the selected size toggle, or -1 when none is on, which stops the submission.
        int companySize = companyPeopleContent.GetIsOnIndex();
        if (companySize == -1)
        {
            Lanvafen.Http.HTTPEvents.ErrorHandle(-1, InfoStr.Empty_Companysize);
            return;
        }

        string serveryeard = string.Empty;
        // Areas are joined with underscores, so ["A", "B"] becomes "A_B"; FillData splits the
        // stored value on the same character.
        for (int i = 0; i < servedareas.Count; i++)
        {
            if (!string.IsNullOrEmpty(serveryeard))
                serveryeard += "_";
            serveryeard += servedareas[i];
        }
        if (string.IsNullOrEmpty(serveryeard))
        {
            Lanvafen.Http.HTTPEvents.ErrorHandle(-1, InfoStr.Empty_ServerArea);
            return;
        }

        string about = companyIntroduceInput.TextContent;

        byte[] picBytes = null;
        // The licence picture is required; its texture is cast to Texture2D and sent as JPG bytes.
        if (pic.rawImage.texture)
        {
            picBytes = (pic.rawImage.texture as Texture2D).EncodeToJPG();
        }
        else
        {
            Lanvafen.Http.HTTPEvents.ErrorHandle(-1, InfoStr.Empty_Businesslicense);
            return;
        }
        // Shows the waiting state before the request; only an OK status updates the certificate
        // status and leaves the page.
        Lanvafen.MelvoVio.APIHelper.DoWaiting();
        Lanvafen.MelvoVio.APIHelper.ApplyEnterpriseCert(compName, name, phone, date, companySize, serveryeard, about, picBytes, typeid
            , (e, status) => {
                if (status == Lanvafen.Http.HTTPStatus.OK)
                {
                    UserHelper.User.CertStatus = 2;
                    Singleton<UIManager>.Instance.BackUI();
                }
            });
    }

    //申请过认证后的显示方式
    private void FillData()
    {
        if (UserHelper.User.CertStatus != 2 && UserHelper.User.CertStatus != 4) return;
        Lanvafen.MelvoVio.APIHelper.GetEnterpriseCert((c, s) => {
            if (s == Lanvafen.Http.HTTPStatus.OK && c != null)
            {
                companyNameInput.TextContent = c.CompanyName;
                nameInput.TextContent = c.Contact;
                phoneInput.TextContent = c.ContactPhone;
                // The option matching the stored year is selected, which updates the caption and year.value.
                year.itemText.text = c.Established.ToString();
                int establishedIndex = year.options.FindIndex(o => o.text == c.Established.ToString());
                if (establishedIndex >= 0)
                    year.value = establishedIndex;
                // Each stored area is matched against the labels of the zone toggles, and the
                // first toggle with the same text is clicked; names with no matching toggle are
                // skipped.
                string[] areas = c.ServedAreas.Split('_');
                ToggleButton[] zones = zoneContent.GetComponentsInChildren<ToggleButton>();
                for (int i = 0; i < areas.Length; i++)
                {
                    for (int j = 0; j < zones.Length; j++)
                    {
                        if (areas[i] == zones[j].text.text)
                        {
                            zones[j].OnClick();
                            break;
                        }
                    }
                }
                companyIntroduceInput.TextContent = c.Introduction;
                texPath = c.BusinessLicense;
                // The picture is fetched by its path into the licence image rather than through
                // the picker.
                Singleton<RawImageManager>.Instance.SetRawImage(RawImageFlag.None, texPath, pic.rawImage);
            }
        });
    }

    private void AddArea(string s)
    {
        // Adding an area that is already in the list does nothing.
        if (servedareas.Contains(s))
        {
            return;
        }

        var newObj = GameObject.Instantiate(initItem.gameObject);
        UIClickListener.Get(newObj).ClickHandler = DeleteArea;
        newObj.transform.SetParent(add.gameObject.transform.parent, false);
        // After parenting, the new item is last; this moves it one place ahead of the child that
        // was last before it.
        newObj.transform.SetSiblingIndex(add.gameObject.transform.parent.childCount - 2);
        newObj.SetActive(true);
        newObj.GetComponentInChildren<Text>().text = s;

        //设置滑动条
        GridLayoutGroup lg = newObj.transform.parent.GetComponent<GridLayoutGroup>();
        // Resizes only when the new child count starts a new row. With 3 columns and 4 children,
        // count is 2 and height is 2 cell heights plus 1 spacing: 130 for 60-unit cells and 10
        // spacing. The parent then grows by 130 / 2 = 65.
        if (add.gameObject.transform.parent.childCount % lg.constraintCount == 1)
        {
            int count = Mathf.CeilToInt((float)add.gameObject.transform.parent.childCount / lg.constraintCount);
            float height = count * lg.cellSize.y + (count - 1) * lg.spacing.y;
            zoneContent.GetComponent<LayoutElement>().preferredHeight = height;
            RectTransform rt = m_transform.parent as RectTransform;
            rt.sizeDelta = new Vector2(rt.sizeDelta.x, rt.sizeDelta.y + height / count);
        }
        // The name is recorded after the layout update; DeleteArea later reads it back from the
        // item's Text.
        servedareas.Add(s);
    }

    private void DeleteArea(GameObject go)
    {
        string city = go.GetComponentInChildren<Text>().text;
        // Removes the area by the item's label before the item is destroyed.
        if (servedareas.Contains(city))
        {
            servedareas.Remove(city);
        }
        GameObject.Destroy(go);
    }
}
