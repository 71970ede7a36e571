using UnityEngine;

/// <summary>
/// Opened by the "+" plan tab, the new-design buttons and the home page's close. A search opens the
/// find-design page with the typed words; a new design closes this page first.
/// </summary>
public class SearchController : UIController
{
    public SearchController()
        : base(UIType.SearchView, UILayer.Forward, UIDepth.Forward)
    {
    }

    protected override void SetView()
    {
        SearchView searchView = view as SearchView;
        searchView.close.AddClickListener(go => DestroyView());
        searchView.search.AddClickListener(Search);
        searchView.newDesign.button.onClick.AddListener(NewDesign);
        searchView.fromPicture.button.onClick.AddListener(FromPicture);
    }

    private void Search(GameObject go)
    {
        string query = (view as SearchView).input.TextContent;
        DestroyView();
        Singleton<UIManager>.Instance.ShowUI(UIType.FindDesignView, null, query);
    }

    private void NewDesign()
    {
        if (Singleton<MainModel>.Instance.CheckCapacity())
        {
            DestroyView();
            GlobalFunc.NewPlan();
        }
    }

    /// <summary>
    /// TakePic picks the picture; with isNewDesign it opens a new plan to trace it on.
    /// </summary>
    private void FromPicture()
    {
        TakePic.isNewDesign = true;
        EventDispatcher.TriggerEvent(MyEventType.UploadButton);
    }
}
