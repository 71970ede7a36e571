// Stands in for the app's HTTP API server: config, categories, cities, goods, tags, brands, design works, uploads, updates and logs.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Text.Json.Nodes;

namespace Backend
{
    public partial class Server
    {
        const string GoodsKeys = "Id,Name,Thumb,Layer,ResType,Bundle,Size,StyleId,ModelConfig";
        const string WorkKeys = "Id,Name,Thumb,Designer,Browsers,Favorites,Comments";

        /// <summary>The catalogue; goods uploaded by an account carry its OpenId under "Owner".</summary>
        readonly List<JsonObject> goods = new List<JsonObject>();
        /// <summary>Comments on the design works, each with the Id of its work under "WorkId".</summary>
        readonly List<JsonObject> comments = new List<JsonObject>();

        void InitCatalogue()
        {
            goods.AddRange(Objects(seed["Goods"]).Select(g => (JsonObject)g.DeepClone()));
            nextId = Math.Max(1000, goods.Concat(Objects(seed["DefaultGoods"])).Max(g => Int(g["Id"])) + 1);
            PublishUpdate();
        }

        /// <summary>Test-only: publishes a release of the version (the config's LatestVersion, CheckForUpdates and its zip) under a new config flag.</summary>
        public void SetLatestVersion(string version)
        {
            lock (gate)
            {
                JsonObject config = seed["Config"].AsObject(), update = seed["Update"].AsObject();
                config["LatestVersion"] = version;
                config["Flag"] = Str(config["Flag"]) + "." + version;
                update["Version"] = version;
                update["File"] = "update/Lanvafen-" + version + ".zip";
                PublishUpdate();
            }
        }

        void PublishUpdate()
        {
            JsonObject update = seed["Update"].AsObject();
            using (MemoryStream ms = new MemoryStream())
            {
                using (ZipArchive zip = new ZipArchive(ms, ZipArchiveMode.Create, true))
                using (StreamWriter w = new StreamWriter(zip.CreateEntry("README.txt").Open()))
                    w.Write("Update " + Str(update["Version"]) + "\n" + Str(update["ReleaseNotes"]));
                files[Str(update["File"])] = ms.ToArray();
            }
        }

        IEnumerable<JsonObject> AllGoods()
        {
            return goods.Concat(Objects(seed["DefaultGoods"]));
        }

        IEnumerable<JsonObject> Seconds()
        {
            return Objects(seed["Categorys"]).SelectMany(f => Objects(f["SecondLevels"]));
        }

        int FirstOf(int second)
        {
            return Objects(seed["Categorys"]).Where(f => Objects(f["SecondLevels"]).Any(s => Int(s["Id"]) == second)).Select(f => Int(f["Id"])).FirstOrDefault();
        }

        /// <summary>The second-level ids of a goods item: its Categorys and the parent of its ThirdLevel.</summary>
        List<int> SecondsOf(JsonObject g)
        {
            List<int> ids = Ids(Str(g["Categorys"])).Select(int.Parse).ToList();
            ids.AddRange(Seconds().Where(s => Objects(s["ThirdLevels"]).Any(t => Int(t["Id"]) == Int(g["ThirdLevel"]))).Select(s => Int(s["Id"])));
            return ids;
        }

        static int CompareVersions(string a, string b)
        {
            Version va, vb;
            if (Version.TryParse(a, out va) && Version.TryParse(b, out vb))
                return va.CompareTo(vb);
            return string.CompareOrdinal(a, b);
        }

        JsonObject OwnGoods(Req r, int id)
        {
            JsonObject g = goods.Find(x => Int(x["Id"]) == id && Str(x["Owner"]) == r.User.OpenId);
            if (g == null)
                throw Fail(10, "商品不存在");
            return g;
        }

        JsonObject OwnGoodsDetail(JsonObject g)
        {
            JsonObject brand = Objects(seed["Brands"]).FirstOrDefault(b => Int(b["Id"]) == Int(g["BrandId"]));
            int style;
            int.TryParse(Str(g["StyleId"]), out style);
            return O("Id", Int(g["Id"]), "Name", g["Name"], "Categorys", Str(g["Categorys"]) ?? "", "StyleId", style, "ColorType", Int(g["ColorType"]),
                "Length", Int(g["Length"]), "Width", Int(g["Width"]), "Height", Int(g["Height"]), "BrandId", Int(g["BrandId"]), "BrandName", brand == null ? "" : Str(brand["Name"]),
                "Tags", Str(g["Tags"]) ?? "", "Model", Str(g["Model"]) ?? "", "Picture", Str(g["Picture"]) ?? "", "AutoBuild", Int(g["AutoBuild"]), "AccessLevel", Int(g["AccessLevel"]));
        }

