/*
 * Wraps one shared Http.MJAPIHelper instance behind static methods, each of which posts one
 * request to a named server path and hands the typed reply to a callback. Init creates and binds
 * that instance once, and every other member dereferences it, so Init has to run before any of
 * them. Each endpoint builds its address with GetUrl, hands ConvertToDic a comma-separated key
 * string followed by the values in the same order, and calls Post<T> with the result type the
 * callback expects. DoWaiting, ProgressAction and AccessToken change fields on the shared
 * instance, so what they set is shared by all callers rather than tied to one call.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Lanvafen.MelvoVio
{
    /// <summary>
    /// Adds no request logic of its own: every endpoint defers to the inherited Post, GetUrl,
    /// ConvertToDic and Bind, and the class only supplies paths, key names and result types.
    /// </summary>
    public class APIHelper : Http.MJAPIHelper
    {
        /// <summary>
        /// The single instance every static member works through. It stays null until Init runs,
        /// and any other member called before then dereferences null and throws a
        /// NullReferenceException.
        /// </summary>
        static APIHelper helper;

        /// <summary>
        /// Does no setup itself. An instance made directly with this constructor is not bound and
        /// is not the one the static members use; Init is the path that yields a usable helper.
        /// </summary>
        public APIHelper()
        {

        }

        /// <summary>
        /// Only the first call takes effect. A later call with a different url, key or deviceId is
        /// skipped silently by the null check, so switching servers at run time has no effect
        /// through this method.
        /// </summary>
        public static void Init(string url, string key, string deviceId)
        {
            // Makes initialization idempotent: helper is assigned once, and Bind and projectname
            // are applied only on that same first pass.
            if (helper == null)
            {
                helper = new APIHelper();
                // The three values go straight to the inherited Bind. This deviceId is separate
                // from the deviceid field that GetConfig and Feedback send with each request, so
                // the two can differ.
                helper.Bind(url, key, deviceId);
                // Set right after Bind, and only on the first Init, to a fixed literal that no
                // caller can override through this class.
                helper.projectname = "FangHeZi";
            }
        }

        /// <summary>
        /// Sets a flag on the shared instance and nothing here ever resets it, so once called it
        /// stays true for every later request made through this class.
        /// </summary>
        public static void DoWaiting()
        {
            helper.doWaiting = true;
        }

        /// <summary>
        /// Replaces any handler set before, since the field holds one action; passing null clears
        /// it. Because helper is shared, the handler belongs to all requests, not to the next one
        /// only.
        /// </summary>
        public static void ProgressAction(System.Action<float, float> onProgress)
        {
            helper.onProgress = onProgress;
        }

        /// <summary>
        /// Reads and writes the token on the shared instance. Login and Register hand their
        /// AuthInfo to the callback and store nothing, so this setter is the only place in this
        /// class where the token changes.
        /// </summary>
        public static string AccessToken
        {
            get
            {
                return helper.accessToken;
            }
            set
            {
                helper.accessToken = value;
            }
        }


        /// <summary>
        /// Sends eight fields, among them a per-call deviceid separate from the one given to Init,
        /// and an int usetime that ConvertToDic receives as a number rather than a string.
        /// </summary>
        public static void GetConfig(string flag, string platform, string version, string model, string deviceid, int usetime, string uversion, string channel, System.Action<Models.Config, Http.HTTPStatus> callback)
		{
			// The lambda is the pattern every endpoint repeats: it forwards data and status
			// unchanged and skips the call when callback is null, so a caller may pass null to
			// send a request and ignore the reply.
			helper.Post<Models.Config>(helper.GetUrl("Api/GetConfig"), (data, status) => {
				if (callback != null)
					callback (data, status);
			}, false, helper.ConvertToDic ("flag,platform,version,model,deviceid,usetime,uversion,channel", flag,platform,version,model,deviceid,usetime,uversion,channel));
		}

		/// <summary>
		/// ConvertToDic(null) is the form used when a request carries no fields; the same call
		/// appears in every endpoint without parameters.
		/// </summary>
		public static void GetCategoryConfig(System.Action<Models.CategoryConfig, Http.HTTPStatus> callback)
		{
			helper.Post<Models.CategoryConfig>(helper.GetUrl("Api/GetCategoryConfig"), (data, status) => {
				if (callback != null)
					callback (data, status);
			}, false, helper.ConvertToDic (null));
		}

		/// <summary>
		/// The only field is the int type, passed as given; no range check is made here.
		/// </summary>
		public static void GetContentConfig(int type, System.Action<Models.ContentConfig, Http.HTTPStatus> callback)
		{
			helper.Post<Models.ContentConfig>(helper.GetUrl("Api/GetContentConfig"), (data, status) => {
				if (callback != null)
					callback (data, status);
			}, false, helper.ConvertToDic ("type", type));
		}

		/// <summary>
		/// Asks Post for a List&lt;Models.City&gt; instead of a single model, so the callback
		/// receives the whole list in one call.
		/// </summary>
		public static void GetCitys(System.Action<List<Models.City>, Http.HTTPStatus> callback)
		{
			helper.Post<List<Models.City>>(helper.GetUrl("Api/GetCitys"), (list, status) => {
				if (callback != null)
					callback (list, status);
			}, false, helper.ConvertToDic (null));
		}

        /// <summary>
        /// Sends condition and stacktrace as plain strings together with version and platform. The
        /// third argument is false, and a null callback is allowed.
        /// </summary>
        public static void ReportLog(string condition, string stacktrace, string version, string platform, System.Action<Models.Empty, Http.HTTPStatus> callback)
		{
			helper.Post<Models.Empty>(helper.GetUrl("Api/ReportLog"), (data, status) => {
				if (callback != null)
					callback (data, status);
			}, false, helper.ConvertToDic ("condition,stacktrace,version,platform", condition,stacktrace,version,platform));
		}

		/// <summary>
		/// Posts raw bytes with a suffix to the bound base address. UploadGoodsFile reaches the
		/// same shape of request with a caller-supplied address instead.
		/// </summary>
		public static void UploadFile(byte[] file, string suffix, System.Action<Models.FileURL, Http.HTTPStatus> callback)
		{
			helper.Post<Models.FileURL>(helper.GetUrl("Api/UploadFile"), (data, status) => {
				if (callback != null)
					callback (data, status);
			}, false, helper.ConvertToDic ("file,suffix", file,suffix));
		}

		/// <summary>
		/// Latitude and longitude travel as strings, so any number formatting is the caller's job;
		/// the reply is a single City, not a list.
		/// </summary>
		public static void GetLocation(string latitude, string longitude, System.Action<Models.City, Http.HTTPStatus> callback)
		{
			helper.Post<Models.City>(helper.GetUrl("Api/GetLocation"), (data, status) => {
				if (callback != null)
					callback (data, status);
			}, false, helper.ConvertToDic ("latitude,longitude", latitude,longitude));
		}

		/// <summary>
		/// The four keys line up by position with cityid, estatename, curpage and pagesize; no
		/// paging values are defaulted or checked here.
		/// </summary>
		public static void GetEstates(int cityid, string estatename, int curpage, int pagesize, System.Action<Models.Estates, Http.HTTPStatus> callback)
		{
			helper.Post<Models.Estates>(helper.GetUrl("Api/GetEstates"), (data, status) => {
				if (callback != null)
					callback (data, status);
			}, false, helper.ConvertToDic ("cityid,estatename,curpage,pagesize", cityid,estatename,curpage,pagesize));
		}

		/// <summary>
		/// Takes an int estateid and returns a list of full layouts; GetSimpleHouseLayouts adds a
		/// keyword and returns a lighter model.
		/// </summary>
		public static void GetHouseLayouts(int estateid, System.Action<List<Models.HouseLayout>, Http.HTTPStatus> callback)
		{
			helper.Post<List<Models.HouseLayout>>(helper.GetUrl("Api/GetHouseLayouts"), (list, status) => {
				if (callback != null)
					callback (list, status);
			}, false, helper.ConvertToDic ("estateid", estateid));
		}

		/// <summary>
		/// The keyword is sent as given, and a null keyword is still handed to ConvertToDic like
		/// any other value.
		/// </summary>
		public static void GetSimpleHouseLayouts(int estateid, string keyword, System.Action<List<Models.SimpleHouseLayout>, Http.HTTPStatus> callback)
		{
			helper.Post<List<Models.SimpleHouseLayout>>(helper.GetUrl("Api/GetSimpleHouseLayouts"), (list, status) => {
				if (callback != null)
					callback (list, status);
			}, false, helper.ConvertToDic ("estateid,keyword", estateid,keyword));
		}

		/// <summary>
		/// Takes an int id and returns HousePlanInfo, while GetHouseLayoutPlan below takes a string
		/// id and returns HousePlan, so the two ids are not interchangeable at the call site.
		/// </summary>
		public static void GetHouseLayoutPlanInfo(int id, System.Action<Models.HousePlanInfo, Http.HTTPStatus> callback)
		{
			helper.Post<Models.HousePlanInfo>(helper.GetUrl("Api/GetHouseLayoutPlanInfo"), (data, status) => {
				if (callback != null)
					callback (data, status);
			}, false, helper.ConvertToDic ("id", id));
		}

		/// <summary>
		/// Uses a string id and the HousePlan result type, the same as GetDesignWorkPlan and
		/// GetHousePlan.
		/// </summary>
		public static void GetHouseLayoutPlan(string id, System.Action<Models.HousePlan, Http.HTTPStatus> callback)
		{
			helper.Post<Models.HousePlan>(helper.GetUrl("Api/GetHouseLayoutPlan"), (data, status) => {
				if (callback != null)
					callback (data, status);
			}, false, helper.ConvertToDic ("id", id));
		}

		/// <summary>
		/// Ten keys are paired by position with ten values, so a new filter has to go in at the
		/// same place in both the key string and the value list.
		/// </summary>
		public static void GetDesignWorks(int estateid, int styleid, int minarea, int maxarea, int layout, string withroom, string keyword, int curpage, int pagesize, int layoutid, System.Action<Models.DesignWorks, Http.HTTPStatus> callback)
		{
			helper.Post<Models.DesignWorks>(helper.GetUrl("Api/GetDesignWorks"), (data, status) => {
				if (callback != null)
					callback (data, status);
			}, false, helper.ConvertToDic ("estateid,styleid,minarea,maxarea,layout,withroom,keyword,curpage,pagesize,layoutid", estateid,styleid,minarea,maxarea,layout,withroom,keyword,curpage,pagesize,layoutid));
		}

		/// <summary>
		/// Returns DesignWorkInfo for one int id, with the third argument false like every call
		/// before GetUserInfo except GetGoodsItems.
		/// </summary>
		public static void GetDesignWork(int id, System.Action<Models.DesignWorkInfo, Http.HTTPStatus> callback)
		{
			helper.Post<Models.DesignWorkInfo>(helper.GetUrl("Api/GetDesignWork"), (data, status) => {
				if (callback != null)
					callback (data, status);
			}, false, helper.ConvertToDic ("id", id));
		}

		/// <summary>
		/// Shares the HousePlanInfo result type with GetHouseLayoutPlanInfo, but posts to a
		/// different path.
		/// </summary>
		public static void GetDesignWorkPlanInfo(int id, System.Action<Models.HousePlanInfo, Http.HTTPStatus> callback)
		{
			helper.Post<Models.HousePlanInfo>(helper.GetUrl("Api/GetDesignWorkPlanInfo"), (data, status) => {
				if (callback != null)
					callback (data, status);
			}, false, helper.ConvertToDic ("id", id));
		}

		/// <summary>
		/// Returns every comment for the work as a list; this call has no paging fields.
		/// </summary>
		public static void GetDesignWorkComments(int id, System.Action<List<Models.Comment>, Http.HTTPStatus> callback)
		{
			helper.Post<List<Models.Comment>>(helper.GetUrl("Api/GetDesignWorkComments"), (list, status) => {
				if (callback != null)
					callback (list, status);
			}, false, helper.ConvertToDic ("id", id));
		}

		/// <summary>
		/// Pairs with GetDesignWorkPlanInfo but takes a string id and yields a HousePlan.
		/// </summary>
		public static void GetDesignWorkPlan(string id, System.Action<Models.HousePlan, Http.HTTPStatus> callback)
		{
			helper.Post<Models.HousePlan>(helper.GetUrl("Api/GetDesignWorkPlan"), (data, status) => {
				if (callback != null)
					callback (data, status);
			}, false, helper.ConvertToDic ("id", id));
		}

		/// <summary>
		/// Same keyword, curpage and pagesize shape as GetCompanys and GetDesigners; only the path
		/// and result type differ.
		/// </summary>
		public static void GetModelRooms(string keyword, int curpage, int pagesize, System.Action<Models.ModelRooms, Http.HTTPStatus> callback)
		{
			helper.Post<Models.ModelRooms>(helper.GetUrl("Api/GetModelRooms"), (data, status) => {
				if (callback != null)
					callback (data, status);
			}, false, helper.ConvertToDic ("keyword,curpage,pagesize", keyword,curpage,pagesize));
		}

		/// <summary>
		/// Posts the same three fields as GetModelRooms to a different path and returns a Companys
		/// result.
		/// </summary>
		public static void GetCompanys(string keyword, int curpage, int pagesize, System.Action<Models.Companys, Http.HTTPStatus> callback)
		{
			helper.Post<Models.Companys>(helper.GetUrl("Api/GetCompanys"), (data, status) => {
				if (callback != null)
					callback (data, status);
			}, false, helper.ConvertToDic ("keyword,curpage,pagesize", keyword,curpage,pagesize));
		}

		/// <summary>
		/// Third of the three calls with the keyword and paging shape, returning a Designers
		/// result.
		/// </summary>
		public static void GetDesigners(string keyword, int curpage, int pagesize, System.Action<Models.Designers, Http.HTTPStatus> callback)
		{
			helper.Post<Models.Designers>(helper.GetUrl("Api/GetDesigners"), (data, status) => {
				if (callback != null)
					callback (data, status);
			}, false, helper.ConvertToDic ("keyword,curpage,pagesize", keyword,curpage,pagesize));
		}

		/// <summary>
		/// Lists brands for one category with the third argument false, whereas SearchBrand takes
		/// the same category plus a keyword and passes true.
		/// </summary>
		public static void GetBrands(int category, System.Action<List<Models.Brand>, Http.HTTPStatus> callback)
		{
			helper.Post<List<Models.Brand>>(helper.GetUrl("Api/GetBrands"), (list, status) => {
				if (callback != null)
					callback (list, status);
			}, false, helper.ConvertToDic ("category", category));
		}

		/// <summary>
		/// The five keys follow the parameter order exactly, with keyword placed between pagesize
		/// and colorid.
		/// </summary>
		public static void GetMaterialItems(int categoryid, int curpage, int pagesize, string keyword, int colorid, System.Action<Models.MaterialItems, Http.HTTPStatus> callback)
		{
			helper.Post<Models.MaterialItems>(helper.GetUrl("Api/GetMaterialItems"), (data, status) => {
				if (callback != null)
					callback (data, status);
			}, false, helper.ConvertToDic ("categoryid,curpage,pagesize,keyword,colorid", categoryid,curpage,pagesize,keyword,colorid));
		}

		/// <summary>
		/// The key "secondevel" is sent exactly as spelled. The parameter name may change, but the
		/// text in the key string is what the server receives. A signed-in account's token goes along,
		/// so that the server lists that account's private goods to it.
		/// </summary>
		public static void GetGoodsItems(int firstlevel, int secondevel, int thirdlevel, int curpage, int pagesize, string keyword, int styleid, int colorid, int brandid, int isprivate, int tag, System.Action<Models.GoodsItems, Http.HTTPStatus> callback)
		{
			// The only request before GetUserInfo whose third argument to Post is true.
			helper.Post<Models.GoodsItems>(helper.GetUrl("Api/GetGoodsItems"), (data, status) => {
				if (callback != null)
					callback (data, status);
			}, true, helper.ConvertToDic ("firstlevel,secondevel,thirdlevel,curpage,pagesize,keyword,styleid,colorid,brandid,isprivate,tag", firstlevel,secondevel,thirdlevel,curpage,pagesize,keyword,styleid,colorid,brandid,isprivate,tag));
		}

		/// <summary>
		/// Looks up one goods item by int id; the third argument is false, unlike
		/// GetOwnGoodsDetail.
		/// </summary>
		public static void GetGoodsDetail(int id, System.Action<Models.GoodsDetail, Http.HTTPStatus> callback)
		{
			helper.Post<Models.GoodsDetail>(helper.GetUrl("Api/GetGoodsDetail"), (data, status) => {
				if (callback != null)
					callback (data, status);
			}, false, helper.ConvertToDic ("id", id));
		}

		/// <summary>
		/// Reuses the GoodsItems result type of GetGoodsItems, so both replies can be handled by
		/// the same list code.
		/// </summary>
		public static void GetSimilarGoodsItems(int id, int curpage, int pagesize, System.Action<Models.GoodsItems, Http.HTTPStatus> callback)
		{
			helper.Post<Models.GoodsItems>(helper.GetUrl("Api/GetSimilarGoodsItems"), (data, status) => {
				if (callback != null)
					callback (data, status);
			}, false, helper.ConvertToDic ("id,curpage,pagesize", id,curpage,pagesize));
		}

		/// <summary>
		/// Sandbox is an int sent as given alongside platform and version; the reply is an
		/// UpgradeNote.
		/// </summary>
		public static void CheckForUpdates(string platform, string version, int sandbox, System.Action<Models.UpgradeNote, Http.HTTPStatus> callback)
		{
			helper.Post<Models.UpgradeNote>(helper.GetUrl("Api/CheckForUpdates"), (data, status) => {
				if (callback != null)
					callback (data, status);
			}, false, helper.ConvertToDic ("platform,version,sandbox", platform,version,sandbox));
		}

		/// <summary>
		/// Carries the picture as bytes together with text fields and its own deviceid, with the
		/// third argument false.
		/// </summary>
		public static void Feedback(string detail, byte[] picture, string contact, string deviceid, System.Action<Models.Empty, Http.HTTPStatus> callback)
		{
			helper.Post<Models.Empty>(helper.GetUrl("Api/Feedback"), (data, status) => {
				if (callback != null)
					callback (data, status);
			}, false, helper.ConvertToDic ("detail,picture,contact,deviceid", detail,picture,contact,deviceid));
		}

		/// <summary>
		/// Sends only the phone and an int type; what type selects is left to the server.
		/// </summary>
		public static void ApplyAuthCode(string phone, int type, System.Action<Models.Empty, Http.HTTPStatus> callback)
		{
			helper.Post<Models.Empty>(helper.GetUrl("Api/ApplyAuthCode"), (data, status) => {
				if (callback != null)
					callback (data, status);
			}, false, helper.ConvertToDic ("phone,type", phone,type));
		}

		/// <summary>
		/// Password and authcode are both always sent, even when one is null. The AuthInfo reply
		/// goes to the callback and is not stored, so AccessToken stays unchanged here.
		/// </summary>
		public static void Login(string phone, string password, string authcode, System.Action<Models.AuthInfo, Http.HTTPStatus> callback)
		{
			helper.Post<Models.AuthInfo>(helper.GetUrl("Api/Login"), (data, status) => {
				if (callback != null)
					callback (data, status);
			}, false, helper.ConvertToDic ("phone,password,authcode", phone,password,authcode));
		}

		/// <summary>
		/// Sent with the third argument false and identifies the account by phone plus authcode
		/// instead of by the current session.
		/// </summary>
		public static void ModifyPassword(string authcode, string newpassword, string phone, System.Action<Models.Empty, Http.HTTPStatus> callback)
		{
			helper.Post<Models.Empty>(helper.GetUrl("Api/ModifyPassword"), (data, status) => {
				if (callback != null)
					callback (data, status);
			}, false, helper.ConvertToDic ("authcode,newpassword,phone", authcode,newpassword,phone));
		}

		/// <summary>
		/// Like Login, returns AuthInfo to the callback without writing AccessToken.
		/// </summary>
		public static void Register(string name, string phone, string password, string authcode, System.Action<Models.AuthInfo, Http.HTTPStatus> callback)
		{
			helper.Post<Models.AuthInfo>(helper.GetUrl("Api/Register"), (data, status) => {
				if (callback != null)
					callback (data, status);
			}, false, helper.ConvertToDic ("name,phone,password,authcode", name,phone,password,authcode));
		}

		/// <summary>
		/// From here to the end of the class every request passes true as the third argument to
		/// Post.
		/// </summary>
		public static void GetUserInfo(System.Action<Models.User, Http.HTTPStatus> callback)
		{
			helper.Post<Models.User>(helper.GetUrl("Api/GetUserInfo"), (data, status) => {
				if (callback != null)
					callback (data, status);
			}, true, helper.ConvertToDic (null));
		}

		/// <summary>
		/// Sends the new avatar as raw bytes under the key newavatar.
		/// </summary>
		public static void ModifyAvatar(byte[] newavatar, System.Action<Models.Empty, Http.HTTPStatus> callback)
		{
			helper.Post<Models.Empty>(helper.GetUrl("Api/ModifyAvatar"), (data, status) => {
				if (callback != null)
					callback (data, status);
			}, true, helper.ConvertToDic ("newavatar", newavatar));
		}

		/// <summary>
		/// Sends only the new name; the account is not named in the fields.
		/// </summary>
		public static void ModifyNickname(string newname, System.Action<Models.Empty, Http.HTTPStatus> callback)
		{
			helper.Post<Models.Empty>(helper.GetUrl("Api/ModifyNickname"), (data, status) => {
				if (callback != null)
					callback (data, status);
			}, true, helper.ConvertToDic ("newname", newname));
		}

		/// <summary>
		/// The confirmation is sent under the key code, unlike the authcode key used by Login and
		/// ModifyPassword.
		/// </summary>
		public static void ModifyPhone(string newphone, string code, System.Action<Models.Empty, Http.HTTPStatus> callback)
		{
			helper.Post<Models.Empty>(helper.GetUrl("Api/ModifyPhone"), (data, status) => {
				if (callback != null)
					callback (data, status);
			}, true, helper.ConvertToDic ("newphone,code", newphone,code));
		}

		/// <summary>
		/// Includeremoved is an int passed through unchanged.
		/// </summary>
		public static void GetHousePlans(int includeremoved, System.Action<List<Models.HousePlanInfo>, Http.HTTPStatus> callback)
		{
			helper.Post<List<Models.HousePlanInfo>>(helper.GetUrl("Api/GetHousePlans"), (list, status) => {
				if (callback != null)
					callback (list, status);
			}, true, helper.ConvertToDic ("includeremoved", includeremoved));
		}

		/// <summary>
		/// One generic call in which ids, action and value are all free strings; how several ids
		/// are joined into one string is up to the caller and the server.
		/// </summary>
		public static void ActionsHousePlan(string ids, string action, string value, System.Action<Models.Empty, Http.HTTPStatus> callback)
		{
			helper.Post<Models.Empty>(helper.GetUrl("Api/ActionsHousePlan"), (data, status) => {
				if (callback != null)
					callback (data, status);
			}, true, helper.ConvertToDic ("ids,action,value", ids,action,value));
		}

		public static void ModifyHousePlan(string id, int cityid, string name, int estateId, string estatename, int houselayoutid, string houselayoutname, string innerarea, int styleid, string picture, string scale, string description, int roomnum, int hallnum, int washroom, int kitchennum, int accesslevel, int cost, byte[] unitplan, string tag, System.Action<Models.Empty, Http.HTTPStatus> callback)
		{
			helper.Post<Models.Empty>(helper.GetUrl("Api/ModifyHousePlan"), (data, status) => {
				if (callback != null)
					callback (data, status);
			}, true, helper.ConvertToDic ("id,cityid,name,estateId,estatename,houselayoutid,houselayoutname,innerarea,styleid,picture,scale,description,roomnum,hallnum,washroom,kitchennum,accesslevel,cost,unitplan,tag", id,cityid,name,estateId,estatename,houselayoutid,houselayoutname,innerarea,styleid,picture,scale,description,roomnum,hallnum,washroom,kitchennum,accesslevel,cost,unitplan,tag));
		}

		/// <summary>
		/// Takes a string id plus flag and an int syncgoods, and returns the full HousePlan.
		/// </summary>
		public static void GetHousePlan(string id, string flag, int syncgoods, System.Action<Models.HousePlan, Http.HTTPStatus> callback)
		{
			helper.Post<Models.HousePlan>(helper.GetUrl("Api/GetHousePlan"), (data, status) => {
				if (callback != null)
					callback (data, status);
			}, true, helper.ConvertToDic ("id,flag,syncgoods", id,flag,syncgoods));
		}

		/// <summary>
		/// Returns a list of EffectPicture, the same type UploadEffectPicture returns for one
		/// picture.
		/// </summary>
		public static void GetHousePlanGallery(string id, System.Action<List<Models.EffectPicture>, Http.HTTPStatus> callback)
		{
			helper.Post<List<Models.EffectPicture>>(helper.GetUrl("Api/GetHousePlanGallery"), (list, status) => {
				if (callback != null)
					callback (list, status);
			}, true, helper.ConvertToDic ("id", id));
		}

		/// <summary>
		/// Sends the plan body as bytes under houseplan along with id and flag.
		/// </summary>
		public static void SubmitHousePlan(string id, string flag, byte[] houseplan, System.Action<Models.Empty, Http.HTTPStatus> callback)
		{
			helper.Post<Models.Empty>(helper.GetUrl("Api/SubmitHousePlan"), (data, status) => {
				if (callback != null)
					callback (data, status);
			}, true, helper.ConvertToDic ("id,flag,houseplan", id,flag,houseplan));
		}

		/// <summary>
		/// The caller supplies newid together with sourceid; the reply is the HousePlanInfo of the
		/// copy.
		/// </summary>
		public static void CopyHousePlan(string sourceid, string newid, System.Action<Models.HousePlanInfo, Http.HTTPStatus> callback)
		{
			helper.Post<Models.HousePlanInfo>(helper.GetUrl("Api/CopyHousePlan"), (data, status) => {
				if (callback != null)
					callback (data, status);
			}, true, helper.ConvertToDic ("sourceid,newid", sourceid,newid));
		}

		/// <summary>
		/// Returns a DecoListFile, whereas GetDecoList returns a DecoList model for the same string
		/// id.
		/// </summary>
		public static void DownloadDecoList(string id, System.Action<Models.DecoListFile, Http.HTTPStatus> callback)
		{
			helper.Post<Models.DecoListFile>(helper.GetUrl("Api/DownloadDecoList"), (data, status) => {
				if (callback != null)
					callback (data, status);
			}, true, helper.ConvertToDic ("id", id));
		}

		/// <summary>
		/// Uploads the list as raw bytes under decosdata.
		/// </summary>
		public static void SubmitDecoList(string id, byte[] decosdata, System.Action<Models.Empty, Http.HTTPStatus> callback)
		{
			helper.Post<Models.Empty>(helper.GetUrl("Api/SubmitDecoList"), (data, status) => {
				if (callback != null)
					callback (data, status);
			}, true, helper.ConvertToDic ("id,decosdata", id,decosdata));
		}

		/// <summary>
		/// Rebuild is an int passed as given next to the id.
		/// </summary>
		public static void GetDecoList(string id, int rebuild, System.Action<Models.DecoList, Http.HTTPStatus> callback)
		{
			helper.Post<Models.DecoList>(helper.GetUrl("Api/GetDecoList"), (data, status) => {
				if (callback != null)
					callback (data, status);
			}, true, helper.ConvertToDic ("id,rebuild", id,rebuild));
		}

		/// <summary>
		/// Sends ordernum as a string alongside the plan id.
		/// </summary>
		public static void OrderDecoList(string id, string ordernum, System.Action<Models.Empty, Http.HTTPStatus> callback)
		{
			helper.Post<Models.Empty>(helper.GetUrl("Api/OrderDecoList"), (data, status) => {
				if (callback != null)
					callback (data, status);
			}, true, helper.ConvertToDic ("id,ordernum", id,ordernum));
		}

		/// <summary>
		/// Deletes by int id, while upload and edit calls for pictures identify the room and plan
		/// by string.
		/// </summary>
		public static void DeleteEffectPicture(int id, System.Action<Models.Empty, Http.HTTPStatus> callback)
		{
			helper.Post<Models.Empty>(helper.GetUrl("Api/DeleteEffectPicture"), (data, status) => {
				if (callback != null)
					callback (data, status);
			}, true, helper.ConvertToDic ("id", id));
		}
		
		/// <summary>
		/// Five keys in parameter order; the image travels as bytes and the rest as strings.
		/// </summary>
		public static void UploadEffectPicture(string roomid, string name, byte[] picture, string description, string planid, System.Action<Models.EffectPicture, Http.HTTPStatus> callback)
		{
			helper.Post<Models.EffectPicture>(helper.GetUrl("Api/UploadEffectPicture"), (data, status) => {
				if (callback != null)
					callback (data, status);
			}, true, helper.ConvertToDic ("roomid,name,picture,description,planid", roomid,name,picture,description,planid));
		}

		/// <summary>
		/// Six face images plus a picture go as separate byte arrays whose keys follow the
		/// parameter order, so swapping two arguments swaps those faces on the server.
		/// </summary>
		public static void UploadPanoramaPicture(byte[] right, byte[] left, byte[] up, byte[] down, byte[] front, byte[] back, string planid, string roomid, string name, string description, string position, string angle, byte[] picture, System.Action<Models.PanoramaPicture, Http.HTTPStatus> callback)
		{
			helper.Post<Models.PanoramaPicture>(helper.GetUrl("Api/UploadPanoramaPicture"), (data, status) => {
				if (callback != null)
					callback (data, status);
			}, true, helper.ConvertToDic ("right,left,up,down,front,back,planid,roomid,name,description,position,angle,picture", right,left,up,down,front,back,planid,roomid,name,description,position,angle,picture));
		}

		/// <summary>
		/// Only name and description change; the picture bytes are not sent again.
		/// </summary>
		public static void ModifyEffectPicture(int id, string name, string description, System.Action<Models.Empty, Http.HTTPStatus> callback)
		{
			helper.Post<Models.Empty>(helper.GetUrl("Api/ModifyEffectPicture"), (data, status) => {
				if (callback != null)
					callback (data, status);
			}, true, helper.ConvertToDic ("id,name,description", id,name,description));
		}

		/// <summary>
		/// All ids travel in one string under the key ids.
		/// </summary>
		public static void OrderEffectPicture(string ids, System.Action<Models.Empty, Http.HTTPStatus> callback)
		{
			helper.Post<Models.Empty>(helper.GetUrl("Api/OrderEffectPicture"), (data, status) => {
				if (callback != null)
					callback (data, status);
			}, true, helper.ConvertToDic ("ids", ids));
		}

		/// <summary>
		/// Links a plan, by string id, to a picture, by int id.
		/// </summary>
		public static void ApplyHousePlanCover(string planid, int pictureid, System.Action<Models.Empty, Http.HTTPStatus> callback)
		{
			helper.Post<Models.Empty>(helper.GetUrl("Api/ApplyHousePlanCover"), (data, status) => {
				if (callback != null)
					callback (data, status);
			}, true, helper.ConvertToDic ("planid,pictureid", planid,pictureid));
		}

		/// <summary>
		/// Deletes by string id, matching the id type of the other plan calls.
		/// </summary>
		public static void DeleteHousePlan(string id, System.Action<Models.Empty, Http.HTTPStatus> callback)
		{
			helper.Post<Models.Empty>(helper.GetUrl("Api/DeleteHousePlan"), (data, status) => {
				if (callback != null)
					callback (data, status);
			}, true, helper.ConvertToDic ("id", id));
		}

		/// <summary>
		/// Takes no fields and returns a list of Gallery.
		/// </summary>
		public static void GetGallerys(System.Action<List<Models.Gallery>, Http.HTTPStatus> callback)
		{
			helper.Post<List<Models.Gallery>>(helper.GetUrl("Api/GetGallerys"), (list, status) => {
				if (callback != null)
					callback (list, status);
			}, true, helper.ConvertToDic (null));
		}

		/// <summary>
		/// Sends only the work id, with no field saying whether to add or remove.
		/// </summary>
		public static void FavoriteDesignWork(int id, System.Action<Models.Empty, Http.HTTPStatus> callback)
		{
			helper.Post<Models.Empty>(helper.GetUrl("Api/FavoriteDesignWork"), (data, status) => {
				if (callback != null)
					callback (data, status);
			}, true, helper.ConvertToDic ("id", id));
		}

		/// <summary>
		/// Returns HousePlanInfo items, the same type as GetHousePlans.
		/// </summary>
		public static void GetFavoriteHousePlans(System.Action<List<Models.HousePlanInfo>, Http.HTTPStatus> callback)
		{
			helper.Post<List<Models.HousePlanInfo>>(helper.GetUrl("Api/GetFavoriteHousePlans"), (list, status) => {
				if (callback != null)
					callback (list, status);
			}, true, helper.ConvertToDic (null));
		}

		/// <summary>
		/// Like FavoriteDesignWork, sends a single int id and nothing else.
		/// </summary>
		public static void FavoriteGoods(int id, System.Action<Models.Empty, Http.HTTPStatus> callback)
		{
			helper.Post<Models.Empty>(helper.GetUrl("Api/FavoriteGoods"), (data, status) => {
				if (callback != null)
					callback (data, status);
			}, true, helper.ConvertToDic ("id", id));
		}

		/// <summary>
		/// Reuses the GoodsItems result and the keyword and paging shape of the other list calls.
		/// </summary>
		public static void GetFavoriteGoodsItems(string keyword, int curpage, int pagesize, System.Action<Models.GoodsItems, Http.HTTPStatus> callback)
		{
			helper.Post<Models.GoodsItems>(helper.GetUrl("Api/GetFavoriteGoodsItems"), (data, status) => {
				if (callback != null)
					callback (data, status);
			}, true, helper.ConvertToDic ("keyword,curpage,pagesize", keyword,curpage,pagesize));
		}

		/// <summary>
		/// Each image goes both as a string field and as bytes with its own suffix, so both members
		/// of each pair are sent even when one of them is null.
		/// </summary>
		public static void ModifyPersonalHouseLayout(int id, int estateid, string name, string referpicture, byte[] referpicturefile, string refersuffix, string picture, byte[] picturefile, string picturesuffix, string area, int roomnum, int hallnum, int washroom, int kitchennum, string scale, byte[] houseplan, System.Action<Models.Empty, Http.HTTPStatus> callback)
		{
			helper.Post<Models.Empty>(helper.GetUrl("Api/ModifyPersonalHouseLayout"), (data, status) => {
				if (callback != null)
					callback (data, status);
			}, true, helper.ConvertToDic ("id,estateid,name,referpicture,referpicturefile,refersuffix,picture,picturefile,picturesuffix,area,roomnum,hallnum,washroom,kitchennum,scale,houseplan", id,estateid,name,referpicture,referpicturefile,refersuffix,picture,picturefile,picturesuffix,area,roomnum,hallnum,washroom,kitchennum,scale,houseplan));
		}

		/// <summary>
		/// Same int estateid and result type as GetHouseLayouts, but posted to a different path.
		/// </summary>
		public static void GetPersonalHouseLayouts(int estateid, System.Action<List<Models.HouseLayout>, Http.HTTPStatus> callback)
		{
			helper.Post<List<Models.HouseLayout>>(helper.GetUrl("Api/GetPersonalHouseLayouts"), (list, status) => {
				if (callback != null)
					callback (list, status);
			}, true, helper.ConvertToDic ("estateid", estateid));
		}

		/// <summary>
		/// Replyid is sent as given next to the content; the reply is the created Comment.
		/// </summary>
		public static void CommentDesignWork(int id, string content, int replyid, System.Action<Models.Comment, Http.HTTPStatus> callback)
		{
			helper.Post<Models.Comment>(helper.GetUrl("Api/CommentDesignWork"), (data, status) => {
				if (callback != null)
					callback (data, status);
			}, true, helper.ConvertToDic ("id,content,replyid", id,content,replyid));
		}

		/// <summary>
		/// Deletes one comment by int id.
		/// </summary>
		public static void DeleteDesignWorkComment(int id, System.Action<Models.Empty, Http.HTTPStatus> callback)
		{
			helper.Post<Models.Empty>(helper.GetUrl("Api/DeleteDesignWorkComment"), (data, status) => {
				if (callback != null)
					callback (data, status);
			}, true, helper.ConvertToDic ("id", id));
		}

		/// <summary>
		/// Both ID images go as bytes next to the text fields, nine keys in parameter order.
		/// </summary>
		public static void ApplyDesignerCert(string realname, string servedareas, int workingyears, string styleids, string idnumber, byte[] idfrontal, byte[] idnegative, int type, string location, System.Action<Models.Empty, Http.HTTPStatus> callback)
		{
			helper.Post<Models.Empty>(helper.GetUrl("Api/ApplyDesignerCert"), (data, status) => {
				if (callback != null)
					callback (data, status);
			}, true, helper.ConvertToDic ("realname,servedareas,workingyears,styleids,idnumber,idfrontal,idnegative,type,location", realname,servedareas,workingyears,styleids,idnumber,idfrontal,idnegative,type,location));
		}

		/// <summary>
		/// Nine keys in parameter order, with the licence image as bytes.
		/// </summary>
		public static void ApplyEnterpriseCert(string companyname, string contact, string contactphone, int established, int companysize, string servedareas, string introduction, byte[] businesslicense, int type, System.Action<Models.Empty, Http.HTTPStatus> callback)
		{
			helper.Post<Models.Empty>(helper.GetUrl("Api/ApplyEnterpriseCert"), (data, status) => {
				if (callback != null)
					callback (data, status);
			}, true, helper.ConvertToDic ("companyname,contact,contactphone,established,companysize,servedareas,introduction,businesslicense,type", companyname,contact,contactphone,established,companysize,servedareas,introduction,businesslicense,type));
		}

		/// <summary>
		/// Takes no fields; the reply is a DesignerCert.
		/// </summary>
		public static void GetDesignerCert(System.Action<Models.DesignerCert, Http.HTTPStatus> callback)
		{
			helper.Post<Models.DesignerCert>(helper.GetUrl("Api/GetDesignerCert"), (data, status) => {
				if (callback != null)
					callback (data, status);
			}, true, helper.ConvertToDic (null));
		}

		/// <summary>
		/// The counterpart of GetDesignerCert, returning an EnterpriseCert.
		/// </summary>
		public static void GetEnterpriseCert(System.Action<Models.EnterpriseCert, Http.HTTPStatus> callback)
		{
			helper.Post<Models.EnterpriseCert>(helper.GetUrl("Api/GetEnterpriseCert"), (data, status) => {
				if (callback != null)
					callback (data, status);
			}, true, helper.ConvertToDic (null));
		}

		/// <summary>
		/// For both the material and its picture, sends the string field, the file bytes and the
		/// suffix.
		/// </summary>
		public static void AddMaterial(int id, string name, int category, int colortype, string material, byte[] materialfile, string materialsuffix, string picture, byte[] picturefile, string picturesuffix, int autobuild, System.Action<Models.OwnMaterialDetail, Http.HTTPStatus> callback)
		{
			helper.Post<Models.OwnMaterialDetail>(helper.GetUrl("Api/AddMaterial"), (data, status) => {
				if (callback != null)
					callback (data, status);
			}, true, helper.ConvertToDic ("id,name,category,colortype,material,materialfile,materialsuffix,picture,picturefile,picturesuffix,autobuild", id,name,category,colortype,material,materialfile,materialsuffix,picture,picturefile,picturesuffix,autobuild));
		}

		/// <summary>
		/// Eighteen keys in parameter order; length, width and height go as ints, and the model and
		/// picture follow the same string, bytes and suffix pattern as AddMaterial.
		/// </summary>
		public static void AddGoods(int id, string name, string categorys, int styleid, int colortype, int length, int width, int height, string model, byte[] modelfile, string modelsuffix, string picture, byte[] picturefile, string picturesuffix, int autobuild, int brandid, string tags, int accesslevel, System.Action<Models.OwnGoodsDetail, Http.HTTPStatus> callback)
		{
			helper.Post<Models.OwnGoodsDetail>(helper.GetUrl("Api/AddGoods"), (data, status) => {
				if (callback != null)
					callback (data, status);
			}, true, helper.ConvertToDic ("id,name,categorys,styleid,colortype,length,width,height,model,modelfile,modelsuffix,picture,picturefile,picturesuffix,autobuild,brandid,tags,accesslevel", id,name,categorys,styleid,colortype,length,width,height,model,modelfile,modelsuffix,picture,picturefile,picturesuffix,autobuild,brandid,tags,accesslevel));
		}

		/// <summary>
		/// Several goods ids travel in one string under ids.
		/// </summary>
		public static void DeleteGoods(string ids, System.Action<Models.Empty, Http.HTTPStatus> callback)
		{
			helper.Post<Models.Empty>(helper.GetUrl("Api/DeleteGoods"), (data, status) => {
				if (callback != null)
					callback (data, status);
			}, true, helper.ConvertToDic ("ids", ids));
		}

		/// <summary>
		/// The only call that hands GetUrl a caller-supplied url along with the path, so this
		/// request can go to a host other than the one bound in Init.
		/// </summary>
		public static void UploadGoodsFile(string url, byte[] file, string suffix, System.Action<Models.FileURL, Http.HTTPStatus> callback)
		{
			helper.Post<Models.FileURL>(helper.GetUrl(url, "Api/UploadGoodsFile"), (data, status) => {
				if (callback != null)
					callback (data, status);
			}, true, helper.ConvertToDic ("file,suffix", file,suffix));
		}

		/// <summary>
		/// Unlike GetGoodsDetail, this call passes true as the third argument and returns
		/// OwnGoodsDetail.
		/// </summary>
		public static void GetOwnGoodsDetail(int id, System.Action<Models.OwnGoodsDetail, Http.HTTPStatus> callback)
		{
			helper.Post<Models.OwnGoodsDetail>(helper.GetUrl("Api/GetOwnGoodsDetail"), (data, status) => {
				if (callback != null)
					callback (data, status);
			}, true, helper.ConvertToDic ("id", id));
		}

		/// <summary>
		/// Returns the same OwnMaterialDetail type that AddMaterial returns.
		/// </summary>
		public static void GetOwnMaterialDetail(int id, System.Action<Models.OwnMaterialDetail, Http.HTTPStatus> callback)
		{
			helper.Post<Models.OwnMaterialDetail>(helper.GetUrl("Api/GetOwnMaterialDetail"), (data, status) => {
				if (callback != null)
					callback (data, status);
			}, true, helper.ConvertToDic ("id", id));
		}

		/// <summary>
		/// Takes no fields and returns a list of OwnBrand.
		/// </summary>
		public static void GetOwnBrands(System.Action<List<Models.OwnBrand>, Http.HTTPStatus> callback)
		{
			helper.Post<List<Models.OwnBrand>>(helper.GetUrl("Api/GetOwnBrands"), (list, status) => {
				if (callback != null)
					callback (list, status);
			}, true, helper.ConvertToDic (null));
		}

		/// <summary>
		/// Removes a brand by int id.
		/// </summary>
		public static void RemoveBrand(int id, System.Action<Models.Empty, Http.HTTPStatus> callback)
		{
			helper.Post<Models.Empty>(helper.GetUrl("Api/RemoveBrand"), (data, status) => {
				if (callback != null)
					callback (data, status);
			}, true, helper.ConvertToDic ("id", id));
		}

		/// <summary>
		/// Uses the same category key as GetBrands, plus a keyword.
		/// </summary>
		public static void SearchBrand(int category, string keyword, System.Action<List<Models.Brand>, Http.HTTPStatus> callback)
		{
			helper.Post<List<Models.Brand>>(helper.GetUrl("Api/SearchBrand"), (list, status) => {
				if (callback != null)
					callback (list, status);
			}, true, helper.ConvertToDic ("category,keyword", category,keyword));
		}

		/// <summary>
		/// Sends the category together with the brand id.
		/// </summary>
		public static void ApplyForBrand(int category, int brandid, System.Action<Models.Empty, Http.HTTPStatus> callback)
		{
			helper.Post<Models.Empty>(helper.GetUrl("Api/ApplyForBrand"), (data, status) => {
				if (callback != null)
					callback (data, status);
			}, true, helper.ConvertToDic ("category,brandid", category,brandid));
		}

		/// <summary>
		/// The logo goes as bytes, and both level lists go as single strings.
		/// </summary>
		public static void CreateBrand(string name, byte[] logo, string firstlevelids, string secondlevelids, System.Action<Models.Empty, Http.HTTPStatus> callback)
		{
			helper.Post<Models.Empty>(helper.GetUrl("Api/CreateBrand"), (data, status) => {
				if (callback != null)
					callback (data, status);
			}, true, helper.ConvertToDic ("name,logo,firstlevelids,secondlevelids", name,logo,firstlevelids,secondlevelids));
		}

		/// <summary>
		/// Returns the created TagItem, the same type that GetTags lists.
		/// </summary>
		public static void AddTag(string name, System.Action<Models.TagItem, Http.HTTPStatus> callback)
		{
			helper.Post<Models.TagItem>(helper.GetUrl("Api/AddTag"), (data, status) => {
				if (callback != null)
					callback (data, status);
			}, true, helper.ConvertToDic ("name", name));
		}

		/// <summary>
		/// Deletes a tag by int id.
		/// </summary>
		public static void DeleteTag(int id, System.Action<Models.Empty, Http.HTTPStatus> callback)
		{
			helper.Post<Models.Empty>(helper.GetUrl("Api/DeleteTag"), (data, status) => {
				if (callback != null)
					callback (data, status);
			}, true, helper.ConvertToDic ("id", id));
		}

		/// <summary>
		/// Renames a tag by id.
		/// </summary>
		public static void ModifyTag(int id, string name, System.Action<Models.Empty, Http.HTTPStatus> callback)
		{
			helper.Post<Models.Empty>(helper.GetUrl("Api/ModifyTag"), (data, status) => {
				if (callback != null)
					callback (data, status);
			}, true, helper.ConvertToDic ("id,name", id,name));
		}

		/// <summary>
		/// Takes no fields and returns a list of TagItem.
		/// </summary>
		public static void GetTags(System.Action<List<Models.TagItem>, Http.HTTPStatus> callback)
		{
			helper.Post<List<Models.TagItem>>(helper.GetUrl("Api/GetTags"), (list, status) => {
				if (callback != null)
					callback (list, status);
			}, true, helper.ConvertToDic (null));
		}

		/// <summary>
		/// Returns a list of Friend for the keyword.
		/// </summary>
		public static void SearchUser(string keyword, System.Action<List<Models.Friend>, Http.HTTPStatus> callback)
		{
			helper.Post<List<Models.Friend>>(helper.GetUrl("Api/SearchUser"), (list, status) => {
				if (callback != null)
					callback (list, status);
			}, true, helper.ConvertToDic ("keyword", keyword));
		}

		/// <summary>
		/// Identifies the other account by a string userid.
		/// </summary>
		public static void AddFriend(string userid, System.Action<Models.Empty, Http.HTTPStatus> callback)
		{
			helper.Post<Models.Empty>(helper.GetUrl("Api/AddFriend"), (data, status) => {
				if (callback != null)
					callback (data, status);
			}, true, helper.ConvertToDic ("userid", userid));
		}

		/// <summary>
		/// Takes no fields and returns a list of Friend.
		/// </summary>
		public static void GetPendingFriends(System.Action<List<Models.Friend>, Http.HTTPStatus> callback)
		{
			helper.Post<List<Models.Friend>>(helper.GetUrl("Api/GetPendingFriends"), (list, status) => {
				if (callback != null)
					callback (list, status);
			}, true, helper.ConvertToDic (null));
		}

		/// <summary>
		/// Isaccess is an int sent next to the userid.
		/// </summary>
		public static void ProcessFriend(string userid, int isaccess, System.Action<Models.Empty, Http.HTTPStatus> callback)
		{
			helper.Post<Models.Empty>(helper.GetUrl("Api/ProcessFriend"), (data, status) => {
				if (callback != null)
					callback (data, status);
			}, true, helper.ConvertToDic ("userid,isaccess", userid,isaccess));
		}

		/// <summary>
		/// Removes a friend by string userid.
		/// </summary>
		public static void DeleteFriend(string userid, System.Action<Models.Empty, Http.HTTPStatus> callback)
		{
			helper.Post<Models.Empty>(helper.GetUrl("Api/DeleteFriend"), (data, status) => {
				if (callback != null)
					callback (data, status);
			}, true, helper.ConvertToDic ("userid", userid));
		}

		/// <summary>
		/// Same result type as GetPendingFriends, but a different path.
		/// </summary>
		public static void GetFriends(System.Action<List<Models.Friend>, Http.HTTPStatus> callback)
		{
			helper.Post<List<Models.Friend>>(helper.GetUrl("Api/GetFriends"), (list, status) => {
				if (callback != null)
					callback (list, status);
			}, true, helper.ConvertToDic (null));
		}

		/// <summary>
		/// Takes no fields and returns a list of Group.
		/// </summary>
		public static void GetGroups(System.Action<List<Models.Group>, Http.HTTPStatus> callback)
		{
			helper.Post<List<Models.Group>>(helper.GetUrl("Api/GetGroups"), (list, status) => {
				if (callback != null)
					callback (list, status);
			}, true, helper.ConvertToDic (null));
		}

		/// <summary>
		/// Users is one string, so several members must already be joined by the caller.
		/// </summary>
		public static void CreateGroup(string name, string users, System.Action<Models.Empty, Http.HTTPStatus> callback)
		{
			helper.Post<Models.Empty>(helper.GetUrl("Api/CreateGroup"), (data, status) => {
				if (callback != null)
					callback (data, status);
			}, true, helper.ConvertToDic ("name,users", name,users));
		}

		/// <summary>
		/// Same id and users shape as RemovedoutGroup, posted to a different path.
		/// </summary>
		public static void JoinGroup(string id, string users, System.Action<Models.Empty, Http.HTTPStatus> callback)
		{
			helper.Post<Models.Empty>(helper.GetUrl("Api/JoinGroup"), (data, status) => {
				if (callback != null)
					callback (data, status);
			}, true, helper.ConvertToDic ("id,users", id,users));
		}

		/// <summary>
		/// Sends no fields at all, not even a group id.
		/// </summary>
		public static void QuitGroup(System.Action<Models.Empty, Http.HTTPStatus> callback)
		{
			helper.Post<Models.Empty>(helper.GetUrl("Api/QuitGroup"), (data, status) => {
				if (callback != null)
					callback (data, status);
			}, true, helper.ConvertToDic (null));
		}

		/// <summary>
		/// Uses the same two keys as JoinGroup.
		/// </summary>
		public static void RemovedoutGroup(string id, string users, System.Action<Models.Empty, Http.HTTPStatus> callback)
		{
			helper.Post<Models.Empty>(helper.GetUrl("Api/RemovedoutGroup"), (data, status) => {
				if (callback != null)
					callback (data, status);
			}, true, helper.ConvertToDic ("id,users", id,users));
		}

		/// <summary>
		/// Sends no fields and leaves AccessToken on the shared instance unchanged.
		/// </summary>
		public static void Logout(System.Action<Models.Empty, Http.HTTPStatus> callback)
		{
			helper.Post<Models.Empty>(helper.GetUrl("Api/Logout"), (data, status) => {
				if (callback != null)
					callback (data, status);
			}, true, helper.ConvertToDic (null));
		}

		/// <summary>
		/// Takes no fields and returns a DesignerHome.
		/// </summary>
		public static void GetDesignerHome(System.Action<Models.DesignerHome, Http.HTTPStatus> callback)
		{
			helper.Post<Models.DesignerHome>(helper.GetUrl("Api/GetDesignerHome"), (data, status) => {
				if (callback != null)
					callback (data, status);
			}, true, helper.ConvertToDic (null));
		}

		/// <summary>
		/// Designsorder is passed as one string.
		/// </summary>
		public static void ModifyDesignerHome(string name, string profile, string concept, string designsorder, System.Action<Models.Empty, Http.HTTPStatus> callback)
		{
			helper.Post<Models.Empty>(helper.GetUrl("Api/ModifyDesignerHome"), (data, status) => {
				if (callback != null)
					callback (data, status);
			}, true, helper.ConvertToDic ("name,profile,concept,designsorder", name,profile,concept,designsorder));
		}

		/// <summary>
		/// Takes no fields and returns a list of BookingRecord.
		/// </summary>
		public static void GetBookingRecords(System.Action<List<Models.BookingRecord>, Http.HTTPStatus> callback)
		{
			helper.Post<List<Models.BookingRecord>>(helper.GetUrl("Api/GetBookingRecords"), (list, status) => {
				if (callback != null)
					callback (list, status);
			}, true, helper.ConvertToDic (null));
		}

		/// <summary>
		/// Sends only the remark for the given record id.
		/// </summary>
		public static void ModifyBookingRecord(int id, string remark, System.Action<Models.Empty, Http.HTTPStatus> callback)
		{
			helper.Post<Models.Empty>(helper.GetUrl("Api/ModifyBookingRecord"), (data, status) => {
				if (callback != null)
					callback (data, status);
			}, true, helper.ConvertToDic ("id,remark", id,remark));
		}

		/// <summary>
		/// Deletes a booking record by int id.
		/// </summary>
		public static void DeleteBookingRecord(int id, System.Action<Models.Empty, Http.HTTPStatus> callback)
		{
			helper.Post<Models.Empty>(helper.GetUrl("Api/DeleteBookingRecord"), (data, status) => {
				if (callback != null)
					callback (data, status);
			}, true, helper.ConvertToDic ("id", id));
		}
    }
}
