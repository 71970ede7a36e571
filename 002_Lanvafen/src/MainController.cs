/*
 * Runs the main toolbar: a row of house-plan tabs with an add button after the last tab, the
 * decorate-menu toggles, and a logo button. Tabs sit in slots at startX + i * space. Adding or
 * deleting a plan updates MainModel first, then moves, renumbers and reselects tabs so tab indexes
 * keep matching planInfos. The decorate toggles open, switch or close the DecorateSortView and
 * DecorateGoodsView panels, and VRViewSet re-anchors the bar and hides the tabs in VR. While
 * drawing (a non-default LineDraw.State), most plan actions are ignored.
 */
using System.Collections;
using DG.Tweening;
using Lanvafen.Http;
using UnityEngine;
using UnityEngine.UI;

public class MainController : UIController {
    /// <summary>
    /// True while a delete's fade and slide run. Further deletes are ignored until the add button's
    /// slide finishes.
    /// </summary>
    private bool isAnim = false;
    /// <summary>
    /// Tab i sits at (startX + i * space, startY), and the add button sits at slot planInfos.Count.
    /// With 2 plans, the add button is at x 165.3 + 2 * 234.7 = 634.7.
    /// </summary>
    private const float startX = 165.3f;
    private const float space = 234.7f;
    private const float startY = -60.6f;
    /// <summary>
    /// Name of the last decorate toggle tapped. Tapping the same toggle again counts as closing its
    /// panel.
    /// </summary>
    private string lastTapString;

    public MainController()
        : base(UIType.MainView, UILayer.Back, UIDepth.Forward) {
        resident = true;
        lastTapString = string.Empty;
    }

    public override void PassValue(params object[] args) {
        if (args != null && args.Length > 0 && view != null) {
            // args[0] must be a bool, and true switches the bar into the VR layout.
            VRViewSet((bool)args[0]);
        }
    }

    protected override void SetView() {
        if (view != null) {
            (view as MainView).logo.AddClickListener(Personal);
            (view as MainView).planAdd.AddClickListener(PlanAdd);

            ToggleButton[] buttons = (view as MainView).decorateGroup.childrens;
            for (int i = 0; i < buttons.Length; i++) {
                buttons[i].ClickAction += GetDecorateMenu;
            }

            buttons = (view as MainView).planGroup.childrens;
            for (int i = 0; i < buttons.Length; i++) {
                UIClickListener.Get(buttons[i].gameObject).ClickHandler += SelectHousePlan;
            }

            var closes = (view as MainView).closes;
            // The bound is the plan-button count, so closes needs at least that many entries.
            // Assigning with = replaces any earlier handler on each close button.
            for (int i = 0; i < buttons.Length; i++) {
                UIClickListener.Get(closes[i]).ClickHandler = DeletePlanTip;
            }
            // Tabs beyond the number of loaded plans are hidden, and the add button goes right
            // after the last visible tab.
            for (int i = Singleton<MainModel>.Instance.planInfos.Count; i < buttons.Length; i++) {
                buttons[i].transform.gameObject.SetActive(false);
            }

            RectTransform rt = (view as MainView).planAdd.transform as RectTransform;
            rt.anchoredPosition = new Vector2(startX + Singleton<MainModel>.Instance.planInfos.Count * space, startY);
        }
    }

    public override void DestroyView(System.Action callback = null) {
        if (view != null) {
            (view as MainView).logo.RemoveClickListener(Personal);
            (view as MainView).planAdd.RemoveClickListener(PlanAdd);
            base.DestroyView(callback);
        }
    }

    public override void HideView(System.Action callback = null) {
        VRViewSet(false);
        base.HideView(callback);
    }

    public void VRViewSet(bool isVR) {
        // Leaving VR while MainView isn't loaded shows it and puts it at Back depth before the
        // re-anchoring below.
        if (!isVR && !Singleton<UIManager>.Instance.LoadedUI(UIType.MainView)) {
            Singleton<UIManager>.Instance.ShowUI(UIType.MainView);
            Singleton<UIManager>.Instance.SetUIDepth(UIType.MainView, UIDepth.Back);
        }
        (view as MainView).housePlans.parent.gameObject.SetActive(!isVR);
        RectTransform transform = (view as MainView).MyTransform;
        if (isVR) {
            transform.pivot = new Vector2(0, 1);
            transform.anchorMin = new Vector2(0, 1);
            transform.anchorMax = new Vector2(0, 1);
            // Anchored at the top-left, the bar is shifted so its first child's x offset lands on
            // the root's centre. With a 1920-wide root and a child at x 200, x is 960 - 200 = 760.
            float x = Singleton<UIManager>.Instance.uiRoot.rect.width * 0.5f - (transform.GetChild(0) as RectTransform).anchoredPosition.x;
            transform.anchoredPosition = new Vector2(x, transform.anchoredPosition.y);
        } else {
            transform.pivot = new Vector2(0.5f, 1);
            transform.anchorMin = Vector2.zero;
            transform.anchorMax = Vector2.one;
            transform.offsetMin = Vector2.zero;
            transform.offsetMax = Vector2.zero;
        }
    }

