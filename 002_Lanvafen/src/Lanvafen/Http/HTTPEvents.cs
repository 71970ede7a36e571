/*
 * Static events that carry a request's progress from MJAPIHelper to whatever views subscribe. For
 * a waited post, StartWaiting fires before the request runs. After the answer, EndWaiting fires
 * with error true on a nonzero code, then Error, and then UnAuth only when the code is 401. Each
 * handler raises its event only if it has subscribers, so with none attached the call does
 * nothing.
 */
using System;

namespace Lanvafen.Http
{
    /// <summary>
    /// Static events through which requests report waiting, tips and errors to the views.
    /// </summary>
    public static class HTTPEvents
    {
        public static event Action OnStartWaitingEvent;
        public static event Action<bool, string> OnEndWaitingEvent;
        public static event Action<string> OnInfoTipsEvent;
        public static event Action<int, string> OnErrorEvent;
        public static event Action<int, string> OnUnAuthEvent;

        /// <summary>
        /// Code -1 marks a message raised by the client itself.
        /// </summary>
        public static void ErrorHandle(int code, string message)
        {
            if (OnErrorEvent != null)
                OnErrorEvent(code, message);
        }

        public static void InfoTipsHandle(string tips)
        {
            if (OnInfoTipsEvent != null)
                OnInfoTipsEvent(tips);
        }

        internal static void StartWaitingHandle()
        {
            if (OnStartWaitingEvent != null)
                OnStartWaitingEvent();
        }

        /// <summary>
        /// MJAPIHelper always passes an empty string as tips.
        /// </summary>
        internal static void EndWaitingHandle(bool error, string tips)
        {
            if (OnEndWaitingEvent != null)
                OnEndWaitingEvent(error, tips);
        }

        internal static void UnAuthHandle(int code, string message)
        {
            if (OnUnAuthEvent != null)
                OnUnAuthEvent(code, message);
        }
    }
}
