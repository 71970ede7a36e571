/*
 * Builds the certification screen's role tabs from the configured role list and switches between
 * the designer and company forms when a tab is clicked. It also sends the apply button to the form
 * that matches the selected tab. SetView creates one toggle per role after the first and
 * preselects a tab from the user's current certificate type, and DestroyView unhooks the view's
 * back, close and apply listeners. Apply reads the selected tab's label, looks up the role with
 * that name and passes its Id to the chosen form.
 */
using UnityEngine;
using System.Collections.Generic;
using Lanvafen.MelvoVio.Models;

/// <summary>
/// Controller-认证中心
/// </summary>
public class AuthenticationController : UIController
{
    /// <summary>
    /// Group of the role tabs created in SetView; Apply reads its selected index.
    /// </summary>
    private MyToggleGroup toggleGroup;
    public AuthenticationController() : base(UIType.AuthenticationView, UILayer.Forward, UIDepth.LastDepth)
    { }

    protected override void SetView()
    {
        if (view != null)
        {
            List<Role> roles = ConfigHelper.WebConfig.Roles;
            // Role 0 gets no tab, so the array has Count - 1 slots; with 4 roles, tabs 0..2 stand
            // for roles 1..3.
            ToggleButton[] tapToggles = new ToggleButton[roles.Count - 1];
            Transform tapItem = (view as AuthenticationView).item;
            for (int i = 1; i < roles.Count; i++)
            {
                GameObject go = GameObject.Instantiate<GameObject>(tapItem.gameObject);
                go.gameObject.SetActive(true);
                go.transform.SetParent((view as AuthenticationView).hGrid, false);
                ToggleButton template = go.GetComponent<ToggleButton>();
                // The tab index is the role position minus one; TapChange tests it (0 is the
                // designer form) and Apply uses it to find the label.
                template.index = i - 1;
                template.text.text = roles[i].Name;
                template.ClickAction += TapChange;
                tapToggles[i - 1] = template;
            }
            toggleGroup = new MyToggleGroup(tapToggles);
            (view as AuthenticationView).back.AddClickListener(Back);
            (view as AuthenticationView).close.AddClickListener(Driver.globalFunc.UIPageCloseClick);
            (view as AuthenticationView).applyAuthentic.button.onClick.AddListener(Apply);
            // Picks the starting tab: a missing role, or a level of 2 or below, opens tab 0;
            // otherwise tab CertType - 2 is clicked, so CertType 4 selects tab 2.
            Role role = ConfigHelper.WebConfig.Roles.Find((m) => { return m.Id == UserHelper.User.CertType; });
            int num = 0;
            if (role != null)
                num = role.Level;
            if(num<=2)
                toggleGroup.childrens[0].OnClick();
            else
                toggleGroup.childrens[UserHelper.User.CertType - 2].OnClick();
        }
    }

    public override void DestroyView(System.Action callback = null)
    {
        if (view != null)
        {
            (view as AuthenticationView).back.RemoveClickListener(Back);
            (view as AuthenticationView).close.RemoveClickListener(Driver.globalFunc.UIPageCloseClick);
            (view as AuthenticationView).applyAuthentic.button.onClick.RemoveListener(Apply);
            // base.DestroyView only runs when a view exists, so the callback is not invoked when
            // view is null.
            base.DestroyView(callback);
        }
    }

    private void TapChange(GameObject obj)
    {
        GameObject gameObj = null;
        var toggleButton = obj.GetComponent<ToggleButton>();
        // Tab 0 shows the designer form and hides the company form; any other tab does the
        // reverse, and SetGridHeight is told which form is shown.
        if (toggleButton.index == 0)
        {
            //designer
            gameObj = (view as AuthenticationView).designerContent.gameObject;
            if (!gameObj.activeSelf)
            {
                gameObj.gameObject.SetActive(true);
            }
            gameObj = (view as AuthenticationView).companyContent.gameObject;
            if (gameObj.activeSelf)
            {
                gameObj.gameObject.SetActive(false);
            }
            (view as AuthenticationView).SetGridHeight(true);
        }
        else
        {
            gameObj = (view as AuthenticationView).companyContent.gameObject;
            if (!gameObj.activeSelf)
            {
                gameObj.gameObject.SetActive(true);
            }
            gameObj = (view as AuthenticationView).designerContent.gameObject;
            if (gameObj.activeSelf)
            {
                gameObj.gameObject.SetActive(false);
            }
            (view as AuthenticationView).SetGridHeight(false);
        }
    }

    private void Back(GameObject go)
    {
        Singleton<UIManager>.Instance.BackUI();
    }


    //申请认证
    public void Apply()
    {
        var index = toggleGroup.GetIsOnIndex();
        string name = toggleGroup.childrens[index].text.text;
        // The role is found by matching its display name to the tab label, so when two roles share
        // a name the first one is used.
        Role role = ConfigHelper.WebConfig.Roles.Find(r => r.Name == name);

        // The label is compared with a hard-coded designer role name; every other role goes to the
        // company form.
        if (name == "设计师")
        {
            (view as AuthenticationView).designerContent.Apply(role.Id);
        }

        else
        {
            (view as AuthenticationView).companyContent.Apply(role.Id);
        }

    }
}