    private void Personal(GameObject go) {
        // Ignored while drawing. In VR the logo closes the decorate sort panel instead of opening
        // the personal view.
        if (LineDraw.State != default(DrawState)) {
            return;
        }
        if (CameraControl.Instance.CurrentView == CameraView.VRView) {
            (Singleton<UIManager>.Instance.GetController(UIType.DecorateSortView) as DecorateSortController).Close(null);
        } else {
            Singleton<UIManager>.Instance.ShowUI(UIType.PurePersonalView);
        }
    }

    public void ForceResetDecorateMenu() {
        (view as MainView).decorateGroup.ResetButton();
    }

    /// <summary>
    /// This int overload simulates a click on the decorate toggle at that index.
    /// </summary>
    public void GetDecorateMenu(int index) {
        (view as MainView).decorateGroup.childrens[index].OnClick();
    }

    private void GetDecorateMenu(GameObject go) {
        // Nested rooms and an empty plan are rejected before anything opens; only the empty-plan
        // case also resets the decorate toggles.
        if (Singleton<DataGenerator>.Instance.PolygonInPolygon()) {
            HTTPEvents.ErrorHandle(-1, InfoStr.EmptyRoom_To_RoomInRoom);
            return;
        }

        if (HousePlanHelper.Plan.Rooms.Count == 0) {
            HTTPEvents.ErrorHandle(-1, InfoStr.EmptyRoom_To_Decorate);
            (view as MainView).decorateGroup.ResetButton();
            return;
        }

        if (CameraControl.Instance.CurrentView == CameraView.LayoutView) {
            Singleton<UIManager>.Instance.GetController(UIType.MiniView).PassValue(true);
        }

        bool isCloseSelf = false;
        if (lastTapString == go.name) {
            isCloseSelf = true;
        } else {
            lastTapString = go.name;
        }

        // If the goods panel is open, tapping the same toggle hides it (and MainView too in VR),
        // and another toggle switches its contents to the new name. If the same toggle is tapped
        // while the goods panel is hidden, the panel shows again with "-2". If the sort panel
        // isn't loaded, it opens for the tapped name. Otherwise the loaded sort panel gets the
        // name, or an empty string for a repeat tap.
        if (Singleton<UIManager>.Instance.LoadedUI(UIType.DecorateGoodsView)) {
            if (isCloseSelf) {
                Singleton<UIManager>.Instance.HideUI(UIType.DecorateGoodsView);
                if (CameraControl.Instance.CurrentView == CameraView.VRView) {
                    Singleton<UIManager>.Instance.HideUI(UIType.MainView);
                }
            } else {
                (Singleton<UIManager>.Instance.GetController(UIType.DecorateGoodsView) as DecorateGoodsController).Back(lastTapString);
            }
        } else if (isCloseSelf && Singleton<UIManager>.Instance.IsHideUI(UIType.DecorateGoodsView)) {
            Singleton<UIManager>.Instance.ShowUI(UIType.DecorateGoodsView, null, new object[] { "-2" });
        } else if (!Singleton<UIManager>.Instance.LoadedUI(UIType.DecorateSortView)) {
            Singleton<UIManager>.Instance.ShowUI(UIType.DecorateSortView, null, new object[] { lastTapString });
        } else {
            Singleton<UIManager>.Instance.GetController(UIType.DecorateSortView).PassValue(isCloseSelf ? string.Empty : lastTapString);
        }
    }

    private void PlanAdd(GameObject go) {
        if (LineDraw.State == default(DrawState)) {
            Singleton<UIManager>.Instance.ShowUI(UIType.SearchView);
        }
    }

    private void SelectHousePlan(GameObject go) {
        if (LineDraw.State == default(DrawState)) {
            int index = go.GetComponent<ToggleButton>().index;
            // Tapping the tab that is already selected does nothing.
            if (Singleton<MainModel>.Instance.selectIndex == index) {
                return;
            }
            Singleton<MainModel>.Instance.SelectPlan(index);
        }
    }

    public void UpdatePlanName(int index) {
        // Expects an active tab with that index. If none matches, Array.Find returns null and
        // reading its text throws.
        System.Array.Find((view as MainView).planGroup.childrens, b => b.gameObject.activeSelf && b.index == index).text.text = Singleton<MainModel>.Instance.planInfos[index].Name;
    }