        void RegisterCatalogue()
        {
            On("GetConfig", false, r =>
            {
                JsonObject config = (JsonObject)seed["Config"].DeepClone();
                // The flag names the port too, so a config cached from another run is replaced.
                config["Flag"] = Str(config["Flag"]) + "@" + new Uri(Url).Port;
                if (r.S("flag") == Str(config["Flag"]))
                    return null;
                foreach (string key in new[] { "PicturePath", "BundlePath", "PurchaseLink" })
                    config[key] = Url + Str(config[key]);
                return config;
            });
            On("GetCategoryConfig", false, r => O("Categorys", seed["Categorys"], "Styles", seed["Styles"], "Colors", seed["Colors"], "RoomTypes", seed["RoomTypes"],
                "DefaultGoods", A(Objects(seed["DefaultGoods"]).Select(g => Pick(g, GoodsKeys)))));
            On("GetCitys", false, r => seed["Citys"].DeepClone());
            On("GetGoodsItems", false, r =>
            {
                int first = r.I("firstlevel", -1), second = r.I("secondevel", -1), third = r.I("thirdlevel", -1), style = r.I("styleid", -1), color = r.I("colorid", -1), brand = r.I("brandid", -1), tag = r.I("tag", -1);
                string tagName = tag <= 0 ? null : accounts.SelectMany(a => a.Tags).Where(t => Int(t["Id"]) == tag).Select(t => Str(t["Name"])).FirstOrDefault() ?? "\0";
                string me = r.User == null ? null : r.User.OpenId;
                IEnumerable<JsonObject> found = goods.Where(g => Str(g["Owner"]) == null || Int(g["AccessLevel"]) != 2 || Str(g["Owner"]) == me)
                    .Where(g => r.I("isprivate") == 0 || (Str(g["Owner"]) != null && (me == null || Str(g["Owner"]) == me)))
                    .Where(g => first <= 0 || SecondsOf(g).Any(s => FirstOf(s) == first))
                    .Where(g => second <= 0 || SecondsOf(g).Contains(second))
                    .Where(g => third <= 0 || Int(g["ThirdLevel"]) == third)
                    .Where(g => Contains(Str(g["Name"]), r.S("keyword")))
                    .Where(g => style <= 0 || Str(g["StyleId"]) == style.ToString())
                    .Where(g => color <= 0 || Int(g["ColorType"]) == color)
                    .Where(g => brand <= 0 || Int(g["BrandId"]) == brand)
                    .Where(g => tagName == null || Ids(Str(g["Tags"])).Contains(tagName));
                return Page(found, r.I("curpage", 1), r.I("pagesize"), GoodsKeys);
            });
            On("GetSimilarGoodsItems", false, r =>
            {
                JsonObject like = AllGoods().FirstOrDefault(g => Int(g["Id"]) == r.I("id"));
                int third = like == null ? 0 : Int(like["ThirdLevel"]);
                IEnumerable<JsonObject> found = goods.Where(g => third > 0 && Int(g["ThirdLevel"]) == third && (Str(g["Owner"]) == null || Int(g["AccessLevel"]) != 2));
                return Page(found, r.I("curpage", 1), r.I("pagesize"), GoodsKeys);
            });
            On("GetMaterialItems", false, r =>
            {
                int category = r.I("categoryid", -1), color = r.I("colorid", -1);
                IEnumerable<JsonObject> found = goods.Where(g => Int(g["ResType"]) >= 1 && Int(g["ResType"]) <= 10 && (Str(g["Owner"]) == null || Int(g["AccessLevel"]) != 2))
                    .Where(g => category <= 0 || Int(g["ThirdLevel"]) == category || SecondsOf(g).Any(s => s == category || FirstOf(s) == category))
                    .Where(g => color <= 0 || Int(g["ColorType"]) == color)
                    .Where(g => Contains(Str(g["Name"]), r.S("keyword")));
                return Page(found, r.I("curpage", 1), r.I("pagesize"), "Id,Name,Thumb");
            });
            On("GetOwnGoodsDetail", true, r => OwnGoodsDetail(OwnGoods(r, r.I("id"))));
            On("AddGoods", true, r =>
            {
                if (string.IsNullOrWhiteSpace(r.S("name")))
                    throw Fail(2, "请填写商品名称");
                List<int> seconds = Ids(r.S("categorys")).Select(s => { int i; return int.TryParse(s, out i) ? i : 0; }).ToList();
                if (seconds.Count == 0 || seconds.Any(s => !Seconds().Any(x => Int(x["Id"]) == s)))
                    throw Fail(2, "请选择有效分类");
                JsonObject g;
                if (r.I("id", -1) <= 0)
                    goods.Add(g = O("Id", nextId++, "Owner", r.User.OpenId, "ResType", 11, "ModelConfig", ""));
                else
                    g = OwnGoods(r, r.I("id"));
                JsonObject second = Seconds().First(x => Int(x["Id"]) == seconds[0]);
                g["Name"] = r.S("name").Trim();
                g["Categorys"] = string.Join("_", seconds);
                g["Layer"] = Objects(second["ThirdLevels"]).Select(t => Str(t["Layer"])).FirstOrDefault() ?? "Goods";
                g["ThirdLevel"] = Objects(second["ThirdLevels"]).Select(t => Int(t["Id"])).FirstOrDefault();
                g["StyleId"] = r.I("styleid").ToString();
                g["ColorType"] = r.I("colortype");
                g["Length"] = r.I("length");
                g["Width"] = r.I("width");
                g["Height"] = r.I("height");
                g["Size"] = O("X", r.I("length"), "Y", r.I("height"), "Z", r.I("width"));
                if (r.B("modelfile") != null)
                    g["Model"] = Save("model", r.B("modelfile"), string.IsNullOrEmpty(r.S("modelsuffix")) ? "lanvafen" : r.S("modelsuffix"));
                else if (!string.IsNullOrEmpty(r.S("model")))
                    g["Model"] = r.S("model");
                g["Bundle"] = Str(g["Model"]) ?? "";
                if (r.B("picturefile") != null)
                    g["Picture"] = Save("goods", r.B("picturefile"), string.IsNullOrEmpty(r.S("picturesuffix")) ? null : r.S("picturesuffix"));
                else if (!string.IsNullOrEmpty(r.S("picture")))
                    g["Picture"] = r.S("picture");
                g["Thumb"] = Str(g["Picture"]) ?? "";
                g["AutoBuild"] = r.I("autobuild");
                g["BrandId"] = r.I("brandid");
                g["Tags"] = r.S("tags") ?? "";
                g["AccessLevel"] = r.I("accesslevel", 1);
                return OwnGoodsDetail(g);
            });
            On("DeleteGoods", true, r =>
            {
                List<JsonObject> chosen = Ids(r.S("ids")).Select(id => { int i; return OwnGoods(r, int.TryParse(id, out i) ? i : 0); }).ToList();
                if (chosen.Count == 0)
                    throw Fail(10, "未选择商品");
                goods.RemoveAll(chosen.Contains);
                return new JsonObject();
            });
            On("GetTags", true, r => A(r.User.Tags));
            On("AddTag", true, r =>
            {
                string name = (r.S("name") ?? "").Trim();
                if (name.Length == 0)
                    throw Fail(2, "标签不能为空");
                if (r.User.Tags.Exists(t => Str(t["Name"]) == name))
                    throw Fail(11, "标签已存在");
                JsonObject tag = O("Id", nextId++, "Name", name);
                r.User.Tags.Add(tag);
                return tag.DeepClone();
            });
            On("GetOwnBrands", true, r => A(r.User.Brands));
            On("SearchBrand", true, r => A(Objects(seed["Brands"])
                .Where(b => r.I("category", -1) <= 0 || b["SecondLevelIds"].AsArray().Any(s => Int(s) == r.I("category")))
                .Where(b => Contains(Str(b["Name"]), r.S("keyword")))
                .Select(b => Pick(b, "Id,Name"))));
            On("ApplyForBrand", true, r =>
            {
                int category = r.I("category"), brandId = r.I("brandid");
                JsonObject brand = Objects(seed["Brands"]).FirstOrDefault(b => Int(b["Id"]) == brandId);
                if (brand == null || FirstOf(category) == 0)
                    throw Fail(12, "品牌或分类不存在");
                if (r.User.Brands.Exists(b => Int(b["BrandId"]) == brandId && Int(b["SecondLevelId"]) == category))
                    throw Fail(12, "已申请过该品牌");
                r.User.Brands.Add(O("Id", nextId++, "Logo", brand["Logo"], "Name", brand["Name"], "FirstLevelId", FirstOf(category), "SecondLevelId", category, "Status", 1, "BrandId", brandId));
                return new JsonObject();
            });
            On("RemoveBrand", true, r =>
            {
                if (r.User.Brands.RemoveAll(b => Int(b["Id"]) == r.I("id")) == 0)
                    throw Fail(12, "品牌不存在");
                return new JsonObject();
            });
            // A new brand joins the catalogue's brands, under the given second levels and those of the given first levels.
            On("CreateBrand", true, r =>
            {
                string name = (r.S("name") ?? "").Trim();
                if (name.Length == 0)
                    throw Fail(2, "品牌名称不能为空");
                if (Objects(seed["Brands"]).Any(b => Str(b["Name"]) == name))
                    throw Fail(12, "品牌已存在");
                IEnumerable<int> seconds = Ids(r.S("secondlevelids")).Select(int.Parse).Concat(Objects(seed["Categorys"])
                    .Where(f => Ids(r.S("firstlevelids")).Contains(Int(f["Id"]).ToString())).SelectMany(f => Objects(f["SecondLevels"])).Select(s => Int(s["Id"])));
                seed["Brands"].AsArray().Add(O("Id", nextId++, "Name", name, "Logo", r.B("logo") == null ? "" : Save("brand", r.B("logo")),
                    "SecondLevelIds", new JsonArray(seconds.Distinct().Select(s => (JsonNode)s).ToArray()), "Owner", r.User.OpenId));
                return new JsonObject();
            });
            On("GetDesignWorks", false, r =>
            {
                int estate = r.I("estateid"), style = r.I("styleid", -1), min = r.I("minarea"), max = r.I("maxarea"), layout = r.I("layout", -1), layoutId = r.I("layoutid");
                IEnumerable<JsonObject> found = Objects(seed["DesignWorks"])
                    .Where(w => estate <= 0 || Int(w["Info"]["EstateId"]) == estate)
                    .Where(w => layoutId <= 0 || Int(w["Info"]["HouseLayoutId"]) == layoutId)
                    .Where(w => style <= 0 || Int(w["Info"]["StyleId"]) == style)
                    .Where(w => (min <= 0 || Num(w["Info"]["InnerArea"]) >= min) && (max <= 0 || Num(w["Info"]["InnerArea"]) <= max))
                    .Where(w => layout < 0 || Int(w["RoomNum"]) == layout + 1)
                    .Where(w => string.IsNullOrEmpty(r.S("withroom")) || Objects(w["Plan"]["Rooms"]).Any(x => Str(x["Name"]) == r.S("withroom")))
                    .Where(w => Contains(Str(w["Name"]) + " " + Str(w["Designer"]) + " " + Str(w["Description"]), r.S("keyword")));
                return Page(found, r.I("curpage", 1), r.I("pagesize"), WorkKeys);
            });
            Func<Req, JsonObject> work = r =>
            {
                JsonObject w = Objects(seed["DesignWorks"]).FirstOrDefault(x => Int(x["Id"]) == r.I("id"));
                if (w == null)
                    throw Fail(13, "作品不存在");
                return w;
            };
            On("GetDesignWork", false, r =>
            {
                JsonObject w = work(r);
                w["Browsers"] = Int(w["Browsers"]) + 1;
                return Pick(w, WorkKeys + ",Description,Pictures");
            });
            On("GetDesignWorkPlanInfo", false, r => work(r)["Info"].DeepClone());
            On("GetDesignWorkComments", false, r => A(comments.Where(c => Int(c["WorkId"]) == Int(work(r)["Id"])).Select(c => Pick(c, "Id,Name,Avatar,Content,ReplyId,Time"))));
            On("CommentDesignWork", true, r =>
            {
                JsonObject w = work(r);
                if (string.IsNullOrWhiteSpace(r.S("content")))
                    throw Fail(2, "评论内容不能为空");
                JsonObject c = O("Id", nextId++, "WorkId", Int(w["Id"]), "Name", r.User.Name, "Avatar", r.User.Avatar, "Content", r.S("content"), "ReplyId", r.I("replyid"), "Time", Now());
                comments.Add(c);
                w["Comments"] = Int(w["Comments"]) + 1;
                return Pick(c, "Id,Name,Avatar,Content,ReplyId,Time");
            });
            // Companies and designers are the accounts whose enterprise or designer certificate was approved (levels 3 and 2).
            On("GetCompanys", false, r => Page(accounts.Where(a => a.CertStatus == 4 && a.Level == 3 && a.EnterpriseCert != null && Contains(Str(a.EnterpriseCert["CompanyName"]), r.S("keyword")))
                .Select(a => O("Avatar", a.Avatar, "Name", a.EnterpriseCert["CompanyName"], "Profile", a.EnterpriseCert["Introduction"])), r.I("curpage", 1), r.I("pagesize"), "Avatar,Name,Profile"));
            On("GetDesigners", false, r => Page(accounts.Where(a => a.CertStatus == 4 && a.Level == 2 && a.DesignerCert != null && Contains(a.Name, r.S("keyword")))
                .Select(a => O("Avatar", a.Avatar, "Name", a.Name, "Experience", Int(a.DesignerCert["WorkingYears"]),
                    "Styles", string.Join("_", Ids(Str(a.DesignerCert["StyleIds"])).Select(id => Str(Objects(seed["Styles"]).Where(x => Str(x["Id"]) == id).Select(x => x["Name"]).FirstOrDefault()) ?? id)))),
                r.I("curpage", 1), r.I("pagesize"), "Avatar,Name,Styles,Experience"));
            On("GetDesignWorkPlan", false, r =>
            {
                JsonObject w = Objects(seed["DesignWorks"]).FirstOrDefault(x => Str(x["Info"]["Id"]) == r.S("id"));
                if (w == null || w["Plan"] == null)
                    throw Fail(13, "作品不存在");
                return w["Plan"].DeepClone();
            });
            On("UploadFile", false, r =>
            {
                byte[] file = r.B("file");
                if (file == null)
                    throw Fail(9, "缺少文件");
                string suffix = (r.S("suffix") ?? "").TrimStart('.').ToLowerInvariant();
                // A drawing can't be rendered here: it is kept, and a blank picture stands for its image.
                if (suffix == "dwg")
                {
                    Save("upload", file, suffix);
                    file = Convert.FromBase64String(Str(seed["BlankPicture"]));
                    suffix = "png";
                }
                string path = Save("upload", file, suffix.Length == 0 ? null : suffix);
                return O("Link", FileLink(path), "Data", Convert.ToBase64String(file));
            });
            // A model file is kept; this stand-in can't read its geometry, so its bundle holds one object named after the kept file: a placeholder box with a blank material.
            On("UploadGoodsFile", true, r =>
            {
                byte[] file = r.B("file");
                if (file == null)
                    throw Fail(9, "缺少文件");
                string name = Path.GetFileNameWithoutExtension(Save("model", file, string.IsNullOrEmpty(r.S("suffix")) ? "bin" : r.S("suffix")));
                string link = "model/" + name + ".lanvafen";
                files[link] = Encoding.UTF8.GetBytes(O(name, O("name", name, "components", new JsonArray(O("type", "MeshFilter", "fields", O("sharedMesh", "Cube")), O("type", "MeshRenderer", "fields", O("sharedMaterial", "Materials/" + name))))).ToJsonString());
                return O("Link", link, "Data", "");
            });
            On("CheckForUpdates", false, r =>
            {
                JsonObject update = seed["Update"].AsObject();
                if (CompareVersions(Str(update["Version"]), r.S("version")) <= 0)
                    throw Fail(14, "当前已是最新版本");
                return O("ReleaseNotes", update["ReleaseNotes"], "Address", FileLink(Str(update["File"])), "Version", update["Version"], "Force", update["Force"], "BetaVersion", update["BetaVersion"]);
            });
            On("ReportLog", false, r =>
            {
                string log = r.S("platform") + " " + r.S("version") + ": " + r.S("condition") + "\n" + r.S("stacktrace");
                Logs.Add(log);
                Console.WriteLine("[log] " + log.TrimEnd());
                return new JsonObject();
            });
        }
    }
}
