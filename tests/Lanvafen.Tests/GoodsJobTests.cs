using System;
using System.IO;
using System.Linq;
using System.Text.Json.Nodes;
using System.Text.RegularExpressions;
using Xunit;

namespace Lanvafen.Tests
{
    // Goods and brands, from the personal centre of a signed-in account, against the server stand-in.
    public class GoodsJobTests
    {
        /// <summary>
        /// Each path ends in '/' so a child's name can be appended directly. The goods, brand and
        /// apply views are clones under UIForward, while the edit view sits under UIBack.
        /// </summary>
        const string Forward = "UIRoot/UIForward/", Goods = Forward + "MyGoodView(Clone)/", Edit = "UIRoot/UIBack/EditModelView(Clone)/",
            Basic = Edit + "Panels/BasicInfoPanel/", Brands = Forward + "BrandManagerView(Clone)/", Apply = Forward + "BrandApplyView(Clone)/";

        // An account with time to use the app, its sign-in stored where the app keeps it; Start opens the personal centre.
        sealed class Session : JobSession
        {
            /// <summary>
            /// Signs in only. Tests seed the server between construction and Start, so the app
            /// already finds that data when it opens.
            /// </summary>
            public Session()
            {
                SignIn();
            }

            // From My goods' add button through the file browser to a model file made in the data folder.
            public void UploadModel()
            {
                // The steps run in order. The one-second wait lets the upload view open before its
                // Select button is clicked.
                Do("click " + Forward + "PurePersonalView(Clone)/Goods", "click " + Goods + "TopBar/AddGoodBtn", "wait 1", "click " + Forward + "UploadModelView(Clone)/Select");
                // Answers the file browser with chair.fbx, written into the data folder's models
                // directory with these bytes. Later picks in this file pass null for a file that
                // is already in place.
                Pick("models", "chair.fbx", new byte[] { 70, 66, 88 });
            }
        }

        /// <summary>
        /// Pulls the quoted value from each Name "..." entry in a show dump, in screen order.
        /// </summary>
        static string[] Names(string screen)
        {
            // Because '.' stops at a line break, each dumped line yields at most one name. For
            // example, Name "椅子8" gives 椅子8.
            return Regex.Matches(screen, "Name \"(.*)\"").Select(m => m.Groups[1].Value).ToArray();
        }

        [Fact]
        public void MyGoodsShowsTheCapacityPagesFiltersAndSearches()
        {
            using (Session s = new Session())
            {
                // The tag is created before the goods so the even-numbered chairs can refer to it
                // by name.
                s.Call("AddTag", "name", "北欧风");
                // Seeds ten chairs in category 101. Only the even-numbered ones (2, 4, 6, 8, 10)
                // carry the 北欧风 tag.
                for (int i = 1; i <= 10; i++)
                    s.Call("AddGoods", "name", "椅子" + i, "categorys", "101", "length", "50", "width", "50", "height", "90", "tags", i % 2 == 0 ? "北欧风" : "");
                s.Start();
                string screen = s.Do("click " + Forward + "PurePersonalView(Clone)/Goods", "show " + Goods);
                Assert.Contains("已上传<color=#1DBAFFFF>15</color>个物品,还可上传<color=#1DBAFFFF>185</color>个物品", screen);
                // The first page holds 12 of the 15 items.
                Assert.Equal(12, Names(screen).Length);
                // Scrolling down loads the next page.
                Assert.Equal(new[] { "椅子8", "椅子9", "椅子10" }, Names(s.Do("scroll " + Goods + "ScrollView -1", "show " + Goods + "ScrollView")).Skip(12));
                // A #n suffix picks among siblings with the same name; here it selects the fourth
                // category entry.
                screen = s.Do("click " + Goods + "TopBar/ClassifyBtn", "click " + Goods + "TopBar/ClassifyList/Grid/DropdownItemTemplate(Clone)#4", "show " + Goods);
                Assert.Equal(new[] { "水晶吊灯" }, Names(screen));
                // Going back to category entry #1 and picking tag #2 leaves only the chairs tagged
                // 北欧风.
                screen = s.Do("click " + Goods + "TopBar/ClassifyBtn", "click " + Goods + "TopBar/ClassifyList/Grid/DropdownItemTemplate(Clone)#1",
                    "click " + Goods + "TopBar/TagBtn", "click " + Goods + "TopBar/TagList/Grid/DropdownItemTemplate(Clone)#2", "show " + Goods);
                // The five even chairs come back in the order they were added.
                Assert.Equal(new[] { "椅子2", "椅子4", "椅子6", "椅子8", "椅子10" }, Names(screen));
                screen = s.Do("type " + Goods + "TopBar/SearchGoodInputField 沙发", "click " + Goods + "TopBar/SearchGoodBtn", "show " + Goods);
                Assert.Equal(new[] { "布艺沙发" }, Names(screen));
            }
        }

