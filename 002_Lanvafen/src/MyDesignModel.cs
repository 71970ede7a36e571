/*
 * Holds the style chosen on the design pages and carries out actions on a saved plan. Most actions
 * call APIHelper and run the caller's callback only on an OK status. Others open pages through
 * UIManager, passing the plan info and a callback that hides the page the action came from.
 * MainModel's list of open plans gates opening and deleting, and ExportPlan combines a stored copy
 * with a server fetch before writing a file.
 */
using Lanvafen.MelvoVio;
using Lanvafen.MelvoVio.Models;
using Lanvafen.Http;
using UnityEngine;
using UnityEngine.UI;

public class MyDesignModel : Singleton<MyDesignModel>
{
	public Style curStyle;
	public SearchModel searchModel;

    protected override void Init()
    {
		// Starts with a style whose Id is -1; SetStyle replaces it only when a name matches.
		curStyle = new Style{Id=-1};
        searchModel = new SearchModel();
    }

    public void OpenPic(HousePlanInfo info)
    {
        Singleton<PhotoEditorModel>.Instance.info = info;
        // The plan is stored on PhotoEditorModel even when the gallery request fails or comes back
        // empty.
        APIHelper.GetHousePlanGallery(info.Id, (list, status) =>
        {
            // A non-OK status ends here with no tip; an OK reply with a null or empty list shows
            // the Empty_Pic tip instead of the editor.
            if (status == HTTPStatus.OK)
            {
                if (list != null && list.Count > 0)
                {
                    Singleton<PhotoEditorModel>.Instance.pics = list;
                    Singleton<PhotoEditorModel>.Instance.curPic = Singleton<PhotoEditorModel>.Instance.pics[0];
                    Singleton<UIManager>.Instance.ShowUI(UIType.PhotoEditorView);
                }
                else
                {
					HTTPEvents.InfoTipsHandle(InfoStr.Empty_Pic);
                }
            }
        });
    }

    public void EditPlan(HousePlanInfo info)
    {
        // The ShowUI callback hides the list page the edit started from; NewEditPlan does the same
        // for the newer list page.
        Singleton<UIManager>.Instance.ShowUI(UIType.EditPlanView, () => Singleton<UIManager>.Instance.HideUI(UIType.MyDesignView), info);
    }

    public void NewEditPlan(HousePlanInfo info)
    {
        Singleton<UIManager>.Instance.ShowUI(UIType.EditPlanView, () => Singleton<UIManager>.Instance.HideUI(UIType.NewMyDesignView), info);
    }
    /// <summary>
    /// 房屋分析
    /// </summary>
    /// <param name="info"></param>
    public void OpenPlan(HousePlanInfo info)
    {
		// An open plan is matched by Id; in that case the current page is destroyed and the
		// personal page hidden, instead of loading the plan twice.
		if (Singleton<MainModel>.Instance.planInfos.Exists(p => p.Id == info.Id))
        {
			HTTPEvents.InfoTipsHandle(InfoStr.Plan_Has_Open);
            Singleton<UIManager>.Instance.DestroyUI(Singleton<UIManager>.Instance.currentUI);
            Singleton<UIManager>.Instance.HideUI(UIType.PurePersonalView);
        }
		else if (Singleton<MainModel>.Instance.CheckCapacity())
        {
            // Runs only when CheckCapacity allows it. The plan is created, synced from info, then
            // opened, and Changed is reset so the fresh copy does not count as edited.
            HousePlanHelper.Create();
            HousePlanHelper.Sync(info, () =>
            {
                GlobalFunc.NewPlan(info);
                HousePlanHelper.Plan.Changed = false;
            });
        }
    }
    /// <summary>
    /// 家装设计
    /// </summary>
    /// <param name="info"></param>
    public void DecorationPlan(HousePlanInfo info)
    {
        Singleton<UIManager>.Instance.ShowUI(UIType.DecorationListView, () => Singleton<UIManager>.Instance.HideUI(UIType.MyDesignView), info);
    }

