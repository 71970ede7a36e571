/*
 * View for the personal-info page: it collects the settings rows, maps certification status to
 * display text, and shows the grid's last entry only for a Designer-level user whose CertStatus is
 * 4.
 */
using UnityEngine;
using UnityEngine.UI;

public class MyInfoView : PersonalNextView
{
    public ButtonView[] setter;
    public ButtonView loginOut;
    public Transform grid;
    /// <summary>
    /// Indexed by CertStatus minus one, floored at 0, so status 4 maps to the last entry.
    /// </summary>
    public string[] content = new string[] { "未认证", "认证审核中", "认证失败", "已认证" };
    protected override void WhenAwake()
    {
        setter = m_transform.transform.Find("Content").GetComponentsInChildren<ButtonView>();
        base.WhenAwake();
    }

    public void OnEnable()
    {
        if (UserHelper.User.CertStatus == 4 && UserHelper.AuthLevel == AccessLevel.Designer)
        {
            grid.GetChild(grid.childCount - 1).gameObject.SetActive(true);
        }
        else
        {
            grid.GetChild(grid.childCount - 1).gameObject.SetActive(false);
        }
    }
}