        [Fact]
        public void DeletingAGoodsItemRemovesItFromTheServer()
        {
            using (Session s = new Session())
            {
                s.Call("AddGoods", "name", "旧椅子", "categorys", "101", "length", "50", "width", "50", "height", "90");
                s.Start();
                // The search leaves a single card, so the unsuffixed GoodTemplate path reaches the
                // item to delete.
                string box = s.Do("click " + Forward + "PurePersonalView(Clone)/Goods", "type " + Goods + "TopBar/SearchGoodInputField 旧椅子", "click " + Goods + "TopBar/SearchGoodBtn",
                    "click " + Goods + "ScrollView/Content/Grid/GoodTemplate(Clone)/DeleteBtn", "show UIRoot/MessageBox");
                Assert.Contains("确定删除：旧椅子", box);
                // Confirming the box empties the list.
                Assert.Empty(Names(s.Do("click UIRoot/MessageBox/Action/True/Button", "show " + Goods + "ScrollView")));
                // The server also no longer finds the item.
                Assert.Equal(0, (int)s.Call("GetGoodsItems", "keyword", "旧椅子")["Count"]);
            }
        }

        [Fact]
        public void AnUploadedModelEditedInItsPanelsAndSavedIsListedInMyGoods()
        {
            using (Session s = new Session())
            {
                s.Start();
                s.UploadModel();
                // The Instance property is declared on the generic base type, so reflection goes
                // through BaseType. Using dynamic lets the test read the app's fields without
                // compile-time types.
                dynamic upload = s.Type("UploadModelManager").BaseType.GetProperty("Instance").GetValue(null);
                // The first model's name is kept so the test can check that it leaves the scene
                // after Reupload.
                string first = upload.model.name, screen = s.Do("click " + Edit + "RightBar/Reupload", "show UIRoot");
                Assert.Contains("UploadModelView(Clone)", screen);
                Assert.DoesNotContain("EditModelView", screen);
                // After reupload, the earlier model object no longer exists in the scene.
                Assert.Contains("no such active object", s.Do("show " + first));
                s.Do("click " + Forward + "UploadModelView(Clone)/Select");
                // Picks the same chair.fbx again; it was already written by UploadModel.
                s.Pick("models", "chair.fbx", null);
                // Saving with the name field empty is refused with a tip.
                Assert.Contains("名称不能为空！", s.Do("click " + Edit + "RightBar/Save", "show UIRoot/Tips"));
                string popup = Basic + "ClassifyPopup/Bg/";
                // Picks the first, first and second items of the three classify levels. It then
                // sets the model private and types its size in the order length, width, height.
                screen = s.Do("type " + Basic + "NameInputField 新椅子", "click " + Basic + "ClassifyBar/Modify", "click " + popup + "FirstLevelsBg/Grid/Item(Clone)#1",
                    "click " + popup + "SecondLevelsBg/Grid/Item(Clone)#1", "click " + popup + "ThirdLevelsBg/Grid/Item(Clone)#2", "click " + popup + "ConfirmBtn",
                    "click " + Basic + "AuthorityBar/Private", "type " + Basic + "LengthInputField 60", "type " + Basic + "WidthInputField 55", "type " + Basic + "HeighInputField 90", "show " + Basic);
                // Searching from ClassifyBar onward makes the Content match belong to that bar and
                // to no earlier control.
                Assert.Contains("Content \"家具-沙发-单人沙发\"", screen.Substring(screen.IndexOf("ClassifyBar")));
                Assert.DoesNotContain("ClassifyPopup", screen);
                screen = s.Do("click " + Edit + "RightBar/Orientation", "show " + Edit);
                Assert.Contains("AdjustOrientationPanel", screen);
                Assert.Contains("Length", screen);
                // The Orientation panel places an assist plane under the aider object.
                Assert.Contains("AssistPlane(Clone)", s.Do("show aider"));
                // The camera looks down on the model in the middle of the screen: a click on its top face lays that face on the floor.
                s.Do("mouse 980 560 down", "mouse 980 560 up", "wait 2");
                // A model lying upside down has its up vector pointing to y = -1.
                Assert.Equal(-1f, (float)upload.model.transform.up.y, 3);
                // The panels lie beside the right bar: a click on their controls leaves the model as it lies.
                s.Do("click " + Edit + "RightBar/BasicInfo", "click " + Basic + "AuthorityBar/Public", "click " + Basic + "AuthorityBar/Private", "wait 2");
                Assert.Equal(-1f, (float)upload.model.transform.up.y, 3);
                string lighting = Edit + "Panels/AddLightingPanel/";
                // Creating a spot light adds a lamp that carries its own axis handles.
                Assert.Contains("LampAxis(Clone)", s.Do("click " + Edit + "RightBar/Lighting", "click " + lighting + "Bg/Type/SpotLight", "click " + lighting + "CreateLight", "show Lamp(Clone)"));
                // A click on the new lamp (above the model) selects it for the range and angle typed; a drag on its x axis moves it.
                s.Do("mouse 966 540 down", "mouse 966 540 up", "type " + lighting + "Bg/Range/InputField 3", "type " + lighting + "Bg/Angle/InputField 60",
                    "mouse 1043 540 down", "mouse 1126 540 move", "mouse 1126 540 up");
                // EditModelManager exposes a static instance field, unlike the property used for
                // UploadModelManager.
                dynamic manager = s.Type("EditModelManager").GetField("instance").GetValue(null);
                // Finds the child named Light under the i-th lamp and calls GetComponent<Light> on
                // it through reflection. Light is only reachable through s.Type here.
                Func<int, dynamic> lightOf = i =>
                {
                    object light = manager.lightsList[i].transform.Find("Light").gameObject;
                    return light.GetType().GetMethod("GetComponent", Type.EmptyTypes).MakeGenericMethod(s.Type("UnityEngine.Light")).Invoke(light, null);
                };
                dynamic lamp = lightOf(0);
                Assert.Equal(3f, (float)lamp.range);
                Assert.Equal(60f, (float)lamp.spotAngle);
                // The drag leaves the lamp at about x = 1, checked to one decimal place.
                Assert.Equal(1f, (float)manager.lightsList[0].transform.position.x, 1);
                // A second spot light takes the angle shown, and the selected one keeps it.
                s.Do("click " + lighting + "CreateLight");
                // The new lamp takes the angle shown in the field, 60, rather than a default
                // value.
                Assert.Equal(60f, (float)lightOf(1).spotAngle);
                Assert.Equal(60f, (float)lamp.spotAngle);
                screen = s.Do("click " + Edit + "RightBar/ProductInfo", "type " + Edit + "Panels/ProductInfoPanel/ProductPriceInputField 200",
                    "type " + Edit + "Panels/ProductInfoPanel/CommissionRate 15", "show " + Edit + "Panels");
                // The commission is price times rate: 200 × 15% = 30元.
                Assert.Contains("Commission \"30元\"", screen);
                Assert.Contains("MaterialPanel", s.Do("click " + Edit + "RightBar/AddType", "show " + Edit + "Panels"));
                // Opened again after other panels, Orientation lays the clicked face (now the model's bottom) on the floor.
                s.Do("click " + Edit + "RightBar/Orientation", "mouse 980 560 down", "mouse 980 560 up", "wait 2");
                // After the first flip the clicked face is the bottom, so laying it down turns the
                // model upright again and up.y returns to 1.
                Assert.Equal(1f, (float)upload.model.transform.up.y, 3);
                // A drag across it turns it, snapped to a quarter turn.
                s.Do(new[] { "mouse 980 560 down" }.Concat(Enumerable.Range(1, 10).Select(i => "mouse " + (980 + 40 * i) + " 560 move")).Concat(new[] { "mouse 1380 560 up", "wait 1" }).ToArray());
                Assert.Equal(180f, (float)upload.model.transform.rotation.eulerAngles.y, 1);
                screen = s.Do("click " + Edit + "RightBar/Save", "wait 1", "show UIRoot");
                Assert.DoesNotContain("EditModelView", screen);
                Assert.Contains("MyGoodView(Clone)", screen);
                // Private, it is listed to its owner only.
                Assert.Contains("新椅子", Names(screen));
                // The public API is queried without the session, so the private item is not found
                // there.
                Assert.Equal(0, (int)PlayerTests.Post(s.Http, s.Api + "Api/GetGoodsItems", "keyword", "新椅子")["Count"]);
                // The owner's own search finds exactly one item, and its detail is fetched by that
                // item's id.
                JsonNode good = s.Call("GetOwnGoodsDetail", "id", s.Call("GetGoodsItems", "keyword", "新椅子")["Items"].AsArray().Single()["Id"].ToString());
                // Category 101 is the result of the three popup picks, whose path reads
                // 家具-沙发-单人沙发.
                Assert.Equal("101", (string)good["Categorys"]);
                Assert.Equal(new[] { 60, 55, 90 }, new[] { (int)good["Length"], (int)good["Width"], (int)good["Height"] });
                // Marking the item Private stores access level 2.
                Assert.Equal(2, (int)good["AccessLevel"]);
                Assert.Matches("^model/.+\\.lanvafen$", (string)good["Model"]);
            }
        }

