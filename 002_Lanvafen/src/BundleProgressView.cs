/*
 * Shows a floating download progress indicator for one asset bundle over a world position. Show
 * returns early when Progress for the url is 1 or 3. Otherwise it instantiates the prefab under
 * uiBack and hands over the position and url. The Start coroutine raises the static count and
 * wires Close to AssetBundleManager.Destroy. It waits while Progress reports 2 (shown as queued),
 * then polls every frame, updating fill and percent text until the value reaches 1. After that it
 * destroys itself and lowers the count. Update re-projects the target each frame so the indicator
 * follows it on screen.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
/// <summary>
/// 下载资源进度视图
/// </summary>
public class BundleProgressView : MonoBehaviour, IGUIControl
{
    private Vector3 targetPosition;
    private string url;
    private RectTransform rect;
    //计数器
    private static int count;
    public static int Count {
        get {
            return count;
        }
    }

    /// <summary>
    /// 创建视图
    /// </summary>
    public static void Show(params object[] args)
    {
        float progress = AssetBundleManager.Progress((string)args[1]);
        //下载完，或者不存在下载对象
        if (progress == 1f || progress == 3f)
        {
            return;
        }
        GameObject resource = Resources.Load<GameObject>("UI/Prefabs/Control/BundleProgressView");
        GameObject obj = Instantiate(resource);
        obj.name = resource.name;
        // UI层
        obj.transform.SetParent(Singleton<UIManager>.Instance.uiBack, false);
        obj.transform.SetAsFirstSibling();
        // Runs synchronously right after Instantiate, before Start's first frame, so url and
        // targetPosition are set when the coroutine reads them.
        obj.GetComponent<IGUIControl>().PassValue(args);
    }

    public void PassValue(params object[] args)
    {
        targetPosition = (Vector3)args[0];
        url = (string)args[1];
    }

    private IEnumerator Start()
    {
        count++;
        rect = transform as RectTransform;

        transform.Find("Close").GetComponent<Button>().onClick.AddListener(() =>
        {           
            AssetBundleManager.Destroy(url);
        });

        Image progressImg = transform.Find("Progress").GetComponent<Image>();
        Text value = transform.Find("Progress/Value").GetComponent<Text>();
        float progress = AssetBundleManager.Progress(url);
        if (progress == 2f)
        {
            value.text = "队列中";
            yield return new WaitUntil(() => {
                progress = AssetBundleManager.Progress(url);
                return progress != 2f;
            });
        }
        while (progress < 1f)
        {
            yield return null;
            progress = AssetBundleManager.Progress(url);
            progressImg.fillAmount = progress;
            // p0 formats the fraction as a whole percentage, so 0.456 displays as about 46%.
            value.text = progress.ToString("p0");
        }
        // Destroy takes effect at the end of the frame, so the decrement below still runs.
        Destroy(gameObject);
        count--;
    }

    private void Update()
    {
        Vector2 pos = Camera.main.WorldToScreenPoint(targetPosition);
        // Maps screen pixels into a 2048×1536 space centred on the origin; on a 1920×1080 screen,
        // the centre (960,540) gives (0,0) and the right edge gives x = 1024.
        rect.anchoredPosition = new Vector2(pos.x / Screen.width * 2048 - 1024, pos.y / Screen.height * 1536 - 768);
    }
}
