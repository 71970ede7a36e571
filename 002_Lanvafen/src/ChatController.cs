/*
 * Hooks the chat view's close control to the shared page-close handler when the view is set, and
 * unhooks it before the base teardown when the view is destroyed.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class ChatController : UIController
{
    public ChatController()
        :
            base(UIType.ChatView, UILayer.Forward, UIDepth.LastDepth)
    {

    }

    protected override void SetView()
    {
        if (view != null)
        {
            (view as ChatView).close.AddClickListener(Driver.globalFunc.UIPageCloseClick);
        }
    }

    public override void DestroyView(Action callback = null)
    {
        if (view != null)
        {
            (view as ChatView).close.RemoveClickListener(Driver.globalFunc.UIPageCloseClick);
            // Base teardown sits inside the null check, so when there is no view the callback is
            // not passed on.
            base.DestroyView(callback);
        }
    }
}