	public void CopyPlan(HousePlanInfo info, System.Action<HousePlanInfo> callback)
    {
        // A new GUID string names the copy, so repeated copies of one plan get distinct names.
        string name = System.Guid.NewGuid().ToString();
        APIHelper.DoWaiting();
		APIHelper.CopyHousePlan(info.Id, name, (copyInfo, s) => { if (s == HTTPStatus.OK && callback != null) { callback(copyInfo); } });

    }

	public void Delete(HousePlanInfo info, System.Action callback)
	{
        {
            // Delete, Canceltop, Top and Recover differ only in the action string sent to
            // ActionsHousePlan; each one calls back only on OK.
            APIHelper.ActionsHousePlan(info.Id, "delete", null,
                (e, status) => { if (status == HTTPStatus.OK && callback != null) { callback(); } });
        }
	}

	public void Canceltop(HousePlanInfo info, System.Action callback)
	{
        {
            APIHelper.ActionsHousePlan(info.Id, "canceltop", null,
                (e, status) => { if (status == HTTPStatus.OK && callback != null) { callback(); } });
        }
	}

    public void Top(HousePlanInfo info, System.Action callback)
    {
        {
            APIHelper.ActionsHousePlan(info.Id, "top", null,
                (e, status) => { if (status == HTTPStatus.OK && callback != null) { callback(); } });
        }
    }

	public void Recover(HousePlanInfo info, System.Action callback)
	{
        {
			APIHelper.ActionsHousePlan(info.Id, "recover", null, (e, status) =>
				{ if(status == HTTPStatus.OK && callback != null) { callback(); } });
		}
	}

	public void DeletePlan(HousePlanInfo info, System.Action callback)
	{		
		// A plan that is open in MainModel is not moved to the trash; an error tip is shown and no
		// request is sent.
		if(Singleton<MainModel>.Instance.planInfos.Exists(p => p.Id == info.Id))
		{
			HTTPEvents.ErrorHandle(-1, InfoStr.Plan_Has_Open_To_Delete);
			return;
		}
		APIHelper.DoWaiting();
		APIHelper.ActionsHousePlan(info.Id, "movetotrash", null, (e, status) =>
			{ if(status == HTTPStatus.OK && callback != null) { callback(); } });
	}

    public void RecycelBin()
	{
		Singleton<UIManager>.Instance.ShowUI(UIType.NewRecycleBinView, () => Singleton<UIManager>.Instance.HideUI(UIType.NewMyDesignView));
	}

	public void SetStyle(GameObject go)
	{
		// The style is picked by the label text of the clicked object, matched against
		// DecorateMenuModel's style names.
		string styleName = go.GetComponentInChildren<Text>().text;
		Style style = Singleton<DecorateMenuModel>.Instance.styles.Find(s => s.Name == styleName);
		if(style != null)
		{
			curStyle = style;
		}
	}

	public void ExportPlan(HousePlanInfo info, string path, string password = "")
	{
		// A stored copy has to exist, since its Flag is sent with the request; a null server
		// result keeps the stored plan as the one exported.
		var m3dPlan = StorageHelper.Read<HousePlan>("houseplan" + info.Id);
        APIHelper.GetHousePlan(info.Id, m3dPlan.Flag, 0, (result, status) =>
        {
            if (result != null)
            {
                m3dPlan = result;
            }
            // Writes a .m3d file under path, named from GetValidFilename applied to the plan name.
            // The file bundles the user's OpenId, the password, the info and the plan.
            StorageHelper.SaveBinary(new HousePlanFile { DesignerId = UserHelper.OpenId, Password = password, Info = info, Plan = m3dPlan }, path + "/" + IOHandle.GetValidFilename(info.Name) + ".m3d");
		    HTTPEvents.InfoTipsHandle("导出成功！");
        });
    }
}
