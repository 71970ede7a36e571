/*
 * Fills the "my designs" grid from PersonalModel's design list, and opens the search page when
 * goAhead is clicked. On the first Refresh it asks PersonalModel to fetch the list and fills the
 * grid in the callback; later calls reuse the cached list. Grid children are matched to list
 * entries by index, so UpdateDesignList relies on an earlier fill having created enough children.
 */
using System.Collections.Generic;
using Lanvafen.MelvoVio;
using Lanvafen.MelvoVio.Models;
using UnityEngine;

public class MyDesignController : UIController
{

    public MyDesignController()
        : base(UIType.MyDesignView, UILayer.Forward, UIDepth.LastDepth)
    {
    }

    protected override void SetView()
    {
        if (view != null)
        {
            (view as MyDesignView).goAhead.button.onClick.AddListener(NewDesign);
            (view as MyDesignView).close.AddClickListener(Driver.globalFunc.UIPageCloseClick);
            Refresh();
        }
    }

    public override void Refresh()
    {
        if (Singleton<PersonalModel>.Instance.isFirstRequestDesignList)
        {
            // The flag is cleared as soon as the request starts, not when it answers, so a second
            // Refresh before the reply fills from the cached list.
            Singleton<PersonalModel>.Instance.UpdateDesignList(list => FillDesignInfo(list));
            Singleton<PersonalModel>.Instance.isFirstRequestDesignList = false;
        }
        else
        {
            FillDesignInfo(Singleton<PersonalModel>.Instance.designList);
        }
    }

    public override void DestroyView(System.Action callback = null)
    {
        if (view != null)
        {
            (view as MyDesignView).goAhead.button.onClick.RemoveListener(NewDesign);
            base.DestroyView(callback);
        }
    }

    public void UpdateDesignList()
    {
        Transform designGrid = (view as MyDesignView).grid;
        for (int i = 0; i < Singleton<PersonalModel>.Instance.designList.Count; i++)
        {
            // Only entries flagged Modified are redrawn; child i is assumed to show designList[i],
            // as FillDesignInfo arranges.
            if (Singleton<PersonalModel>.Instance.designList[i].Modified)
            {
                designGrid.GetChild(i).gameObject.SetActive(true);
                designGrid.GetChild(i).GetComponent<SingleDesignView>().FillData(Singleton<PersonalModel>.Instance.designList[i]);
            }
        }
    }

    public void UpdateThumb(string infoId)
    {
        // Looks up a grid child by name, so it finds only an item whose object is named infoId;
        // with no match nothing happens.
        Transform design = (view as MyDesignView).grid.Find(infoId);
        if (design)
        {
            design.GetComponent<SingleDesignView>().UpdateThumb();
        }
    }

    /// <summary>
    /// 新建设计
    /// </summary>
    private void NewDesign()
    {
        Singleton<UIManager>.Instance.ShowUI(UIType.SearchView);
    }
    /// <summary>
    /// 结果信息显示
    /// </summary>
    /// <param name="designList"></param>
    private void FillDesignInfo(List<HousePlanInfo> designList)
    {
        Transform designGrid = (view as MyDesignView).grid;
        // CheckItem sizes the grid to the list count, cloning initDesign as needed, before the
        // children are indexed by position below.
        UIUtility.CheckItem(designList.Count, (view as MyDesignView).initDesign.gameObject, designGrid);
        for (int i = 0, len = designList.Count; i < len; i++)
        {
            designGrid.GetChild(i).gameObject.SetActive(true);
            designGrid.GetChild(i).GetComponent<SingleDesignView>().FillData(designList[i]);
        }
    }
}
