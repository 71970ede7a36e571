// Stands in for the app's HTTP API server: the accounts' plans, their pictures, panoramas and deco lists.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Json.Nodes;

namespace Backend
{
    public partial class Server
    {
        class Plan
        {
            public Account Owner;
            public JsonObject Info, Deco;
            public JsonNode Body;
            public string Flag;
            public bool Cover;
            public readonly List<JsonObject> Pictures = new List<JsonObject>();
        }

        const string InfoKeys = "Id,AccessLevel,Topped,Removed,Thumb,CityId,Name,EstateId,EstateName,HouseLayoutId,HouseLayoutName,HouseLayout,InnerArea,StyleId,Picture,Scale,UnitPlan,Cost,Description,ModifyTime,CreateTime,Link,Tag";
        const string PictureKeys = "Id,Name,RoomId,Description,Picture,Thumb";

        readonly List<Plan> plans = new List<Plan>();
        readonly Dictionary<string, JsonObject> panoramas = new Dictionary<string, JsonObject>();

        Plan Own(Req r, string id)
        {
            Plan p = plans.Find(x => x.Owner == r.User && Str(x.Info["Id"]) == id);
            if (p == null)
                throw Fail(6, "方案不存在");
            return p;
        }

        /// <summary>The account's plan, made with a blank info when the id is new.</summary>
        Plan OwnOrNew(Req r, string id)
        {
            if (string.IsNullOrEmpty(id))
                throw Fail(6, "缺少方案编号");
            Plan p = plans.Find(x => Str(x.Info["Id"]) == id);
            if (p != null && p.Owner != r.User)
                throw Fail(6, "方案不存在");
            if (p == null)
            {
                p = new Plan { Owner = r.User, Info = O("Id", id, "AccessLevel", 1, "Topped", 0, "Removed", false, "Thumb", "", "CityId", 0, "Name", "",
                    "EstateId", 0, "EstateName", "", "HouseLayoutId", 0, "HouseLayoutName", "", "HouseLayout", "", "InnerArea", 0f, "StyleId", 0,
                    "Picture", "", "Scale", 0f, "UnitPlan", "", "Cost", 0, "Description", "", "ModifyTime", Now(), "CreateTime", Now(), "Link", "", "Tag", "") };
                plans.Add(p);
            }
            return p;
        }

        static string Layout(int rooms, int halls, int baths, int kitchens)
        {
            return (rooms > 0 ? rooms + "室" : "") + (halls > 0 ? halls + "厅" : "") + (baths > 0 ? baths + "卫" : "") + (kitchens > 0 ? kitchens + "厨" : "");
        }

        string PanoramaPage(string id)
        {
            JsonObject p;
            if (!panoramas.TryGetValue(id, out p))
                return null;
            return "<h1>" + WebUtility.HtmlEncode(Str(p["Name"])) + "</h1>" + string.Concat(p["Faces"].AsArray().Select(f => "<img src=\"" + FileLink(Str(f)) + "\" width=\"256\">"));
        }

        JsonObject DecoOf(Plan p)
        {
            if (p.Body == null)
                throw Fail(8, "方案尚未保存");
            if (p.Deco == null)
                p.Deco = BuildDeco(p, "");
            return p.Deco;
        }

