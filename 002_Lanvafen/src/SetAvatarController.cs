/*
 * Drives the avatar panel. It wires the three buttons, and when the GetLocalPic picker delivers a
 * texture it uploads the texture as JPEG. A successful upload closes the panel and refreshes
 * MyInfoView. DestroyView removes the same listeners and destroys the picker before the base
 * teardown.
 */
using UnityEngine;
using UnityEngine.Events;
using Lanvafen.MelvoVio.Models;
using Lanvafen.MelvoVio;
using Lanvafen.Http;
using System;
using Lanvafen;

public class SetAvatarController : UIController
{
    GetLocalPic getPic;

    public SetAvatarController()
        : base(UIType.SetAvatarView, UILayer.Forward, UIDepth.LastDepth)
    {

    }

    protected override void SetView()
    {
        if (view != null)
        {
            (view as SetAvatarView).takePhoto.button.onClick.AddListener(TakePhoto);
            (view as SetAvatarView).selectPhoto.button.onClick.AddListener(SelectPhoto);
            (view as SetAvatarView).cancel.button.onClick.AddListener(Cancle);

            CropToolView cropToolView = Singleton<UIManager>.Instance.GetUI(UIType.CropToolView) as CropToolView;
            getPic = new GetLocalPic();
            // The picker reports the chosen image through this callback. DoWaiting runs before the
            // upload starts, and the panel is torn down only when the server returns OK.
            getPic.callback = delegate (Texture2D texture)
            {
                APIHelper.DoWaiting();

                APIHelper.ModifyAvatar(texture.EncodeToJPG(), delegate (Empty e, HTTPStatus s)
                {
                    if (s == HTTPStatus.OK)
                    {
                        DestroyView();
                        Singleton<UIManager>.Instance.Refresh(UIType.MyInfoView);
                    }
                });
            };
        }
    }

    public override void DestroyView(Action callback = null)
    {
        if (view != null)
        {
            (view as SetAvatarView).takePhoto.button.onClick.RemoveListener(TakePhoto);
            (view as SetAvatarView).selectPhoto.button.onClick.RemoveListener(SelectPhoto);
            (view as SetAvatarView).cancel.button.onClick.RemoveListener(Cancle);

            // getPic is created in SetView only when a view exists, and this block also runs only
            // while a view exists.
            getPic.Destroy();
            base.DestroyView(callback);
        }
    }

    void TakePhoto()
    {
        Debug.Log("拍照");
    }

    void SelectPhoto()
    {
        // SetView creates the picker only when it has a view, so getPic is null until then.
        if (getPic != null)
            getPic.SelectFile();
    }

    void Cancle()
    {
        DestroyView();
    }
}
