/*
 * Upgrade notice record: release notes, an address, a version string, and flags for forced and
 * beta upgrades, all plain properties.
 */
using System;

namespace Lanvafen.MelvoVio.Models
{
    public class UpgradeNote
    {
        #region 属性

        string releasenotes;
        string address;
        string version;
        bool force;
        bool betaversion;

        public string ReleaseNotes { get { return releasenotes; } set { releasenotes = value; } }
        public string Address { get { return address; } set { address = value; } }
        /// <summary>
        /// Version is a string, so any comparison with the running version is left to the caller.
        /// </summary>
        public string Version { get { return version; } set { version = value; } }
        public bool Force { get { return force; } set { force = value; } }
        public bool BetaVersion { get { return betaversion; } set { betaversion = value; } }
        #endregion
    }
}
