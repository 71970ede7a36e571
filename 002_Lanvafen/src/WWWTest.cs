/*
 * Builds three request addresses but fetches only the third. The coroutine waits on the WWW until
 * the download ends, then logs the text.
 */
using UnityEngine;
using System.Collections;

class WWWTest:ITest
{
    public WWWTest()
    {
        string url1 = "http://www.weather.com.cn/data/sk/101190101.html";
        string url2 = "http://www.weather.com.cn/data/cityinfo/101190101.html";
        string url3 = "http://m.weather.com.cn/data/101190101.html";
        www = new WWW(url3);
        Common.Coroutine(LoadText());
    }

    WWW www;

    private IEnumerator LoadText()
    {
        yield return www;
        Debug.Log(www.text);
    }

    public void Execute()
    {
    }

    public void OnGUI()
    {
    }

    public void Update()
    {
    }
}
