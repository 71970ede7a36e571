using UnityEngine.UI;

/// <summary>
/// The personal-centre side bar. Its entries are children named after the keys of
/// PersonalModel.ActionDic ("Avatar", "Home", "Design" …); "Avatar" shows the user's picture and name.
/// </summary>
public class PurePersonalView : ViewPresenter
{
    public RawImage avatar;
    public TextView userName;
}