    public void AddPlan(Lanvafen.MelvoVio.Models.HousePlanInfo plan) {
        Singleton<MainModel>.Instance.AddPlan(plan);
        // The new plan is last, so its tab is the housePlans child at Count - 1. With 3 plans it
        // goes to x 165.3 + 2 * 234.7 = 634.7, and the add button goes to 869.4.
        int mainIndex = Singleton<MainModel>.Instance.planInfos.Count - 1;
        Transform group = (view as MainView).housePlans;
        group.GetChild(mainIndex).gameObject.SetActive(true);
        ToggleButton toggle = group.GetChild(mainIndex).GetComponent<ToggleButton>();
        toggle.index = mainIndex;
        toggle.text.text = Singleton<MainModel>.Instance.planInfos[mainIndex].Name;
        (toggle.transform as RectTransform).anchoredPosition = new Vector2(startX + mainIndex * space, startY);
        RectTransform rt = (view as MainView).planAdd.transform as RectTransform;
        rt.anchoredPosition = new Vector2(startX + Singleton<MainModel>.Instance.planInfos.Count * space, startY);
        toggle.OnClick();
    }

    private void DeletePlanTip(GameObject go) {
        // With unsaved changes the user chooses. Save deletes the plan only after a successful
        // save, don't-save deletes it at once, and cancel has no action here.
        if (HousePlanHelper.Plan.Changed) {
            MessageBoxView.DisplayWithContent("提示", "方案尚未保存，是否保存？", "保存", "不保存", "取消", () => {
                MJSingleton<MiniMonoBehaviour>.Instance.StartCoroutine(ISaveAction(go));
            }, () => {
                DeletePlan(go);
            });
        } else {
            DeletePlan(go);
        }
    }

    private IEnumerator ISaveAction(GameObject go) {
        // Waits a second, then saves; the plan is deleted only when the save reports success.
        yield return new WaitForSeconds(1f);
        Driver.behaviour.SaveAction(-1f, (success) => {
            if (success) {
                DeletePlan(go);
            }
        });
    }

    private void DeletePlan(GameObject go) {
        // CloseAB runs before the guards, so it happens even when the delete is then refused.
        Singleton<WallManager>.Instance.CloseAB();
        if (LineDraw.State != default(DrawState)) {
            return;
        }

        if (isAnim) {
            return;
        }

        int index = go.transform.parent.GetComponent<ToggleButton>().index;
        if (index < 0 || index >= Singleton<MainModel>.Instance.planInfos.Count) {
            return;
        }

        isAnim = true;
        int current = Singleton<MainModel>.Instance.selectIndex;
        bool existsCurrent = false;
        if (Singleton<MainModel>.Instance.selectIndex == index) {
            existsCurrent = true;
        }

        // The plan's scene object is found under PlanRoot by the plan's Id and destroyed before
        // the model entry at index is deleted.
        Transform plan = GlobalValue.PlanRoot.Find(Singleton<MainModel>.Instance.planInfos[index].Id);
        if (plan) {
            Object.Destroy(plan.gameObject);
        }

        Singleton<MainModel>.Instance.DeletePlan(index);

        // GetComponentsInChildren skips inactive objects by default, so the list holds only the
        // visible tabs, in hierarchy order.
        var buttons = new System.Collections.Generic.List<ToggleButton>((view as MainView).housePlans.GetComponentsInChildren<ToggleButton>());
        var button = buttons[index];
        buttons.RemoveAt(index);
        // Deleting the selected plan selects the first remaining one (its tab is renumbered first, as the
        // fade renumbers the rest later); deleting another selects the
        // selected one again (DeletePlan left none current), one place lower if it came after.
        if (existsCurrent && buttons.Count > 0) {
            buttons[0].index = 0;
            buttons[0].OnClick();
        } else if (buttons.Count > 0) {
            Singleton<MainModel>.Instance.SelectPlan(current > index ? current - 1 : current);
        }
        var group = button.transform.GetComponent<CanvasGroup>();
        group.DOFade(0, 0.3f).OnComplete(() => {
            // Once the tab has faded, it is moved in the hierarchy, hidden and set back to full
            // alpha so it is ready to be shown again.
            button.transform.SetSiblingIndex(2);
            button.transform.gameObject.SetActive(false);
            group.alpha = 1;
            // Only tabs from the deleted slot on move. Deleting index 1 of 3 renumbers the old
            // third tab to 1 and slides it to x 400.0, and the add button slides to 634.7.
            for (int i = index; i < buttons.Count; i++) {
                buttons[i].index = i;
                (buttons[i].transform as RectTransform).DOAnchorPos(new Vector2(startX + i * space, startY), 0.5f).Play();
            }

            RectTransform rt = (view as MainView).planAdd.transform as RectTransform;
            rt.DOAnchorPos(new Vector2(startX + buttons.Count * space, startY), 0.5f).OnComplete(() => {
                // With no plans left, the personal view opens. isAnim clears only here, after the
                // add button's slide.
                if (Singleton<MainModel>.Instance.planInfos.Count == 0) {
                    Singleton<UIManager>.Instance.ShowUI(UIType.PurePersonalView);
                }
                isAnim = false;
            }).Play();
        }).Play();
    }
}
