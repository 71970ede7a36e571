/*
 * Drives the account screens the way a user does, sending text commands (type, click, wait, show)
 * to the Player through a JobSession and reading back the printed UI tree, the tip and message box
 * text, and the files under the session's data folder. Each test makes its own session in a using
 * block, optionally prepares server or stored state, calls Start, then follows one job: signing in
 * by password or SMS code, registering, signing out, stale tokens, editing the profile,
 * certification, and the settings page. SignedOut is the shared check that a job has ended on the
 * sign-in screen with auth.json deleted.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Text.Json.Nodes;
using Xunit;
using Session = Lanvafen.Tests.JobSession;

namespace Lanvafen.Tests
{
    // The account jobs as a user does them: typed commands into the Player, against the server stand-in.
    public class AccountJobTests
    {
        /// <summary>
        /// Every path is a slash-separated chain of UI object names under UIRoot; Login is the
        /// prefix for every control on the sign-in screen.
        /// </summary>
        const string Phone = JobSession.Phone, Forward = "UIRoot/UIForward/", Login = Forward + "HomeLoginView(Clone)/";

        /// <summary>
        /// Picture bytes that Pick hands over as face.png wherever a test chooses a local picture
        /// (avatar, ID cards, licence).
        /// </summary>
        static readonly byte[] Face = Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAQAAAAECAIAAAAmkwkpAAAAEElEQVR4nGM4YWQERwzEcQDxIxLBm7UkwAAAAABJRU5ErkJggg==");

        // The sign-in screen again, the stored sign-in gone.
        static void SignedOut(Session s, string screen)
        {
            // The screen argument is the output of a "show" of the UIForward layer, so both the
            // sign-in view and the personal view are looked for in the same text.
            Assert.Contains("HomeLoginView(Clone)", screen);
            Assert.DoesNotContain("PurePersonalView", screen);
            // auth.json under Data/persistent holds the stored sign-in; a real sign-out must
            // delete it, not just change the screen.
            Assert.False(File.Exists(Path.Combine(s.Data, "persistent", "auth.json")));
        }

        [Fact]
        public void SignInWithPhoneAndPassword()
        {
            using (Session s = new Session())
            {
                s.Account(days: 1);
                s.Start();
                // Pressing Login with both fields empty must stop at the empty-phone-or-password
                // tip and send nothing.
                Assert.Contains("手机号或密码不能为空", s.Do("click " + Login + "Login", "show UIRoot/Tips"));
                // The wait after Login gives the sign-in reply and the screen change time to
                // finish before the screen is shown.
                string screen = s.Do("type " + Login + "AccountLoginGroup/Account " + Phone, "type " + Login + "AccountLoginGroup/Password secret1", "click " + Login + "Login", "wait 1", "show " + Forward);
                Assert.Contains("PurePersonalView(Clone)", screen);
                Assert.DoesNotContain("HomeLoginView", screen);
                // The nickname shown on the personal view proves the account data was loaded, not
                // just that the view opened.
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
                // Switching to code sign-in needs its own wait before the phone is typed; the 2 s
                // wait after SendCode lets the resend countdown run.
                string sent = s.Do("click " + Login + "CheckLogin", "wait 1", "type " + Login + "CheckLoginGroup/Phone " + Phone, "click " + Login + "CheckLoginGroup/SendCode", "wait 2", "show " + Login + "CheckLoginGroup");
                // Either of two countdown values is accepted, so the test does not depend on
                // exactly which frame the two-second wait ends on.
                Assert.Matches("重新发送\\(5[78]\\)", sent);
                // The password group is removed from the screen once code sign-in is chosen.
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
                // Nothing is set up on the server: the forgotten-password path is checked only as
                // far as the screen switching.
                s.Start();
                s.Do("type " + Login + "AccountLoginGroup/Account " + Phone, "click " + Login + "AccountLoginGroup/ForgetPassword", "wait 1");
                // The tip tells the user to sign in with a code instead.
                Assert.Contains("请使用验证码登录", s.Do("show UIRoot/Tips"));
                string screen = s.Do("show " + Login);
                Assert.DoesNotContain("AccountLoginGroup", screen);
                // The phone typed in the password group is carried into the code group's Phone
                // field.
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
                // The terms link on the register view opens ServerContentView, which must contain
                // the terms-of-service title.
                Assert.Contains("服务条款", s.Do("click " + Login + "Register", "wait 1", "click " + reg + "ServiceContract", "wait 1", "show " + Forward + "ServerContentView(Clone)"));
                // Back from the terms page returns to the register view, so the register paths
                // stay valid for the rest of the test.
                s.Do("click " + Forward + "ServerContentView(Clone)/Back", "wait 1", "type " + reg + "Phone " + Phone, "click " + reg + "SendCode");
                string screen = s.Do("type " + reg + "Code " + s.Server.AuthCode(Phone), "type " + reg + "Password secret1", "click " + reg + "Register", "wait 1", "show " + Forward);
                Assert.Contains("PurePersonalView(Clone)", screen);
                Assert.DoesNotContain("RegisterView", screen);
                // A successful registration leaves the new phone in the persisted user.json.
                Assert.Contains(Phone, File.ReadAllText(Path.Combine(s.Data, "persistent", "user.json")));
            }
        }

        [Fact]
        public void StoredSignInWithNoTimeLeftEndsTheTrial()
        {
            using (Session s = new Session())
            {
                // SignIn(0) stores a sign-in before Start, so the Player comes up already signed
                // in with no time left.
                s.SignIn(0).Start();
                string box = s.Do("show UIRoot/MessageBox");
                Assert.Contains("体验时间结束", box);
                // The trial-ended box opens over the personal view, which is still there behind
                // it.
                Assert.Contains("PurePersonalView(Clone)", s.Do("show " + Forward));
                // Buying signs out: the sign-in screen again, the stored sign-in gone.
                string screen = s.Do("click UIRoot/MessageBox/Action/True/Button", "wait 1", "show " + Forward);
                // The box's confirm button signs out, so the same checks as a normal sign-out
                // apply.
                SignedOut(s, screen);
            }
        }

        [Fact]
        public void SignOutFromMyInfo()
        {
            using (Session s = new Session())
            {
                s.SignIn().Start();
                // The avatar on the personal view opens MyInfoView.
                string info = s.Do("click " + Forward + "PurePersonalView(Clone)/Avatar", "wait 1", "show " + Forward + "MyInfoView(Clone)");
                // The phone is printed quoted, as a text value rather than an input field.
                Assert.Contains("\"" + Phone + "\"", info);
                // A fresh account shows the not-certified state.
                Assert.Contains("未认证", info);
                string screen = s.Do("click " + Forward + "MyInfoView(Clone)/LoginOut", "wait 1", "show " + Forward);
                SignedOut(s, screen);
            }
        }

        [Fact]
        public void UnknownTokenSignsOut()
        {
            using (Session s = new Session())
            {
                s.Store(JsonNode.Parse("{\"Token\":\"stale\",\"OpenId\":\"x\",\"Level\":1}")).Start();
                // Nothing is clicked: the wait alone must be enough for the rejected token to send
                // the user back to sign-in.
                string screen = s.Do("wait 1", "show " + Forward);
                SignedOut(s, screen);
            }
        }

        [Fact]
        public void ChangeAvatarFromLocalPicture()
        {
            using (Session s = new Session())
            {
                s.SignIn().Start();
                // MyInfo, then SetAvatar, then SelectPhoto, each opening the next view, with a
                // wait after every click so each view exists before its child is clicked.
                s.Do("click " + Forward + "PurePersonalView(Clone)/Avatar", "wait 1", "click " + Forward + "MyInfoView(Clone)/Content/SetAvatar", "wait 1",
                    "click " + Forward + "SetAvatarView(Clone)/SelectPhoto", "wait 1");
                // Pick answers the picture dialog that SelectPhoto opened, giving it face.png from
                // a pics folder with the Face bytes.
                s.Pick("pics", "face.png", Face);
                // A chosen picture goes to the crop tool before anything is uploaded.
                Assert.Contains("CropToolView(Clone)", s.Do("show " + Forward));
                string screen = s.Do("click " + Forward + "CropToolView(Clone)/Complete", "wait 1", "show " + Forward);
                Assert.DoesNotContain("CropToolView", screen);
                Assert.DoesNotContain("SetAvatarView", screen);
                // Completing the crop sets the stored Avatar to a value under avatar/, so the
                // upload and the save both happened.
                Assert.Contains("\"Avatar\":\"avatar/", File.ReadAllText(Path.Combine(s.Data, "persistent", "user.json")));
            }
        }

        [Fact]
        public void ChangeNicknamePhoneAndPassword()
        {
            using (Session s = new Session())
            {
                s.SignIn().Start();
                // Path prefixes for the four views this test opens; the phone view's controls are
                // inside its NextGroup.
                string info = Forward + "MyInfoView(Clone)/", name = Forward + "SetNameView(Clone)/", phone = Forward + "SetPhoneView(Clone)/NextGroup/", pwd = Forward + "SetPasswordView(Clone)/";
                s.Do("click " + Forward + "PurePersonalView(Clone)/Avatar", "wait 1", "click " + info + "Content/SetName", "wait 1",
                    "type " + name + "Name Bob", "click " + name + "Submit", "wait 1");
                // The new nickname shows as the SetName entry's value once the name view is
                // submitted.
                Assert.Contains("\"Bob\"", s.Do("show " + info + "Content/SetName"));
                s.Do("click " + info + "Content/SetPhone", "wait 1", "type " + phone + "Phone 13900000002", "click " + phone + "GetCode");
                // The code is taken for the new number, since a phone change is confirmed on the
                // phone being added.
                s.Do("type " + phone + "Code " + s.Server.AuthCode("13900000002"), "click " + phone + "Submit", "wait 1");
                Assert.Contains("\"13900000002\"", s.Do("show " + info + "Content/SetPhone"));
                // GetCode on the password view starts the resend countdown at once, with no wait
                // needed before showing it.
                Assert.Contains("重新发送", s.Do("click " + info + "Content/SetPwd", "wait 1", "click " + pwd + "GetCode", "show " + pwd + "GetCode"));
                // The code is for 13900000002, because the phone change above made that the
                // account's number.
                s.Do("type " + pwd + "Code " + s.Server.AuthCode("13900000002"), "type " + pwd + "Password secret2", "type " + pwd + "PasswordAgain secret2", "click " + pwd + "Submit", "wait 1");
                // After submit the user is back on MyInfoView.
                Assert.Contains("MyInfoView(Clone)", s.Do("show " + Forward));
                // Signing in through Call with the new phone and secret2 checks that both the
                // phone and the password changes reached the server.
                s.Call("Login", "phone", "13900000002", "password", "secret2");
            }
        }

        [Fact]
        public void ApplyForDesignerCertification()
        {
            using (Session s = new Session())
            {
                s.SignIn().Start();
                // auth is the content of the certification view; d is its designer form, the one
                // the view opens on.
                string auth = Forward + "AuthenticationView(Clone)/Content/", d = auth + "Designer/";
                s.Do("click " + Forward + "PurePersonalView(Clone)/Avatar", "wait 1", "click " + Forward + "MyInfoView(Clone)/Content/SetAuthentic", "wait 1",
                    "type " + d + "Name Ann Lee", "click " + d + "Location", "click " + d + "Citys/City", "click " + d + "ServerContent/From5To10",
                    "click " + d + "GoodAtStyleContent/Grid/Item(Clone)#2", "type " + d + "IDNumber 350200199001011234", "click " + d + "SelectIDFrontal", "wait 1");
                s.Pick("pics", "face.png", Face);
                // Only the front picture goes through the crop tool in this test; the back picture
                // is picked right after.
                s.Do("click " + Forward + "CropToolView(Clone)/Complete", "wait 1", "click " + d + "SelectIDNegative", "wait 1");
                s.Pick("pics", "face.png", Face);
                string screen = s.Do("click " + auth + "Apply", "wait 1", "show " + Forward);
                // Apply closes the certification view.
                Assert.DoesNotContain("AuthenticationView", screen);
                // Opened again: filled from the server and locked while under review.
                string page = s.Do("click " + Forward + "MyInfoView(Clone)/Content/SetAuthentic", "wait 1", "show " + auth);
                // Mask on the reopened form is what stops input while the application is under
                // review.
                Assert.Contains("Mask", page);
                Assert.Contains("Name [Ann Lee]", page);
                // The city is read back from the server, in the form's quoted value text.
                Assert.Contains("\"厦门\"", page);
                Assert.Contains("IDNumber [350200199001011234]", page);
                // Its fields take no input, but Back still closes it.
                Assert.Contains("Name [Ann Lee]", s.Do("type " + d + "Name Bob", "show " + d + "Name"));
                Assert.DoesNotContain("AuthenticationView", s.Do("click " + Forward + "AuthenticationView(Clone)/Back", "wait 1", "show " + Forward));
            }
        }

        [Fact]
        public void ApplyForEnterpriseCertification()
        {
            using (Session s = new Session())
            {
                s.SignIn().Start();
                string auth = Forward + "AuthenticationView(Clone)/Content/", c = auth + "Company/";
                // The second tab item switches to the enterprise form before any enterprise field
                // is touched; the zone list needs Add before a city can be picked.
                s.Do("click " + Forward + "PurePersonalView(Clone)/Avatar", "wait 1", "click " + Forward + "MyInfoView(Clone)/Content/SetAuthentic", "wait 1",
                    "click " + auth + "Grid/Taps/HGrid/Item(Clone)#2", "type " + c + "CompanyName Acme", "type " + c + "Contact Ann", "type " + c + "ContactPhone 0592123",
                    "click " + c + "CompanyPeopleContent/Medium", "click " + c + "ZoneContent/Grid/Add", "click " + c + "Citys/City", "type " + c + "Introduction Homes", "click " + c + "SelectLicense", "wait 1");
                s.Pick("pics", "face.png", Face);
                s.Do("click " + Forward + "CropToolView(Clone)/Complete", "wait 1", "click " + auth + "Apply", "wait 1");
                // Approved, the next start shows it and opens the enterprise form, filled from the server and locked.
                s.Server.ApproveCert(Phone);
                s.Start();
                // The certified label shows on MyInfo's SetAuthentic entry.
                Assert.Contains("已认证", s.Do("click " + Forward + "PurePersonalView(Clone)/Avatar", "wait 1", "show " + Forward + "MyInfoView(Clone)/Content/SetAuthentic"));
                string page = s.Do("click " + Forward + "MyInfoView(Clone)/Content/SetAuthentic", "wait 1", "show " + auth);
                Assert.Contains("Mask", page);
                // Once approved, only the enterprise form is shown; the designer form is absent.
                Assert.DoesNotContain("Designer", page);
                Assert.Contains("CompanyName [Acme]", page);
                Assert.Contains("Introduction [Homes]", page);
                // This form is closed with Close rather than Back, and that must also leave the
                // screen.
                Assert.DoesNotContain("AuthenticationView", s.Do("click " + Forward + "AuthenticationView(Clone)/Close", "wait 1", "show " + Forward));
            }
        }

        [Fact]
        public void SettingsShowAndClearTheCache()
        {
            using (Session s = new Session())
            {
                // The cache is written before Start, so the settings page measures a folder that
                // already holds it.
                string cache = Path.Combine(s.Data, "cache", "File");
                Directory.CreateDirectory(cache);
                // 2 << 20 is 2,097,152 bytes, which the page must show as "2 M".
                File.WriteAllBytes(Path.Combine(cache, "old.bin"), new byte[2 << 20]);
                s.SignIn().Start();
                string set = Forward + "SettingView(Clone)/Content/";
                string page = s.Do("click " + Forward + "PurePersonalView(Clone)/Setting", "wait 1", "show " + set);
                Assert.Contains("Size \"2 M\"", page);
                Assert.Contains("Version \"1.0\"", page);
                Assert.Contains("是否清空缓存", s.Do("click " + set + "ClearCache", "wait 1", "show UIRoot/MessageBox"));
                // Confirming the clear box brings the size down to "0 M".
                Assert.Contains("Size \"0 M\"", s.Do("click UIRoot/MessageBox/Action/True/Button", "wait 1", "show " + set));
                // The files themselves are deleted, not just the shown size reset.
                Assert.Empty(Directory.GetFiles(cache));
            }
        }

        [Fact]
        public void ResetDataStartsTheHelperAndQuits()
        {
            using (Session s = new Session())
            {
                s.SignIn().Start();
                string set = Forward + "SettingView(Clone)/Content/";
                // ClearData asks for confirmation first; the box says the software will restart.
                s.Do("click " + Forward + "PurePersonalView(Clone)/Setting", "wait 1", "click " + set + "ClearData", "wait 1");
                Assert.Contains("重启软件", s.Do("show UIRoot/MessageBox"));
                // Execute is expected to return false for the confirm click that sets the reset
                // going.
                Assert.False(s.Player.Execute("click UIRoot/MessageBox/Action/True/Button"));
                // The helper waits for this process to end before it deletes anything: seen with its arguments, then ended.
                string expected = "-reset\0" + Environment.ProcessId + "\0" + Path.Combine(s.Data, "persistent") + "\0";
                // Searching all processes with the helper's name and matching the tail of the
                // command line finds the helper this test started, not another.
                Process helper = Array.Find(Process.GetProcessesByName("HouseBoxHelper"), p => File.ReadAllText("/proc/" + p.Id + "/cmdline").EndsWith(expected));
                Assert.NotNull(helper);
                // Killed before this process ends, the helper never reaches its delete step.
                helper.Kill();
                // auth.json still existing proves the helper had not deleted anything while this
                // process was alive.
                Assert.True(File.Exists(Path.Combine(s.Data, "persistent", "auth.json")));
            }
        }
    }
}
