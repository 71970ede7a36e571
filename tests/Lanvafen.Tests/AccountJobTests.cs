using System;
using System.IO;
using System.Net.Http;
using System.Text.Json.Nodes;
using Xunit;

namespace Lanvafen.Tests
{
    // The account jobs as a user does them: typed commands into the Player, against the server stand-in.
    public class AccountJobTests
    {
        const string Phone = "13800000001", Forward = "UIRoot/UIForward/", Login = Forward + "HomeLoginView(Clone)/";

        sealed class Session : IDisposable
        {
            public readonly Backend.Server Server = new Backend.Server();
            public readonly string Api, Data = Path.Combine(Path.GetTempPath(), "account-" + Guid.NewGuid().ToString("N"));
            readonly StringWriter output = new StringWriter();
            Player player;

            public Session()
            {
                Api = Server.Start();
            }

            // An account made through the API: its sign-in, which the caller may store as the app does.
            public JsonNode Account(string password = "secret1", double days = 0)
            {
                using (HttpClient http = new HttpClient())
                {
                    PlayerTests.Post(http, Api + "Api/ApplyAuthCode", "phone", Phone, "type", "1");
                    JsonNode auth = PlayerTests.Post(http, Api + "Api/Register", "name", "Ann", "phone", Phone, "password", password, "authcode", Server.AuthCode(Phone));
                    if (days > 0) Server.GrantValidPeriod(Phone, days);
                    return auth;
                }
            }

            public Session Start()
            {
                player = Player.Start(new[] { "--api", Api, "--data", Data }, output);
                return this;
            }

            // Runs the commands and gives what they printed.
            public string Do(params string[] commands)
            {
                output.GetStringBuilder().Clear();
                foreach (string command in commands)
                    player.Execute(command);
                return output.ToString();
            }

            public void Dispose()
            {
                if (player != null) player.Stop();
                Server.Stop();
                if (Directory.Exists(Data)) Directory.Delete(Data, true);
            }
        }

        [Fact]
        public void SignInWithPhoneAndPassword()
        {
            using (Session s = new Session())
            {
                s.Account(days: 1);
                s.Start();
                Assert.Contains("手机号或密码不能为空", s.Do("click " + Login + "Login", "show UIRoot/Tips"));
                string screen = s.Do("type " + Login + "AccountLoginGroup/Account " + Phone, "type " + Login + "AccountLoginGroup/Password secret1", "click " + Login + "Login", "wait 1", "show " + Forward);
                Assert.Contains("PurePersonalView(Clone)", screen);
                Assert.DoesNotContain("HomeLoginView", screen);
                Assert.Contains("Ann", screen);
            }
        }

        [Fact]
        public void SignInWithSmsCode()
        {
            using (Session s = new Session())
            {
                s.Account(days: 1);
                s.Start();
                string sent = s.Do("click " + Login + "CheckLogin", "wait 1", "type " + Login + "CheckLoginGroup/Phone " + Phone, "click " + Login + "CheckLoginGroup/SendCode", "wait 2", "show " + Login + "CheckLoginGroup");
                Assert.Matches("重新发送\\(5[78]\\)", sent);
                Assert.DoesNotContain("AccountLoginGroup", s.Do("show " + Login));
                string screen = s.Do("type " + Login + "CheckLoginGroup/Code " + s.Server.AuthCode(Phone), "click " + Login + "Login", "wait 1", "show " + Forward);
                Assert.Contains("PurePersonalView(Clone)", screen);
                Assert.DoesNotContain("HomeLoginView", screen);
            }
        }

        [Fact]
        public void ForgottenPasswordTurnsToCodeSignIn()
        {
            using (Session s = new Session())
            {
                s.Start();
                s.Do("type " + Login + "AccountLoginGroup/Account " + Phone, "click " + Login + "AccountLoginGroup/ForgetPassword", "wait 1");
                Assert.Contains("请使用验证码登录", s.Do("show UIRoot/Tips"));
                string screen = s.Do("show " + Login);
                Assert.DoesNotContain("AccountLoginGroup", screen);
                Assert.Contains("Phone [" + Phone + "]", screen);
            }
        }

        [Fact]
        public void RegisterWithTermsPage()
        {
            using (Session s = new Session())
            {
                s.Start();
                string reg = Forward + "HomeRegisterView(Clone)/";
                Assert.Contains("服务条款", s.Do("click " + Login + "Register", "wait 1", "click " + reg + "ServiceContract", "wait 1", "show " + Forward + "ServerContentView(Clone)"));
                s.Do("click " + Forward + "ServerContentView(Clone)/Back", "wait 1", "type " + reg + "Phone " + Phone, "click " + reg + "SendCode");
                string screen = s.Do("type " + reg + "Code " + s.Server.AuthCode(Phone), "type " + reg + "Password secret1", "click " + reg + "Register", "wait 1", "show " + Forward);
                Assert.Contains("PurePersonalView(Clone)", screen);
                Assert.DoesNotContain("RegisterView", screen);
                Assert.Contains(Phone, File.ReadAllText(Path.Combine(s.Data, "persistent", "user.json")));
            }
        }

        [Fact]
        public void StoredSignInWithNoTimeLeftEndsTheTrial()
        {
            using (Session s = new Session())
            {
                Directory.CreateDirectory(Path.Combine(s.Data, "persistent"));
                File.WriteAllText(Path.Combine(s.Data, "persistent", "auth.json"), s.Account().ToJsonString());
                s.Start();
                string box = s.Do("show UIRoot/MessageBox");
                Assert.Contains("体验时间结束", box);
                Assert.Contains("PurePersonalView(Clone)", s.Do("show " + Forward));
                // Buying signs out: the sign-in screen again, the stored sign-in gone.
                string screen = s.Do("click UIRoot/MessageBox/Action/True/Button", "wait 1", "show " + Forward);
                Assert.Contains("HomeLoginView(Clone)", screen);
                Assert.DoesNotContain("PurePersonalView", screen);
                Assert.False(File.Exists(Path.Combine(s.Data, "persistent", "auth.json")));
            }
        }
    }
}
