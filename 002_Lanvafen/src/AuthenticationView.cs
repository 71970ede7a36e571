/*
 * Finds the tab template, the tab container and the lock mask under the view at wake-up. When the
 * view is shown for a user whose certificate status is 2 or 4, it disables interaction and shows
 * the mask, and SetMaskBolck applies the same lock on demand.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 认证中心View
/// </summary>
public class AuthenticationView : PersonalNextView
{
    public DesignerContent designerContent;//设计师内容
    public CompanyContent companyContent;//商户内容
    public ButtonView applyAuthentic;//申请认证按钮

    // 选择认证类型toggle栏
    public RectTransform grid;//认证类型栏
    /// <summary>
    /// Inactive template that the controller clones for each role tab.
    /// </summary>
    public Transform item;//认证类型toggle栏单个(写死)
    public Transform hGrid;//认证类型toggle实际栏
    //遮罩
    public Transform mask;

    protected override void WhenAwake()
    {
        // The child lookups by path run before base.WhenAwake, and renaming the hierarchy leaves
        // these fields null.
        grid = m_transform.Find("Content/Grid") as RectTransform;
        item = grid.Find("Taps/Item");
        hGrid = grid.Find("Taps/HGrid");
        mask = m_transform.Find("Content/Mask");
        mask.gameObject.SetActive(false);
        base.WhenAwake();
    }

    public override void Show(System.Action callback = null)
    {
        // The lock check is appended to the callback handed to base.Show rather than run
        // immediately.
        UIUtility.CombineAction(ref callback, () => {
            if (UserHelper.User.CertStatus == 2 || UserHelper.User.CertStatus == 4)
            {
                // 待审核或已通过
                ViewGroup.interactable = false;
                mask.gameObject.SetActive(true);
            }
        });
        base.Show(callback);
    }

    public void SetGridHeight(bool designer)
    {

    }

    public void SetMaskBolck()
    {
        ViewGroup.interactable = false;
        mask.gameObject.SetActive(true);
    }
}
