// Stands in for the app's HTTP API server: accounts, sign-in codes and tokens, certificates and the designer home.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Text.Json.Nodes;

namespace Backend
{
    public partial class Server
    {
        class Account
        {
            public string Phone, Password, OpenId, Name, Avatar = "";
            public int Level = 1, CertStatus = 1, CertType;
            public DateTime ValidUntil = DateTime.MinValue;
            public JsonObject DesignerCert, EnterpriseCert, Home = new JsonObject();
            public readonly List<JsonObject> Tags = new List<JsonObject>(), Brands = new List<JsonObject>(), Layouts = new List<JsonObject>();
        }

        readonly List<Account> accounts = new List<Account>();
        readonly Dictionary<string, Account> tokens = new Dictionary<string, Account>();
        readonly Dictionary<string, string> codes = new Dictionary<string, string>();

        /// <summary>Gives the account time to use the app (the trial check reads it as ValidPeriod); nothing else does.</summary>
        public void GrantValidPeriod(string phone, double days)
        {
            lock (gate)
            {
                Account a = Find(phone);
                a.ValidUntil = (a.ValidUntil > DateTime.Now ? a.ValidUntil : DateTime.Now).AddDays(days);
            }
        }

        /// <summary>The last sign-in code made for the phone and not used yet, or null.</summary>
        public string AuthCode(string phone)
        {
            string code;
            lock (gate)
                return codes.TryGetValue(phone, out code) ? code : null;
        }

        /// <summary>Accepts the account's pending certificate: CertStatus 4 and the level of the role it asked for.</summary>
        public void ApproveCert(string phone)
        {
            lock (gate)
            {
                Account a = Find(phone);
                JsonObject role = Objects(seed["Config"]["Roles"]).FirstOrDefault(r => Int(r["Id"]) == a.CertType);
                a.CertStatus = 4;
                if (role != null)
                    a.Level = Int(role["Level"]);
            }
        }

        Account Find(string phone)
        {
            Account a = accounts.Find(x => x.Phone == phone);
            if (a == null)
                throw new ArgumentException("No account for " + phone);
            return a;
        }

        void CheckCode(string phone, string code)
        {
            string made;
            if (string.IsNullOrEmpty(code) || !codes.TryGetValue(phone ?? "", out made) || made != code)
                throw Fail(4, "验证码错误");
            codes.Remove(phone);
        }

        static void CheckPhone(string phone)
        {
            if (string.IsNullOrEmpty(phone) || !phone.All(char.IsDigit))
                throw Fail(2, "手机号格式不正确");
        }

        static void CheckPassword(string password)
        {
            if (password == null || password.Length < 6 || password.Length > 16)
                throw Fail(5, "密码长度应为6-16位");
        }

        JsonObject SignIn(Account a)
        {
            string token = Guid.NewGuid().ToString("N");
            tokens[token] = a;
            return O("Token", token, "OpenId", a.OpenId, "Level", a.Level);
        }

        JsonObject UserInfo(Account a)
        {
            JsonObject role = Objects(seed["Config"]["Roles"]).FirstOrDefault(r => Int(r["Level"]) == a.Level);
            int valid = (int)Math.Max(0, Math.Min(int.MaxValue, (a.ValidUntil - DateTime.Now).TotalSeconds));
            return O("Name", a.Name, "Phone", a.Phone, "Avatar", a.Avatar, "RoleName", role == null ? "" : Str(role["Name"]),
                "CertStatus", a.CertStatus, "CertType", a.CertType, "ValidPeriod", valid, "AccountType", 0);
        }

        string HomePage(string openId)
        {
            Account a = accounts.Find(x => x.OpenId == openId);
            if (a == null)
                return null;
            IEnumerable<string> names = plans.Where(p => p.Owner == a && !p.Info["Removed"].GetValue<bool>() && Int(p.Info["AccessLevel"]) == 2).Select(p => "<li>" + WebUtility.HtmlEncode(Str(p.Info["Name"])) + "</li>");
            return "<h1>" + WebUtility.HtmlEncode(Str(a.Home["Name"]) ?? a.Name) + "</h1><p>" + WebUtility.HtmlEncode(Str(a.Home["Profile"]) ?? "") + "</p><ul>" + string.Concat(names) + "</ul>";
        }

