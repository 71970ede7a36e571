/*
 * Holds the signed-in user's auth state and profile in static fields, loaded from StorageHelper on
 * first use. Login and Register save a returned AuthInfo and pass it to UpdateAuth. UpdateAuth
 * sets APIHelper.AccessToken, openId and the access level, or clears them through CancelAuth when
 * there is no info or its token is empty. GetUserInfo refreshes the stored profile from the server
 * and warns about the remaining trial time.
 */
using UnityEngine;
using System;
using Lanvafen.Http;
using Lanvafen.MelvoVio.Models;
using Lanvafen.MelvoVio;

public class UserHelper
{
    private static User user;
    static string openId;
    static AccessLevel level;

    static UserHelper()
    {
        var info = StorageHelper.Read<AuthInfo>("auth");
        user = StorageHelper.Read<User>("user");
        UpdateAuth(info);
    }

    public static User User
    {
        get { return user; }
    }

    public static string OpenId
    {
        get { return openId; }
    }

    public static AccessLevel AuthLevel
    {
        get { return level; }
    }

    static void UpdateAuth(AuthInfo auth)
    {
        if (auth == null)
        {
            CancelAuth();         
            return;
        }
        // The token is assigned before the empty check, and CancelAuth then resets an empty token
        // to null.
        APIHelper.AccessToken = auth.Token;
        if (!string.IsNullOrEmpty(auth.Token))
        {
            openId = auth.OpenId;
            // Levels 1, 2 and 3 map to General, Designer and Enterprise; any other value maps to
            // None.
            if(auth.Level == 1)
            {
                level = AccessLevel.General;
            }
            else if (auth.Level == 2)
            {
                level = AccessLevel.Designer;
            }
            else if (auth.Level == 3)
            {
                level = AccessLevel.Enterprise;
            }
            else
            {
                level = AccessLevel.None;
            }
        }
        else
        {
            CancelAuth();
        }
    }

    static void CancelAuth()
    {
        APIHelper.AccessToken = null;
        openId = string.Empty;
        level = AccessLevel.None;
    }

    public static void Login(string phone, string password, string authcode, Action<HTTPStatus> success)
    {
        APIHelper.DoWaiting();
        APIHelper.Login(phone, password, authcode, (AuthInfo result, HTTPStatus status) =>
        {
            if (result != null)
            {
                // A failed login leaves the previously stored auth on disk, while UpdateAuth(null)
                // still clears the in-memory auth.
                StorageHelper.Save(result, "auth");
            }
            UpdateAuth(result);
            success(status);

        });
    }

    public static void Register(string realname, string phone, string password, string authcode, Action<HTTPStatus> success)
    {
        APIHelper.DoWaiting();
        APIHelper.Register(realname, phone, password, authcode, (AuthInfo result, HTTPStatus status) =>
        {
            if (result != null)
            {
                StorageHelper.Save(result, "auth");
            }
            UpdateAuth(result);
            success(status);
        });
    }

    public static void Logout()
    {
        UpdateAuth(null);
        StorageHelper.Delete("auth");
        StorageHelper.Delete("user");
    }

    public static void GetUserInfo(Action<HTTPStatus> success)
    {
        user = StorageHelper.Read<User>("user");
        // A stored profile without a phone is replaced by a blank one with AccountType -1 and
        // ValidPeriod 0 until the server answers.
        if(string.IsNullOrEmpty(user.Phone))
        {
            user = new User()
            {
                Name = string.Empty,
                Phone = string.Empty,
                Avatar = string.Empty,
                RoleName = string.Empty,
                AccountType = -1,
                ValidPeriod = 0
            };
        }
        APIHelper.GetUserInfo((User result, HTTPStatus status) =>
        {
            if (result != null)
            {
                user = result;
                StorageHelper.Save(user, "user");
                
            }

            // success runs before the trial check, and it also runs when the request returned no
            // user.
            success(status);

            // ValidPeriod counts seconds: 1800 gives 30 minutes and a warning naming 30. A value
            // of 0 or less shows a dialog whose first button opens the purchase link and logs out,
            // and whose second button quits.
            TimeSpan ts = new TimeSpan(0, 0, User.ValidPeriod);

            if(User.ValidPeriod <= 0)
            {
                MessageBoxView.DisplayWithContent("体验时间结束", "当前账号的体验时间已结束，如需继续使用请购买套餐！", "购买套餐", "退出", string.Empty, () =>
                {
                    Application.OpenURL(ConfigHelper.WebConfig.PurchaseLink);
                    Logout();
                    GlobalFunc.LoginOutCallback();
                }, () =>
                {
                    GlobalFunc.QuitApplication(true);
                }, null);
            }
            else if(ts.TotalMinutes < 60)
            {
                HTTPEvents.ErrorHandle(-1, string.Format("当前账号的体验时间仅剩{0}分钟，如需继续使用请购买套餐！", (int)ts.TotalMinutes));
            }
        });
    }

    public static void SaveUserInfo()
    {
        StorageHelper.Save(user, "user");
    }

}
