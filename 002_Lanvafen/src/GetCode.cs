/*
 * Requests a verification code for phoneNum. On an OK reply it disables the button and shows a
 * countdown in the child label that drops by one each second. At zero it restores the label and
 * re-enables the button. The countdown runs on the shared MiniMonoBehaviour singleton, not on this
 * component, so OnDestroy has to stop it there.
 */
using System.Collections;
using Lanvafen;
using Lanvafen.MelvoVio;
using Lanvafen.Http;
using UnityEngine;
using UnityEngine.UI;

public class GetCode : MonoBehaviour
{
    public string phoneNum;

    private Button button;
    private Text text;

    /// <summary>
    /// Seconds left in the countdown. Only the end of a finished countdown resets it to 60, so a
    /// countdown that is stopped early leaves the value where it stopped.
    /// </summary>
    float time = 60;
    private IEnumerator routine;

    void Awake()
    {
        button = GetComponent<Button>();
        text = GetComponentInChildren<Text>();
        // An enumerator is created here so that OnDestroy always has a routine to stop, even if no
        // code was ever requested.
        routine = TimeCount();
    }

    public void Execute()
    {
        if (string.IsNullOrEmpty(phoneNum))
        {
            return;
        }
        APIHelper.ApplyAuthCode(phoneNum, 0, delegate(Lanvafen.MelvoVio.Models.Empty empty, HTTPStatus status)
        {
            if (status == HTTPStatus.OK)
            {
                text.text = "重新发送(" + time + ")";
                text.color = new Color32(150, 150, 150, 255);
                text.fontSize = 28;
                button.interactable = false;
                // Each request needs a fresh enumerator, because a finished C# iterator cannot be
                // restarted.
                routine = TimeCount();
                MJSingleton<MiniMonoBehaviour>.Instance.StartCoroutine(routine);
            }
        });
    }

    void OnDestroy()
    {
        MJSingleton<MiniMonoBehaviour>.Instance.StopCoroutine(routine);
    }

    IEnumerator TimeCount()
    {
        while (time > 0)
        {
            yield return new WaitForSeconds(1);
            // Starting from 60, the label shows 59 after one second, and the loop ends after sixty
            // one-second waits.
            time--;
            text.text = "重新发送(" + time + ")";
        }

        if (time <= 0)
        {
            text.text = "发送验证码";
            text.color = new Color32(150, 150, 150, 255);
            text.fontSize = 30;
            button.interactable = true;
            time = 60;
        }
    }
}
