using System;
using System.Globalization;
using Lanvafen.Http;
using Lanvafen.MelvoVio;
using Lanvafen.MelvoVio.Models;

/// <summary>
/// Edits a plan's name and description. Saving sends the plan's other info as it is and goes back
/// to the design list, which is redrawn with the new texts.
/// </summary>
public class EditPlanView : PersonalNextView
{
    public HousePlanInfo housePlanInfo;
    public InputFieldView planName;
    public InputFieldView descript;
    public ButtonView save;

    protected override void WhenAwake()
    {
        base.WhenAwake();
        save.button.onClick.AddListener(Save);
    }

    public override void Show(Action callback = null)
    {
        planName.TextContent = housePlanInfo.Name;
        descript.TextContent = housePlanInfo.Description;
        base.Show(callback);
    }

    private void Save()
    {
        HousePlanInfo info = housePlanInfo;
        string name = planName.TextContent;
        string description = descript.TextContent;
        if (string.IsNullOrEmpty(name))
        {
            HTTPEvents.ErrorHandle(-1, InfoStr.Empty_PlanName);
            return;
        }
        string layout = info.HouseLayout ?? string.Empty;
        APIHelper.DoWaiting();
        APIHelper.ModifyHousePlan(info.Id, info.CityId, name, info.EstateId, info.EstateName, info.HouseLayoutId, info.HouseLayoutName,
            info.InnerArea.ToString(CultureInfo.InvariantCulture), info.StyleId, info.Picture, info.Scale.ToString(CultureInfo.InvariantCulture),
            description, Count(layout, '室'), Count(layout, '厅'), Count(layout, '卫'), Count(layout, '厨'), info.AccessLevel, info.Cost, null, info.Tag, (e, status) =>
            {
                if (status == HTTPStatus.OK)
                {
                    info.Name = name;
                    info.Description = description;
                    UIType list = Singleton<UIManager>.Instance.GetController(UIType.EditPlanView).preUI;
                    Singleton<UIManager>.Instance.BackUI();
                    Singleton<UIManager>.Instance.Refresh(list);
                }
            });
    }

    /// <summary>
    /// The number before unit in a layout such as "3室2厅1卫1厨"; 0 when the unit is missing.
    /// </summary>
    private static int Count(string layout, char unit)
    {
        int count = 0;
        int scale = 1;
        for (int i = layout.IndexOf(unit) - 1; i >= 0 && char.IsDigit(layout[i]); i--, scale *= 10)
        {
            count += (layout[i] - '0') * scale;
        }
        return count;
    }
}
