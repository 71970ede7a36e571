/*
 * Bundles a plan's account id and optional password with its HousePlanInfo summary and HousePlan
 * detail, which together describe one saved plan.
 */
namespace Lanvafen.MelvoVio.Models
{
    public class HousePlanFile
    {
        #region 属性

        /// <summary>
        /// 消费品账号
        /// </summary>
        string designerid;
        /// <summary>
        /// 设计师可能有密码
        /// </summary>
        string password;
        /// <summary>
        /// 方案信息
        /// </summary>
        HousePlanInfo info;
        /// <summary>
        /// 方案详细
        /// </summary>
        HousePlan plan;

        public string DesignerId { get { return designerid; } set { designerid = value; } }
        public string Password { get { return password; } set { password = value; } }
        public HousePlanInfo Info { get { return info; } set { info = value; } }
        /// <summary>
        /// Info and Plan are separate objects, and nothing here keeps their ids in step.
        /// </summary>
        public HousePlan Plan { get { return plan; } set { plan = value; } }
        #endregion
    }
}
