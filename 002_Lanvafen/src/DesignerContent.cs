/*
 * Collects and submits a designer certification form: real name, one location, working-years
 * bracket, up to four styles, ID number and front and back ID pictures. WhenAwake clones a toggle
 * per configured style and sets up the front picker through GetLocalPic with cropping and the back
 * picker through this class's own file-browser path without cropping. WhenStart snapshots both
 * picture slots and, for status 2 or 4, fills the form from the stored certificate. Apply
 * validates in order and stops at the first failure; on success it sets the status to 2 and goes
 * back.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Lanvafen.MelvoVio.Models;

/// <summary>
/// 认证设计师内容
/// </summary>
public class DesignerContent : ViewPresenter
{
    public InputFieldView nameInput;//设计师真实姓名
    public InputFieldView identityNumInput;//设计师身份证号
    public Text location;//服务区域选项
    public RawImageView pic;//设计师身份证图片
    public ButtonView selectPic;//选择设计师身份证图片
    public RawImage antiIndentiPic;//反面
    private GetLocalPic getpic1;
    public GameObject selectAntiIDPic;//选择设计师身份证反面图片
    public RawImage nonePic;//没有图片状态下的RawImage 组件image Source 填充图片 （便于在恢复身份证反面区域背景和正面输入证件文本框内容一样）
    public SelectAreaBtn selectLocationBtn;//选择地区按钮
    /// <summary>
    /// Set only by AddArea or FillData; Apply requires it to be non-empty.
    /// </summary>
    private string designerLocation;//设计师服务区域

    private Transform zoneContent;//服务年限栏
    /// <summary>
    /// Working-years toggles; the selected index plus one is sent as the years value.
    /// </summary>
    private ToggleButton[] serveryeard;//服务年限Toggle数组(服务年限：5年以下，5-10年 ，10年以上)
    private MyToggleGroup serveryeardgroup;//服务年限Toggle数组组

    private ToggleButton[] style;//设计风格(现代，简约，北欧，田园，地中海，现代轻奢，法式轻奢，中式复古，宜家风，欧式，美式，后现代风格)
    private GetLocalPic getpic;
    private string texPath;

    /// <summary>
    /// Snapshots taken in WhenStart; Apply treats a slot that still holds its snapshot as having no
    /// picture.
    /// </summary>
    private Texture firstInitialIDPic;//身份证正面初始图片
    private Texture secondInitialIDPic;//身份证反面初始图片

    protected override void WhenAwake()
    {
        Transform stylesGrid = m_transform.Find("GoodAtStyleContent/Grid");
        Transform styleItem = m_transform.Find("GoodAtStyleContent/Item");
        // One toggle per style from the menu model, kept in the same order; the template is hidden
        // after cloning.
        List<Style> styles = Singleton<DecorateMenuModel>.Instance.styles;
        style = new ToggleButton[styles.Count];
        for (int i = 0; i < styles.Count; i++)
        {
            var newObj = GameObject.Instantiate(styleItem.gameObject);
            newObj.transform.SetParent(stylesGrid, false);
            style[i] = newObj.GetComponent<ToggleButton>();
            style[i].text.text = styles[i].Name;
            style[i].ClickAction += OnStyleBtnClick;
        }
        styleItem.gameObject.SetActive(false);

        serveryeard = m_transform.Find("ServerContent").GetComponentsInChildren<ToggleButton>();
        serveryeardgroup = new MyToggleGroup(serveryeard);

        getpic = new GetLocalPic();
        getpic.callback = (t) =>
        {
            if (t != null)
            {
                pic.rawImage.texture = t;
            }
        };
        selectPic.button.onClick.AddListener(getpic.SelectFile);

        getpic1 = new GetLocalPic();
        getpic1.callback = (t) =>
        {
            if (t != null)
            {
                antiIndentiPic.texture = t;
            }
        };
        // The back picture goes through SelectFile below, which assigns the loaded texture
        // directly without the crop step.
        UIClickListener.Get(selectAntiIDPic).ClickHandler = (GameObject obj) => { SelectFile(); };

        selectLocationBtn.SelectAction += AddArea;


    }

    // 加入图片初始状态
    protected override void WhenStart()
    {
        // Captured before FillData, so the snapshots hold the slots' starting textures rather than
        // pictures loaded later.
        firstInitialIDPic = pic.rawImage.texture;
        secondInitialIDPic = antiIndentiPic.texture;
        FillData();
    }

    protected override void WhenDestroy()
    {
        selectPic.button.onClick.RemoveListener(getpic.SelectFile);
        Singleton<RawImageManager>.Instance.DestroyTex(texPath);
    }
    private void OnStyleBtnClick(GameObject go)
    {
        // Counts the active styles and collects the inactive ones.
        int lenght = 0;
        List<ToggleButton> tmpList = new List<ToggleButton>();
        for (int i = 0; i < style.Length; i++)
        {
            if (style[i].isActive == true)
            {
                lenght += 1;
            }
            else
            {
                tmpList.Add(style[i]);
            }
        }
        // At 4 or more active, each inactive toggle loses its own click handling and gets a
        // handler that only shows the limit message. So with 4 of 12 styles chosen, the other 8 no
        // longer toggle.
        if (lenght >= 4)
        {
            for (int i = 0; i < tmpList.Count; i++)
            {
                UIClickListener.Get(tmpList[i].gameObject).ClickHandler -= (tmpList[i].ClickEvent);
                UIClickListener.Get(tmpList[i].gameObject).ClickHandler += OnLimitStyleBtnClick;
            }
        }
        else
        {
            // Below 4, each inactive toggle's handler is reset to its own ClickEvent followed by
            // this method, so the limit is checked again after each click.
            for (int i = 0; i < tmpList.Count; i++)
            {
                UIClickListener.Get(tmpList[i].gameObject).ClickHandler = null;
                UIClickListener.Get(tmpList[i].gameObject).ClickHandler += tmpList[i].ClickEvent;
                UIClickListener.Get(tmpList[i].gameObject).ClickHandler += OnStyleBtnClick;
            }
        }
    }
    private void OnLimitStyleBtnClick(GameObject go)
    {
        Lanvafen.Http.HTTPEvents.ErrorHandle(-1, "最多选择4种风格");
    }

    public void Apply(int typeid)
    {
        string name = nameInput.TextContent;
        if (string.IsNullOrEmpty(name))
        {
            Lanvafen.Http.HTTPEvents.ErrorHandle(-1, InfoStr.Empty_Name);
            return;
        }

        if (string.IsNullOrEmpty(designerLocation))
        {
            Lanvafen.Http.HTTPEvents.ErrorHandle(-1, InfoStr.Empty_ServerArea);
            return;
        }

        // An index of -1 means no working-years bracket is selected.
        int serveryeardgroupIndex = serveryeardgroup.GetIsOnIndex();
        if (serveryeardgroupIndex == -1)
        {
            Lanvafen.Http.HTTPEvents.ErrorHandle(-1, InfoStr.Empty_WorkingYears);
            return;
        }

        // Active style labels are joined with underscores in toggle order, as in "A_B"; FillData
        // splits on the same character.
        string goodstyle = string.Empty;
        for (int i = 0; i < style.Length; i++)
        {
            if (style[i].isActive)
            {
                if (!string.IsNullOrEmpty(goodstyle))
                    goodstyle += "_";
                goodstyle += style[i].text.text;
            }
        }
        if (string.IsNullOrEmpty(goodstyle))
        {
            Lanvafen.Http.HTTPEvents.ErrorHandle(-1, InfoStr.Empty_GoodatStyle);
            return;
        }

        string idNum = identityNumInput.TextContent;
        if (string.IsNullOrEmpty(idNum))
        {
            Lanvafen.Http.HTTPEvents.ErrorHandle(-1, InfoStr.Empty_Idnumber);
            return;
        }

        //接口中 IDFrontal 可为空
        byte[] picBytes = null;
        // Front bytes are produced only when the front slot no longer holds its starting texture.
        if (pic.rawImage.texture != firstInitialIDPic)
        {
            picBytes = (pic.rawImage.texture as Texture2D).EncodeToJPG();
        }

        // Rejects when the front still holds its starting texture, or the back still holds its
        // starting texture, or the back shows the no-picture texture that FillData sets when no
        // back image was stored.
        if (firstInitialIDPic == pic.rawImage.texture || secondInitialIDPic == antiIndentiPic.texture || nonePic.texture == antiIndentiPic.texture)
        {
            Lanvafen.Http.HTTPEvents.ErrorHandle(-1, InfoStr.Empty_Idnumber_Pic);
            return;
        }

        byte[] antiIDPicBytes = null;
        if (antiIndentiPic.texture)
        {
            antiIDPicBytes = (antiIndentiPic.texture as Texture2D).EncodeToJPG();
        }
        else
        {
            Lanvafen.Http.HTTPEvents.ErrorHandle(-1, InfoStr.Empty_Idnumber_Pic);
            return;
        }
        Lanvafen.MelvoVio.APIHelper.DoWaiting();
        // Sends an empty string as the second argument and the working-years index plus one as the
        // third (the third toggle gives 3). The location is sent as the label text.
        Lanvafen.MelvoVio.APIHelper.ApplyDesignerCert(name, string.Empty, serveryeardgroupIndex + 1, goodstyle, idNum, picBytes, antiIDPicBytes, typeid
            , location.text, (e, status) => {
                if (status == Lanvafen.Http.HTTPStatus.OK)
                {
                    UserHelper.User.CertStatus = 2;
                    Singleton<UIManager>.Instance.BackUI();
                }
            });
    }

    /// <summary>
    /// 设计师申请过认证显示方式
    /// </summary>
    private void FillData()
    {
        if (UserHelper.User.CertStatus != 2 && UserHelper.User.CertStatus != 4) return;
        Lanvafen.MelvoVio.APIHelper.GetDesignerCert((c, s) => {
            if (s == Lanvafen.Http.HTTPStatus.OK && c != null)
            {
                nameInput.TextContent = c.RealName;
                location.text = c.Location;
                designerLocation = c.Location;
                // WorkingYears is mapped back to a toggle by subtracting one, the reverse of
                // Apply's plus one.
                serveryeardgroup.childrens[c.WorkingYears - 1].OnClick();
                // Styles are restored by matching stored names to toggle labels; each click passes
                // through the limit handling above.
                string[] styles = c.StyleIds.Split('_');
                for (int i = 0; i < styles.Length; i++)
                {
                    for (int j = 0; j < style.Length; j++)
                    {
                        if (styles[i] == style[j].text.text)
                        {
                            style[j].OnClick();
                            break;
                        }
                    }
                }
                identityNumInput.TextContent = c.IDNumber;
                texPath = c.IDFrontal;
                Singleton<RawImageManager>.Instance.SetRawImage(RawImageFlag.None, texPath, pic.rawImage);

                // An empty back picture path shows the no-picture texture, which Apply rejects
                // until the user picks a back image.
                if (string.IsNullOrEmpty(c.IdNegative))
                {
                    antiIndentiPic.texture = nonePic.texture;
                }
                else
                {
                    Singleton<RawImageManager>.Instance.SetRawImage(RawImageFlag.None, c.IdNegative, antiIndentiPic);
                }
            }
        });
    }

    // 选择地区
    private void AddArea(string s)
    {
        // Picking the current location again changes nothing; a new pick replaces the single
        // stored location.
        if (designerLocation == s)
        {
            return;
        }
        designerLocation = s;
        location.text = s;
    }

    /// 调用相册/相机图片时使用方法，这是选择相册/相机图片(设计师身份证反面)
    public void SelectFile()
    {
        // The controller is fetched before ShowUI and its callback is set afterwards; gif files
        // are not offered here.
        FileBrowserController con = (Singleton<UIManager>.Instance.GetController(UIType.FileBrowserView) as FileBrowserController);
        Singleton<UIManager>.Instance.ShowUI(UIType.FileBrowserView, null, FileBrowserModel.FileBrowserType.File, "png|jpg|jpeg|bmp");
        con.Callback = TakePhotoFinished;
    }

    private void TakePhotoFinished(string path)
    {
        if (string.IsNullOrEmpty(path)) return;
        // The file is copied into the temporary cache under a tick-based name that keeps its
        // extension.
        string savePath = string.Format("{0}{1}{2}", MJPath.TemporaryCacheFilePath, System.DateTime.Now.Ticks, System.IO.Path.GetExtension(path));
        System.IO.File.Copy(path, savePath, true);
        MJSingleton<MiniMonoBehaviour>.Instance.StartCoroutine(LoadTexture(savePath));
    }

    /// 读取保存到指定路径的图片
    private IEnumerator LoadTexture(string path)
    {
        // Polls once per frame until the local file load finishes; on an error it stops without
        // changing the picture.
        WWW www = new WWW("file:///" + path);
        while (!www.isDone)
        {
            yield return null;
        }
        if (www.error != null) yield break;

        antiIndentiPic.texture = www.texture;

        // The temporary copy is deleted once its texture has been assigned.
        System.IO.File.Delete(path);

    }
}