        void RegisterAccount()
        {
            // type 0 modifies (phone or password), 1 registers, 2 signs in.
            On("ApplyAuthCode", false, r =>
            {
                string phone = r.S("phone");
                CheckPhone(phone);
                bool known = accounts.Exists(a => a.Phone == phone);
                if (r.I("type") == 1 && known)
                    throw Fail(3, "该手机号已注册");
                if (r.I("type") == 2 && !known)
                    throw Fail(3, "该手机号未注册");
                string code = random.Next(0, 1000000).ToString("D6");
                codes[phone] = code;
                Console.WriteLine("[sms] " + phone + " code " + code);
                return new JsonObject();
            });
            On("Login", false, r =>
            {
                Account a = accounts.Find(x => x.Phone == r.S("phone"));
                if (a == null)
                    throw Fail(3, "该手机号未注册");
                if (!string.IsNullOrEmpty(r.S("authcode")))
                    CheckCode(a.Phone, r.S("authcode"));
                else if (a.Password != r.S("password"))
                    throw Fail(5, "密码错误");
                return SignIn(a);
            });
            On("Register", false, r =>
            {
                string phone = r.S("phone");
                CheckPhone(phone);
                if (accounts.Exists(a => a.Phone == phone))
                    throw Fail(3, "该手机号已注册");
                CheckPassword(r.S("password"));
                CheckCode(phone, r.S("authcode"));
                JsonObject firstRole = Objects(seed["Config"]["Roles"]).First();
                Account account = new Account { Phone = phone, Password = r.S("password"), OpenId = Guid.NewGuid().ToString("N"), Name = string.IsNullOrEmpty(r.S("name")) ? phone : r.S("name"), CertType = Int(firstRole["Id"]) };
                accounts.Add(account);
                return SignIn(account);
            });
            On("ModifyPassword", false, r =>
            {
                Account a = accounts.Find(x => x.Phone == r.S("phone"));
                if (a == null)
                    throw Fail(3, "该手机号未注册");
                CheckPassword(r.S("newpassword"));
                CheckCode(a.Phone, r.S("authcode"));
                a.Password = r.S("newpassword");
                return new JsonObject();
            });
            On("GetContentConfig", false, r => (Objects(seed["Contents"]).FirstOrDefault(c => Int(c["Type"]) == r.I("type")) ?? throw Fail(6, "没有该内容")).DeepClone());
            On("Logout", true, r => { tokens.Remove(r.Token); return new JsonObject(); });
            On("GetUserInfo", true, r => UserInfo(r.User));
            On("ModifyAvatar", true, r =>
            {
                if (r.B("newavatar") == null)
                    throw Fail(9, "缺少图片");
                r.User.Avatar = Save("avatar", r.B("newavatar"));
                return new JsonObject();
            });
            On("ModifyNickname", true, r =>
            {
                if (string.IsNullOrWhiteSpace(r.S("newname")))
                    throw Fail(2, "昵称不能为空");
                r.User.Name = r.S("newname").Trim();
                return new JsonObject();
            });
            On("ModifyPhone", true, r =>
            {
                string phone = r.S("newphone");
                CheckPhone(phone);
                if (accounts.Exists(a => a.Phone == phone))
                    throw Fail(3, "该手机号已注册");
                CheckCode(phone, r.S("code"));
                r.User.Phone = phone;
                return new JsonObject();
            });
            On("ApplyDesignerCert", true, r =>
            {
                if (string.IsNullOrEmpty(r.S("realname")) || string.IsNullOrEmpty(r.S("idnumber")))
                    throw Fail(2, "请填写姓名和身份证号");
                r.User.DesignerCert = O("RealName", r.S("realname"), "Location", r.S("location") ?? "", "ServedAreas", r.S("servedareas") ?? "",
                    "WorkingYears", r.I("workingyears"), "StyleIds", r.S("styleids") ?? "", "IDNumber", r.S("idnumber"),
                    "IDFrontal", r.B("idfrontal") == null ? "" : Save("cert", r.B("idfrontal")), "IdNegative", r.B("idnegative") == null ? "" : Save("cert", r.B("idnegative")));
                r.User.CertStatus = 2;
                r.User.CertType = r.I("type");
                return new JsonObject();
            });
            On("ApplyEnterpriseCert", true, r =>
            {
                if (string.IsNullOrEmpty(r.S("companyname")))
                    throw Fail(2, "请填写公司名称");
                r.User.EnterpriseCert = O("CompanyName", r.S("companyname"), "Contact", r.S("contact") ?? "", "ContactPhone", r.S("contactphone") ?? "",
                    "Established", r.I("established"), "CompanySize", r.I("companysize"), "ServedAreas", r.S("servedareas") ?? "", "Introduction", r.S("introduction") ?? "",
                    "BusinessLicense", r.B("businesslicense") == null ? "" : Save("cert", r.B("businesslicense")));
                r.User.CertStatus = 2;
                r.User.CertType = r.I("type");
                return new JsonObject();
            });
            On("GetDesignerCert", true, r => r.User.DesignerCert == null ? null : r.User.DesignerCert.DeepClone());
            On("GetEnterpriseCert", true, r => r.User.EnterpriseCert == null ? null : r.User.EnterpriseCert.DeepClone());
            On("GetDesignerHome", true, r =>
            {
                Account a = r.User;
                JsonObject cert = a.DesignerCert ?? new JsonObject();
                return O("Name", Str(a.Home["Name"]) ?? a.Name, "Link", Url + "Home/" + a.OpenId, "WorkingYears", Int(cert["WorkingYears"]),
                    "Location", Str(cert["Location"]) ?? "", "StyleIds", Str(cert["StyleIds"]) ?? "", "Profile", Str(a.Home["Profile"]) ?? "",
                    "Concept", Str(a.Home["Concept"]) ?? "", "DesignsOrder", Str(a.Home["DesignsOrder"]) ?? "");
            });
            On("ModifyDesignerHome", true, r =>
            {
                r.User.Home = O("Name", r.S("name"), "Profile", r.S("profile"), "Concept", r.S("concept"), "DesignsOrder", r.S("designsorder"));
                return new JsonObject();
            });
        }
    }
}