        /// <summary>The bill of a plan: each room's floor and wall work by area and its goods, then the shared items.</summary>
        JsonObject BuildDeco(Plan p, string order)
        {
            Dictionary<string, JsonNode> vertexs = Objects(p.Body["Vertexs"]).ToDictionary(v => Str(v["Id"]), v => v["Data"]);
            float height = p.Body["FloorHeight"] != null && Num(p.Body["FloorHeight"]) > 0 ? (float)Num(p.Body["FloorHeight"]) : 2.8f;
            List<JsonObject> rules = Objects(seed["DecoRules"]).ToList();
            int id = 1;
            Func<JsonObject, double, JsonObject> item = (rule, amount) => O("Id", id++, "Name", rule["Name"], "Amount", (float)Math.Round(amount, 2), "Unit", rule["Unit"],
                "Price", (float)Num(rule["Price"]), "Category", rule["Category"], "Remark", "", "Hide", false);
            JsonArray rooms = new JsonArray();
            double total = 0;
            foreach (JsonObject room in Objects(p.Body["Rooms"]))
            {
                List<JsonNode> points = (room["VertexIds"] == null ? new JsonArray() : room["VertexIds"].AsArray()).Select(v => vertexs.ContainsKey(Str(v)) ? vertexs[Str(v)] : null).Where(v => v != null).ToList();
                double area = 0, perimeter = 0;
                for (int i = 0; i < points.Count; i++)
                {
                    JsonNode a = points[i], b = points[(i + 1) % points.Count];
                    area += Num(a["X"]) * Num(b["Y"]) - Num(b["X"]) * Num(a["Y"]);
                    perimeter += Math.Sqrt(Math.Pow(Num(b["X"]) - Num(a["X"]), 2) + Math.Pow(Num(b["Y"]) - Num(a["Y"]), 2));
                }
                area = Math.Abs(area) / 2;
                double wallArea = perimeter * height;
                total += area;
                JsonArray decoItems = new JsonArray();
                foreach (IGrouping<string, JsonObject> placed in Objects(p.Body["DecorateList"]).Where(g => Str(g["RoomId"]) == Str(room["Id"])).GroupBy(g => Str(g["GoodsId"])))
                {
                    JsonObject goods = AllGoods().FirstOrDefault(g => Str(g["Id"]) == placed.Key);
                    if (goods == null)
                        continue;
                    bool texture = Int(goods["ResType"]) <= 10;
                    double amount = !texture ? placed.Count() : Str(goods["Layer"]) == "QM" ? wallArea : area;
                    decoItems.Add(O("Id", id++, "Name", goods["Name"], "Amount", (float)Math.Round(amount, 2), "Unit", Str(goods["Unit"]) ?? (texture ? "㎡" : "件"),
                        "Price", (float)Num(goods["Price"]), "Category", texture ? "家装主材" : "家居用品", "Remark", "", "Hide", false, "Thumb", goods["Thumb"]));
                }
                rooms.Add(O("Id", room["Id"], "Name", room["Name"], "Area", (float)Math.Round(area, 2), "WallArea", (float)Math.Round(wallArea, 2),
                    "PublicDecoItems", A(rules.Where(x => Str(x["On"]) == "Floor" || Str(x["On"]) == "Wall").Select(x => item(x, Str(x["On"]) == "Floor" ? area : wallArea))),
                    "DecoItems", decoItems));
            }
            JsonArray shared = A(rules.Where(x => Str(x["On"]) == "Total" || Str(x["On"]) == "Once").Select(x => item(x, Str(x["On"]) == "Total" ? total : 1)));
            return O("BindOrderNum", order, "RoomDecos", rooms, "PublicDecos", new JsonArray(O("Name", "公共部分", "Area", (float)Math.Round(total, 2), "PublicDecoItems", shared)));
        }

        static string DecoCsv(string planName, JsonObject deco)
        {
            StringBuilder csv = new StringBuilder("\uFEFF" + planName + "\n房间,名称,数量,单位,单价,合计,类别,备注\n");
            Action<string, JsonNode> add = (room, items) =>
            {
                foreach (JsonObject i in Objects(items).Where(i => i["Hide"] == null || !i["Hide"].GetValue<bool>()))
                    csv.AppendLine(string.Join(",", new[] { room, Str(i["Name"]), Num(i["Amount"]).ToString(CultureInfo.InvariantCulture), Str(i["Unit"]),
                        Num(i["Price"]).ToString(CultureInfo.InvariantCulture), ((long)(Num(i["Amount"]) * Num(i["Price"]))).ToString(), Str(i["Category"]), Str(i["Remark"]) }.Select(c => (c ?? "").Replace(",", "，"))));
            };
            foreach (JsonObject room in Objects(deco["RoomDecos"]))
            {
                add(Str(room["Name"]), room["PublicDecoItems"]);
                add(Str(room["Name"]), room["DecoItems"]);
            }
            foreach (JsonObject shared in Objects(deco["PublicDecos"]))
                add(Str(shared["Name"]), shared["PublicDecoItems"]);
            return csv.ToString();
        }

