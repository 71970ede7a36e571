/*
 * Phone-change panel controller. The code button sends whatever is currently typed in the phone
 * input to the GetCode component on that button. Submit sends the phone number and code as they
 * are, with no local checks, and on OK goes back and refreshes MyInfoView.
 */
using Lanvafen;
using Lanvafen.MelvoVio;
using Lanvafen.MelvoVio.Models;
using Lanvafen.Http;
using UnityEngine;

public class SetPhoneController : UIController
{
    public SetPhoneController() : base(UIType.SetPhoneView, UILayer.Forward, UIDepth.LastDepth)
    {

    }

    protected override void SetView()
    {
        if (view != null)
        {
            (view as SetPhoneView).back.AddClickListener(Back);
            (view as SetPhoneView).close.AddClickListener(Driver.globalFunc.UIPageCloseClick);
            // The handler is set through UIClickListener, which passes the clicked object.
            // PhoneGetCode uses that object to find the GetCode component.
            UIClickListener.Get((view as SetPhoneView).newGetCode.gameObject).ClickHandler = PhoneGetCode;
            (view as SetPhoneView).submitBtn.button.onClick.AddListener(Submit);
            base.SetView();
        }
    }

    private void Submit()
    {
        APIHelper.DoWaiting();
        APIHelper.ModifyPhone((view as SetPhoneView).phoneInput.TextContent, (view as SetPhoneView).codeInput.TextContent, delegate (Empty e, HTTPStatus s)
        {
            if (s == HTTPStatus.OK)
            {
                Singleton<UIManager>.Instance.BackUI();
                Singleton<UIManager>.Instance.Refresh(UIType.MyInfoView);
            }
        });
    }

    public void PhoneGetCode(GameObject go)
    {
        GetCode getcode = go.GetComponent<GetCode>();
        getcode.phoneNum = (view as SetPhoneView).phoneInput.TextContent;
        getcode.Execute();
    }

    private void Back(GameObject go)
    {
        Singleton<UIManager>.Instance.BackUI();
    }
}
