/*
 * Summary record for one design plan: visibility, pin and removal flags, city and estate, layout,
 * areas, style, scale, cost, description, timestamps, share link and tag. Each field is a private
 * store behind a get/set property with no validation, so the numeric codes noted on the fields are
 * kept only by convention. Modified is internal to the assembly. SimpleEnter creates an empty
 * instance, passes it with a parsed plan to HousePlanHelper.Create, and then reads its Id.
 */
namespace Lanvafen.MelvoVio.Models
{
    public class HousePlanInfo
    {
        #region 属性

        /// <summary>
        /// id
        /// </summary>
        string id;
        /// <summary>
        /// Internal change flag; no property here sets it, so callers must.
        /// </summary>
        bool modified;
        /// <summary>
        /// 视野 0 私有 1 公开
        /// </summary>
        int accesslevel;
        /// <summary>
        /// 置顶 0 不置顶 1 置顶
        /// </summary>
        int topped;
        /// <summary>
        /// 删除 1 删除 0未删除
        /// </summary>
        bool removed;
        /// <summary>
        /// 缩略图
        /// </summary>
        string thumb;
        /// <summary>
        /// 城市id
        /// </summary>
        int cityid;
        /// <summary>
        /// 方案名称
        /// </summary>
        string name;
        /// <summary>
        /// 楼盘Id
        /// </summary>
        int estateid;
        /// <summary>
        /// 楼盘名称
        /// </summary>
        string estatename;
        /// <summary>
        /// 户型Id
        /// </summary>
        int houselayoutid;
        /// <summary>
        /// 户型名称
        /// </summary>
        string houselayoutname;
        /// <summary>
        /// 户型面积
        /// </summary>
        string houselayout;
        /// <summary>
        /// 使用面积
        /// </summary>
        float innerarea;
        /// <summary>
        /// 风格id
        /// </summary>
        int styleid;
        /// <summary>
        /// 风格封面
        /// </summary>
        string picture;
        /// <summary>
        /// 样板间比例
        /// </summary>
        float scale;
        /// <summary>
        /// 平面图
        /// </summary>
        string unitplan;
        /// <summary>
        /// Cost is a whole number with no unit fixed here.
        /// </summary>
        int cost;
        /// <summary>
        /// 方案描述
        /// </summary>
        string description;
        /// <summary>
        /// 修改时间
        /// </summary>
        string modifytime;
        /// <summary>
        /// 构建时间
        /// </summary>
        string createtime;
        /// <summary>
        /// 分享链接
        /// </summary>
        string link;
        /// <summary>
        /// tag
        /// </summary>
        string tag;

        public string Id { get { return id; } set { id = value; } }
        internal bool Modified { get { return modified; } set { modified = value; } }
        /// <summary>
        /// AccessLevel is an int, so values other than 0 and 1 are accepted without complaint.
        /// </summary>
        public int AccessLevel { get { return accesslevel; } set { accesslevel = value; } }
        /// <summary>
        /// Topped is an int flag while Removed is a bool, so they are set differently: Topped = 1
        /// but Removed = true.
        /// </summary>
        public int Topped { get { return topped; } set { topped = value; } }
        public bool Removed { get { return removed; } set { removed = value; } }
        public string Thumb { get { return thumb; } set { thumb = value; } }
        public int CityId { get { return cityid; } set { cityid = value; } }
        public string Name { get { return name; } set { name = value; } }
        public int EstateId { get { return estateid; } set { estateid = value; } }
        public string EstateName { get { return estatename; } set { estatename = value; } }
        public int HouseLayoutId { get { return houselayoutid; } set { houselayoutid = value; } }
        public string HouseLayoutName { get { return houselayoutname; } set { houselayoutname = value; } }
        /// <summary>
        /// HouseLayout is a string even though its field comment names an area, so the value
        /// arrives as text; InnerArea is the float area.
        /// </summary>
        public string HouseLayout { get { return houselayout; } set { houselayout = value; } }
        public float InnerArea { get { return innerarea; } set { innerarea = value; } }
        public int StyleId { get { return styleid; } set { styleid = value; } }
        public string Picture { get { return picture; } set { picture = value; } }
        /// <summary>
        /// Scale is a raw float with no range check; zero is stored as is.
        /// </summary>
        public float Scale { get { return scale; } set { scale = value; } }
        public string UnitPlan { get { return unitplan; } set { unitplan = value; } }
        public int Cost { get { return cost; } set { cost = value; } }
        public string Description { get { return description; } set { description = value; } }
        /// <summary>
        /// ModifyTime and CreateTime are plain strings with no date parsing or checks. Comparing
        /// them as text orders them correctly only if their format sorts that way.
        /// </summary>
        public string ModifyTime { get { return modifytime; } set { modifytime = value; } }
        public string CreateTime { get { return createtime; } set { createtime = value; } }
        public string Link { get { return link; } set { link = value; } }
        public string Tag { get { return tag; } set { tag = value; } }

        #endregion
    }
}
