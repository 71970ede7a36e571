/*
 * Two static fields that any code can assign or read to share one callback and one input-click
 * handler.
 */
using UnityEngine;

class CallBackEvent
{
    public static OneCallBack callback;
    public static InputClickEvent InputClickEvent;
}