        void RegisterPlans()
        {
            On("GetHousePlans", true, r => A(plans.Where(p => p.Owner == r.User && (r.I("includeremoved") != 0 || !p.Info["Removed"].GetValue<bool>())).Select(p => Pick(p.Info, InfoKeys))));
            On("GetHousePlan", true, r =>
            {
                Plan p = Own(r, r.S("id"));
                if (p.Body == null)
                    throw Fail(8, "方案尚未保存");
                if (!string.IsNullOrEmpty(r.S("flag")) && r.S("flag") == p.Flag)
                    return null;
                return p.Body.DeepClone();
            });
            On("SubmitHousePlan", true, r =>
            {
                JsonNode body = ReadJson(r.B("houseplan"));
                if (!(body is JsonObject))
                    throw Fail(7, "方案数据无效");
                Plan p = OwnOrNew(r, r.S("id"));
                p.Flag = string.IsNullOrEmpty(r.S("flag")) ? Guid.NewGuid().ToString("N") : r.S("flag");
                body["Flag"] = p.Flag;
                p.Body = body;
                p.Info["ModifyTime"] = Now();
                return new JsonObject();
            });
            On("ModifyHousePlan", true, r =>
            {
                Plan p = OwnOrNew(r, r.S("id"));
                JsonObject info = p.Info;
                foreach (string[] m in new[] { new[] { "name", "Name" }, new[] { "estatename", "EstateName" }, new[] { "houselayoutname", "HouseLayoutName" }, new[] { "picture", "Picture" }, new[] { "description", "Description" }, new[] { "tag", "Tag" } })
                    if (r.S(m[0]) != null)
                        info[m[1]] = r.S(m[0]);
                foreach (string[] m in new[] { new[] { "cityid", "CityId" }, new[] { "estateId", "EstateId" }, new[] { "houselayoutid", "HouseLayoutId" }, new[] { "styleid", "StyleId" }, new[] { "accesslevel", "AccessLevel" }, new[] { "cost", "Cost" } })
                    if (r.S(m[0]) != null)
                        info[m[1]] = r.I(m[0]);
                if (r.S("innerarea") != null)
                    info["InnerArea"] = r.F("innerarea");
                if (r.S("scale") != null)
                    info["Scale"] = r.F("scale");
                if (r.S("roomnum") != null)
                    info["HouseLayout"] = Layout(r.I("roomnum"), r.I("hallnum"), r.I("washroom"), r.I("kitchennum"));
                if (r.B("unitplan") != null)
                {
                    info["UnitPlan"] = Save("unitplan", r.B("unitplan"));
                    if (!p.Cover)
                        info["Thumb"] = Str(info["UnitPlan"]);
                }
                info["ModifyTime"] = Now();
                return new JsonObject();
            });
            On("CopyHousePlan", true, r =>
            {
                Plan source = Own(r, r.S("sourceid"));
                string id = string.IsNullOrEmpty(r.S("newid")) ? Guid.NewGuid().ToString() : r.S("newid");
                if (plans.Exists(x => Str(x.Info["Id"]) == id))
                    throw Fail(6, "方案编号已存在");
                Plan copy = new Plan { Owner = r.User, Info = (JsonObject)source.Info.DeepClone(), Body = source.Body == null ? null : source.Body.DeepClone(), Flag = source.Flag, Cover = source.Cover };
                copy.Info["Id"] = id;
                copy.Info["Name"] = Str(source.Info["Name"]) + "-副本";
                copy.Info["Topped"] = 0;
                copy.Info["Removed"] = false;
                copy.Info["CreateTime"] = Now();
                copy.Info["ModifyTime"] = Now();
                if (copy.Body != null)
                    copy.Body["Id"] = id;
                plans.Add(copy);
                return Pick(copy.Info, InfoKeys);
            });
            On("DeleteHousePlan", true, r => { plans.Remove(Own(r, r.S("id"))); return new JsonObject(); });
            On("ActionsHousePlan", true, r =>
            {
                List<Plan> chosen = Ids(r.S("ids")).Select(id => Own(r, id)).ToList();
                if (chosen.Count == 0)
                    throw Fail(6, "未选择方案");
                foreach (Plan p in chosen)
                    switch (r.S("action"))
                    {
                        case "top": p.Info["Topped"] = 1; break;
                        case "canceltop": p.Info["Topped"] = 0; break;
                        case "movetotrash": p.Info["Removed"] = true; break;
                        case "recover": p.Info["Removed"] = false; break;
                        case "delete": plans.Remove(p); break;
                        default: throw Fail(2, "未知操作：" + r.S("action"));
                    }
                return new JsonObject();
            });
            On("GetHousePlanGallery", true, r => A(Own(r, r.S("id")).Pictures.Select(x => Pick(x, PictureKeys))));
            On("UploadEffectPicture", true, r =>
            {
                Plan p = plans.Find(x => x.Owner == r.User && Str(x.Info["Id"]) == r.S("planid"));
                if (p == null)
                    throw Fail(6, "请先保存方案");
                if (r.B("picture") == null)
                    throw Fail(9, "缺少图片");
                string path = Save("effect", r.B("picture"));
                JsonObject picture = O("Id", nextId++, "Name", r.S("name") ?? "", "RoomId", r.S("roomid") ?? "", "Description", r.S("description") ?? "", "Picture", path, "Thumb", path);
                p.Pictures.Add(picture);
                return Pick(picture, PictureKeys);
            });
            On("DeleteEffectPicture", true, r =>
            {
                Plan p = plans.Find(x => x.Owner == r.User && x.Pictures.Exists(i => Int(i["Id"]) == r.I("id")));
                if (p == null)
                    throw Fail(6, "图片不存在");
                p.Pictures.RemoveAll(i => Int(i["Id"]) == r.I("id"));
                return new JsonObject();
            });
            On("ModifyEffectPicture", true, r =>
            {
                JsonObject picture = plans.Where(x => x.Owner == r.User).SelectMany(x => x.Pictures).FirstOrDefault(i => Int(i["Id"]) == r.I("id"));
                if (picture == null)
                    throw Fail(6, "图片不存在");
                picture["Name"] = r.S("name") ?? "";
                picture["Description"] = r.S("description") ?? "";
                return new JsonObject();
            });
            On("ApplyHousePlanCover", true, r =>
            {
                Plan p = Own(r, r.S("planid"));
                JsonObject picture = p.Pictures.Find(i => Int(i["Id"]) == r.I("pictureid"));
                if (picture == null)
                    throw Fail(6, "图片不存在");
                p.Info["Thumb"] = Str(picture["Thumb"]);
                p.Cover = true;
                return new JsonObject();
            });
            On("UploadPanoramaPicture", true, r =>
            {
                string[] names = { "right", "left", "up", "down", "front", "back" };
                if (names.Any(n => r.B(n) == null))
                    throw Fail(9, "全景图缺少画面");
                string id = (nextId++).ToString();
                panoramas[id] = O("Name", r.S("name") ?? "", "PlanId", r.S("planid"), "RoomId", r.S("roomid"), "Description", r.S("description"), "Position", r.S("position"), "Angle", r.S("angle"),
                    "Faces", A(names.Select(n => (JsonNode)Save("panorama/" + id, r.B(n)))), "Picture", r.B("picture") == null ? "" : Save("panorama/" + id, r.B("picture")));
                return O("Link", Url + "Panorama/" + id, "QRCode", "");
            });
            On("GetGallerys", true, r =>
            {
                Func<Plan, string> style = p => Str(Objects(seed["Styles"]).Where(s => Int(s["Id"]) == Int(p.Info["StyleId"])).Select(s => s["Name"]).FirstOrDefault()) ?? "";
                return A(plans.Where(p => p.Owner == r.User && !p.Info["Removed"].GetValue<bool>() && p.Pictures.Count > 0)
                    .Select(p => O("Name", p.Info["Name"], "Layout", p.Info["HouseLayout"], "Style", style(p), "Pictures", A(p.Pictures.Select(x => Pick(x, PictureKeys))))));
            });
            On("ModifyPersonalHouseLayout", true, r =>
            {
                JsonObject layout = r.User.Layouts.Find(l => Int(l["Id"]) == r.I("id") && r.I("id") > 0);
                if (layout == null)
                    r.User.Layouts.Add(layout = O("Id", nextId++));
                string picture = r.B("picturefile") != null ? Save("layout", r.B("picturefile"), r.S("picturesuffix")) : r.S("picture") ?? "";
                layout["Name"] = r.S("name") ?? "";
                layout["Area"] = r.F("area");
                layout["Layout"] = Layout(r.I("roomnum"), r.I("hallnum"), r.I("washroom"), r.I("kitchennum"));
                layout["Thumb"] = picture;
                layout["EstateId"] = r.I("estateid");
                layout["Plan"] = ReadJson(r.B("houseplan"));
                return new JsonObject();
            });
            On("GetDecoList", true, r =>
            {
                Plan p = Own(r, r.S("id"));
                if (r.I("rebuild") != 0)
                    p.Deco = BuildDeco(p, p.Deco == null ? "" : Str(p.Deco["BindOrderNum"]));
                return DecoOf(p).DeepClone();
            });
            On("SubmitDecoList", true, r =>
            {
                Plan p = Own(r, r.S("id"));
                JsonNode deco = ReadJson(r.B("decosdata"));
                if (!(deco is JsonObject))
                    throw Fail(7, "清单数据无效");
                deco["BindOrderNum"] = p.Deco == null ? "" : Str(p.Deco["BindOrderNum"]);
                p.Deco = deco.AsObject();
                return new JsonObject();
            });
            On("OrderDecoList", true, r =>
            {
                DecoOf(Own(r, r.S("id")))["BindOrderNum"] = r.S("ordernum") ?? "";
                return new JsonObject();
            });
            On("DownloadDecoList", true, r =>
            {
                Plan p = Own(r, r.S("id"));
                string name = (string.IsNullOrEmpty(Str(p.Info["Name"])) ? Str(p.Info["Id"]) : Str(p.Info["Name"])) + "-装修清单.csv";
                string path = Save("decolist", Encoding.UTF8.GetBytes(DecoCsv(Str(p.Info["Name"]), DecoOf(p))), "csv");
                return O("Name", name, "Link", FileLink(path));
            });
        }
    }
}
