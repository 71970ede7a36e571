using Lanvafen.Http;
using Lanvafen.MelvoVio;

/// <summary>
/// Creates a brand from its name and goes back once the server has it.
/// </summary>
public class CreateBrandView : PersonalNextView
{
    public InputFieldView brandName;
    public ButtonView submit;

    protected override void WhenAwake()
    {
        base.WhenAwake();
        submit.button.onClick.AddListener(Submit);
    }

    private void Submit()
    {
        if (string.IsNullOrEmpty(brandName.TextContent))
        {
            HTTPEvents.ErrorHandle(-1, "品牌名称不能为空");
            return;
        }
        APIHelper.DoWaiting();
        APIHelper.CreateBrand(brandName.TextContent, null, string.Empty, string.Empty, (r, status) =>
        {
            if (status == HTTPStatus.OK)
            {
                Singleton<UIManager>.Instance.BackUI();
            }
        });
    }
}
