/*
 * Holds the settings as strings: flags for the whole config, categories and cities, the latest
 * version, picture and bundle paths and a purchase link, plus role and plan access lists.
 */
using System.Collections.Generic;

namespace Lanvafen.MelvoVio.Models
{
    /// <summary>
    /// 服务端配置
    /// </summary>
    public class Config
    {
        #region 属性

        /// <summary>
        /// These flags are plain strings; nothing in this class compares or parses them.
        /// </summary>
        string flag;
        string categoryflag;
        string cityflag;
        /// <summary>
        /// A string too, so any version comparison is left to whoever reads it.
        /// </summary>
        string latestversion;
        string picturepath;
        string bundlepath;
        string purchaselink;
        /// <summary>
        /// Both lists stay null until assigned; PlanAccessLevels holds AccessLevel id and name
        /// pairs.
        /// </summary>
        List<Role> roles;
        List<AccessLevel> planaccesslevels;

        public string Flag { get { return flag; } set { flag = value; } }
        public string CategoryFlag { get { return categoryflag; } set { categoryflag = value; } }
        public string CityFlag { get { return cityflag; } set { cityflag = value; } }
        public string LatestVersion { get { return latestversion; } set { latestversion = value; } }
        public string PicturePath { get { return picturepath; } set { picturepath = value; } }
        public string BundlePath { get { return bundlepath; } set { bundlepath = value; } }
        public string PurchaseLink { get { return purchaselink; } set { purchaselink = value; } }
        public List<Role> Roles { get { return roles; } set { roles = value; } }
        public List<AccessLevel> PlanAccessLevels { get { return planaccesslevels; } set { planaccesslevels = value; } }
        #endregion
    }
}
