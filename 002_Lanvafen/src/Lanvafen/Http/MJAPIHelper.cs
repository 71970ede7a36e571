using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace Lanvafen.Http
{
    /// <summary>
    /// Posts the fields as a form and hands the "data" of the answer {"code","message","data"},
    /// parsed into T, to the callback. Code 0 is success; any other code is an error.
    /// </summary>
    public class MJAPIHelper
    {
        protected string projectname;
        protected bool doWaiting;
        protected Action<float, float> onProgress;
        protected string accessToken;

        string address;

        public void Bind(string url, string key, string deviceId)
        {
            address = url;
        }

        public string GetUrl(string path)
        {
            return GetUrl(address, path);
        }

        public string GetUrl(string url, string path)
        {
            return url.TrimEnd('/') + "/" + path.TrimStart('/');
        }

        /// <summary>
        /// Pairs the comma separated names with the values in order.
        /// </summary>
        public Dictionary<string, object> ConvertToDic(string keys, params object[] values)
        {
            Dictionary<string, object> dic = new Dictionary<string, object>();
            if (string.IsNullOrEmpty(keys))
                return dic;

            string[] names = keys.Split(',');
            for (int i = 0; i < names.Length; i++)
                dic[names[i]] = values[i];
            return dic;
        }

        /// <summary>
        /// The waiting flag is used up by this request. With needAuth the access token goes in the
        /// "token" header.
        /// </summary>
        public void Post<T>(string url, Action<T, HTTPStatus> callback, bool needAuth, Dictionary<string, object> form)
        {
            bool waiting = doWaiting;
            doWaiting = false;
            if (waiting)
                HTTPEvents.StartWaitingHandle();

            MJSingleton<MiniMonoBehaviour>.Instance.StartCoroutine(PostRoutine(url, callback, needAuth, form, waiting));
        }

        IEnumerator PostRoutine<T>(string url, Action<T, HTTPStatus> callback, bool needAuth, Dictionary<string, object> fields, bool waiting)
        {
            WWWForm form = new WWWForm();
            foreach (KeyValuePair<string, object> field in fields)
            {
                // A null value is left out of the form.
                if (field.Value == null)
                    continue;

                byte[] bytes = field.Value as byte[];
                if (bytes != null)
                    form.AddBinaryData(field.Key, bytes, field.Key);
                else if (field.Value is string || field.Value.GetType().IsPrimitive)
                    form.AddField(field.Key, Convert.ToString(field.Value, CultureInfo.InvariantCulture));
                else
                    form.AddField(field.Key, LitJson.JsonMapper.ToJson(field.Value));
            }

            Dictionary<string, string> headers = form.headers;
            if (needAuth && !string.IsNullOrEmpty(accessToken))
                headers["token"] = accessToken;

            WWW www = new WWW(url, form.data, headers);
            while (!www.isDone)
            {
                if (onProgress != null)
                    onProgress(www.uploadProgress, www.progress);
                yield return null;
            }

            int code;
            string message;
            T data = default(T);
            try
            {
                LitJson.JsonData json = LitJson.JsonMapper.ToObject(www.text);
                code = (int)json["code"];
                message = json["message"] == null ? null : json["message"].ToString();
                if (code == 0 && json.ContainsKey("data") && json["data"] != null)
                    data = LitJson.JsonMapper.ToObject<T>(json["data"].ToJson());
            }
            catch (Exception e)
            {
                // No answer, or one that is not the expected JSON.
                code = -1;
                message = www.error ?? e.Message;
            }
            www.Dispose();

            if (waiting)
                HTTPEvents.EndWaitingHandle(code != 0, string.Empty);

            if (code != 0)
            {
                HTTPEvents.ErrorHandle(code, message);
                if (code == 401)
                    HTTPEvents.UnAuthHandle(code, message);
            }

            if (callback != null)
                callback(data, code == 0 ? HTTPStatus.OK : HTTPStatus.Error);
        }
    }
}
