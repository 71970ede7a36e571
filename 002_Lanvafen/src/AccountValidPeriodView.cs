/*
 * Counts down the account's trial time once a second, measured from when this view starts. Under
 * an hour left, it writes the remaining minutes into the tips text. At zero or below, it stops the
 * timer and shows a dialog that offers purchase or quit.
 */
using UnityEngine;
using System;
using Lanvafen.MelvoVio;
using UnityEngine.UI;

public class AccountValidPeriodView : ViewPresenter
{
    public Button purchase;
    public Text tips;

    float startCheckTime;
    void Start()
    {
        this.startCheckTime = Time.realtimeSinceStartup;
        this.InvokeRepeating("Check", 0.0f, 1.0f);
    }

    void Check()
    {
        // Remaining seconds are ValidPeriod minus the whole seconds elapsed. For example, 3700
        // after 101 s gives 3599 s, which is under 60 minutes and shows 59.
        TimeSpan timeSpan = new TimeSpan(0, 0, UserHelper.User.ValidPeriod - (int)(Time.realtimeSinceStartup - this.startCheckTime));
        if (timeSpan.TotalSeconds <= 0)
        {
            this.CancelInvoke("Check");
            MessageBoxView.DisplayWithContent("体验时间结束", "当前账号的体验时间已结束，如需继续使用请购买套餐！", "购买套餐", "退出", string.Empty, 
                () => {
                    Application.OpenURL("http://purchase.example/");
                }, () =>
                {
                    GlobalFunc.QuitApplication(true);
                }, 
            null
            );
        }
        else if (timeSpan.TotalMinutes < 60)
        {
            this.tips.text = string.Format("当前账号的体验时间仅剩{0}分钟，如需继续使用请购买套餐！", (int)timeSpan.TotalMinutes);
        }
    }
}