        [Fact]
        public void APickedPartOfTheUploadedModelTakesANewAlphaAndTexture()
        {
            using (Session s = new Session())
            {
                s.Start();
                s.UploadModel();
                // Writes an image named wood.png next to the model so the base-texture pick can
                // find it.
                File.WriteAllBytes(Path.Combine(s.Data, "models", "wood.png"), Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAABQAAAAKCAIAAAA7N+mxAAAAFUlEQVR42mP4z8BANmIY1TyqmRACADFExzlExWpRAAAAAElFTkSuQmCC"));
                string panel = Edit + "Panels/AddTypePanel/MaterialPanel/";
                // The uploaded model stands in the middle of the screen.
                string screen = s.Do("click " + Edit + "RightBar/AddType", "mouse 960 540 down", "mouse 960 540 up", "show " + panel.TrimEnd('/'));
                // Before any edit, the panel shows full alpha and white.
                Assert.Contains("AlphaInput [255]", screen);
                Assert.Contains("BaseColorInput [#FFFFFFFF]", screen);
                s.Do("type " + panel + "AlphaInput 128", "click " + panel + "UploadBaseTexture");
                s.Pick("models", "wood.png", null);
                dynamic model = s.Type("UploadModelManager").BaseType.GetProperty("Instance").GetValue(null);
                model = model.model;
                dynamic material = ((object)model).GetType().GetMethod("GetComponent", Type.EmptyTypes).MakeGenericMethod(s.Type("UnityEngine.MeshRenderer")).Invoke(model, null).sharedMaterial;
                // The typed alpha 128 becomes 128 / 255, about 0.502.
                Assert.Equal(128 / 255f, (float)material.color.a, 3);
                // The texture read from wood.png is 20 pixels wide.
                Assert.Equal(20, (int)material.mainTexture.width);
                // A colour typed as the fields show it goes on the material, and on the colour button that seeds the palette.
                s.Do("type " + panel + "BaseColorInput #FF8000FF", "click " + panel + "SpecularCheck", "type " + panel + "SpecularColorInput #FF8000FF", "type " + panel + "Advanced/SelfLuminusInput #FF8000FF");
                foreach (string name in new[] { "_Color", "_SpecColor", "_EmissionColor" })
                    Assert.Equal(0.5f, (float)material.GetColor(name).g, 2);
                // Typing colours with an FF alpha leaves the alpha at the 128 set earlier.
                Assert.Equal(128 / 255f, (float)material.color.a, 3);
                // The palette shows the base colour as six hex digits, without alpha.
                Assert.Contains("HexColorValue [FF8000]", s.Do("click " + panel + "BaseColorBtn", "show " + Edit + "Panels/AddTypePanel/PalettePanel"));
                // A colour picked in the palette is read back from its field when an edit there ends.
                s.Do("type " + Edit + "Panels/AddTypePanel/PalettePanel/HexColorValue 804000", "click " + panel + "BaseColorInput", "click " + panel + "BaseColorBtn");
                Assert.Equal(0.25f, (float)material.color.g, 2);
            }
        }

        [Fact]
        public void TheTagPanelListsTheTagsAndAddsOne()
        {
            using (Session s = new Session())
            {
                s.Call("AddTag", "name", "北欧风");
                s.Start();
                s.UploadModel();
                // The tag seeded before Start appears in the popup.
                Assert.Contains("Content \"北欧风\"", s.Do("click " + Basic + "TagBar/Add", "show " + Basic + "TagPopup"));
                // Tag(Clone)#2 is the tag just typed, and it is picked before Confirm.
                string screen = s.Do("type " + Basic + "TagPopup/Content/InputField 舒适", "click " + Basic + "TagPopup/Content/Tag(Clone)#2", "click " + Basic + "TagPopup/Confirm", "show " + Basic + "TagBar");
                Assert.Contains("Content \"舒适\"", screen);
                // The server keeps the tags in the order they were made.
                Assert.Equal(new[] { "北欧风", "舒适" }, s.Call("GetTags").AsArray().Select(t => (string)t["Name"]));
            }
        }

        [Fact]
        public void EditingAGoodsItemsInfoSavesItOnTheServer()
        {
            using (Session s = new Session())
            {
                s.Call("AddGoods", "name", "旧椅子", "categorys", "101", "length", "50", "width", "50", "height", "90", "model", "model/chair.lanvafen");
                s.Call("AddGoods", "name", "旧桌子", "categorys", "102", "length", "120", "width", "60", "height", "75", "model", "model/desk.lanvafen");
                s.Call("AddTag", "name", "北欧风");
                s.Start();
                string info = Forward + "InfoHandleView(Clone)/ScrollView/Content/", picker = Forward + "InfoHandleView(Clone)/ScrollView/TagSelectView(Clone)/";
                // Opens the item's editor. It searches by name so that the single card's EditBtn
                // is the right one.
                Func<string, string> edit = name => s.Do("click " + Forward + "PurePersonalView(Clone)/Goods", "type " + Goods + "TopBar/SearchGoodInputField " + name, "click " + Goods + "TopBar/SearchGoodBtn",
                    "click " + Goods + "ScrollView/Content/Grid/GoodTemplate(Clone)/EditBtn", "wait 1", "show " + info);
                // An item opened and closed before leaves nothing behind in the next one opened.
                Assert.Contains("Name [旧桌子]", edit("旧桌子"));
                s.Do("click " + Forward + "InfoHandleView(Clone)/Close", "wait 1");
                string screen = edit("旧椅子");
                Assert.Contains("Name [旧椅子]", screen);
                Assert.Contains("Height [90]", screen);
                // A confirm with no tag picked leaves the picker to be opened again. A tag picked there shows among the item's tags, once
                // however often it is confirmed; each one typed after the picker's add button is made on the server once and can be picked there too.
                s.Do("click " + info + "Tags/Grid/TagItemOfInfoHandleView(Clone)/Add", "click " + picker + "ConfirmButton", "click " + picker + "CancelButton");
                // Each add-button press followed by typing makes one new tag: 舒适, then 温馨.
                screen = s.Do("click " + info + "Tags/Grid/TagItemOfInfoHandleView(Clone)/Add", "click " + picker + "ScrollView/Grid/TagItem(Clone)/AddTagButton", "type " + picker + "ScrollView/Grid/TagItem(Clone) 舒适",
                    "click " + picker + "ScrollView/Grid/TagItem(Clone)/AddTagButton", "type " + picker + "ScrollView/Grid/TagItem(Clone) 温馨", "show " + info + "Tags");
                // Typing a tag in the picker does not yet attach it to the item.
                Assert.DoesNotContain("温馨", screen);
                // Picks the first and third tags and confirms twice, to show that a repeated
                // confirm adds nothing.
                screen = s.Do("click " + picker + "ScrollView/Grid/TagOfTagSelectView(Clone)", "click " + picker + "ScrollView/Grid/TagOfTagSelectView(Clone)#3", "click " + picker + "ConfirmButton",
                    "click " + picker + "ConfirmButton", "click " + picker + "CancelButton", "show " + info + "Tags");
                // 北欧风 shows only once after the double confirm.
                Assert.Single(Regex.Matches(screen, "SelectText \"北欧风\""));
                Assert.Contains("SelectText \"温馨\"", screen);
                Assert.DoesNotContain("标签已存在", s.Do("show UIRoot/Tips"));
                // The two typed tags were created on the server once each, after the seeded one.
                Assert.Equal(new[] { "北欧风", "舒适", "温馨" }, s.Call("GetTags").AsArray().Select(t => (string)t["Name"]));
                screen = s.Do("type " + info + "Name 新椅子", "type " + info + "Height 95", "click " + info + "Submit", "wait 1", "show " + Forward);
                Assert.DoesNotContain("InfoHandleView", screen);
                JsonNode good = s.Call("GetOwnGoodsDetail", "id", s.Call("GetGoodsItems", "keyword", "新椅子")["Items"].AsArray().Single()["Id"].ToString());
                // Only the height typed here changes; length and width stay at 50.
                Assert.Equal(new[] { 50, 50, 95 }, new[] { (int)good["Length"], (int)good["Width"], (int)good["Height"] });
                // The item's tags are stored as one string joined by '_'.
                Assert.Equal("北欧风_温馨", (string)good["Tags"]);
                // Without a file pick, the model path stays as it was seeded.
                Assert.Equal("model/chair.lanvafen", (string)good["Model"]);
                // A model picked there is uploaded, and its file is the item's model from then on.
                s.Do("type " + Goods + "TopBar/SearchGoodInputField 新椅子", "click " + Goods + "TopBar/SearchGoodBtn", "click " + Goods + "ScrollView/Content/Grid/GoodTemplate(Clone)/EditBtn", "wait 1",
                    "click " + info + "SelectFile");
                s.Pick("models", "armchair.fbx", new byte[] { 1, 2, 3 });
                s.Do("click " + info + "Submit", "wait 1");
                // The new file gives the item a model path different from the seeded one.
                Assert.NotEqual("model/chair.lanvafen", (string)s.Call("GetOwnGoodsDetail", "id", s.Call("GetGoodsItems", "keyword", "新椅子")["Items"].AsArray().Single()["Id"].ToString())["Model"]);
            }
        }

        [Fact]
        public void TheBrandListShowsTheAccountsBrandsAndRemovesOne()
        {
            using (Session s = new Session())
            {
                // Seeds an application for brand 2 under category 102, which the list then shows
                // as 木语 under 桌几.
                s.Call("ApplyForBrand", "category", "102", "brandid", "2");
                s.Start();
                string screen = s.Do("click " + Forward + "PurePersonalView(Clone)/Avatar", "click " + Forward + "MyInfoView(Clone)/Content/Grid/BrandManager", "show " + Brands);
                Assert.Contains("BrandName \"木语\"", screen);
                Assert.Contains("SecondLevel \"桌几\"", screen);
                // An application made this way shows as under review.
                Assert.Contains("Status \"审核中\"", screen);
                // Removing the brand asks first; the True button confirms it.
                screen = s.Do("click " + Brands + "ScrollView/Content/Grid/BrandSingleItem(Clone)/RemoveButton", "click UIRoot/MessageBox/Action/True/Button", "show " + Brands);
                Assert.DoesNotContain("木语", screen);
                Assert.Empty(s.Call("GetOwnBrands").AsArray());
            }
        }

        [Fact]
        public void ApplyingForABrandInACategoryAddsItUnderReview()
        {
            using (Session s = new Session())
            {
                s.Start();
                // Picks the first second-level category under the first first-level item, then
                // types 舒 to search brands.
                string screen = s.Do("click " + Forward + "PurePersonalView(Clone)/Avatar", "click " + Forward + "MyInfoView(Clone)/Content/Grid/BrandManager",
                    "click " + Brands + "ScrollView/Content/ApplyButton", "click " + Apply + "Category/Add",
                    "click " + Apply + "BrandSelectView(Clone)/BrandSelectView/Grid/BrandSelectSingleItem(Clone)#1/SecondLevelButton(Clone)#1", "type " + Apply + "Brand 舒", "show " + Apply);
                Assert.Contains("Text \"家具 - 沙发\"", screen);
                // The search offers 舒居 for 舒.
                Assert.Contains("Result \"舒居\"", screen);
                // A brand picked under one category is not applied for under another picked after it.
                s.Do("click " + Apply + "SearchList/Backgroud/Result", "click " + Apply + "Category/Add",
                    "click " + Apply + "BrandSelectView(Clone)/BrandSelectView/Grid/BrandSelectSingleItem(Clone)#1/SecondLevelButton(Clone)#2", "wait 1", "click " + Apply + "Apply", "wait 1");
                // The brand picked under the earlier category is not applied for, so the account
                // has no brands.
                Assert.Empty(s.Call("GetOwnBrands").AsArray());
                // Picks the first category again and searches again, so the brand is chosen under
                // the category it will be applied for.
                s.Do("click " + Apply + "Category/Add", "click " + Apply + "BrandSelectView(Clone)/BrandSelectView/Grid/BrandSelectSingleItem(Clone)#1/SecondLevelButton(Clone)#1", "wait 1", "type " + Apply + "Brand 舒");
                screen = s.Do("click " + Apply + "SearchList/Backgroud/Result", "click " + Apply + "Apply", "wait 1", "show " + Forward);
                Assert.DoesNotContain("BrandApplyView", screen);
                Assert.Contains("BrandName \"舒居\"", screen);
                JsonNode brand = s.Call("GetOwnBrands").AsArray().Single();
                // The application is stored with second level 101 and brand 1, matching the 家具 -
                // 沙发 pick and 舒居.
                Assert.Equal(101, (int)brand["SecondLevelId"]);
                Assert.Equal(1, (int)brand["BrandId"]);
            }
        }

        [Fact]
        public void CreatingABrandAddsItToTheBrandsThatCanBeFound()
        {
            using (Session s = new Session())
            {
                s.Start();
                // From the apply view, Create opens the brand creation form.
                s.Do("click " + Forward + "PurePersonalView(Clone)/Avatar", "click " + Forward + "MyInfoView(Clone)/Content/Grid/BrandManager",
                    "click " + Brands + "ScrollView/Content/ApplyButton", "click " + Apply + "Create", "wait 1");
                string screen = s.Do("type " + Forward + "CreateBrandView(Clone)/Name 新品牌", "click " + Forward + "CreateBrandView(Clone)/Submit", "wait 1", "show " + Forward);
                Assert.DoesNotContain("CreateBrandView", screen);
                // Submitting the form closes it and returns to the apply view.
                Assert.Contains("BrandApplyView", screen);
                // The new brand can now be found by searching for its name.
                Assert.Equal("新品牌", (string)s.Call("SearchBrand", "keyword", "新品牌").AsArray().Single()["Name"]);
            }
        }
    }
}
