/*
 * Gathers RoomDeco and PublicDeco lists under one bound order number, which is kept as a string.
 */
using System.Collections.Generic;

namespace Lanvafen.MelvoVio.Models
{
    /// <summary>
    /// 装修清单
    /// </summary>
    public class DecoList
    {
        #region 属性

        string bindordernum;
        /// <summary>
        /// Both lists are null, not empty, on a new instance.
        /// </summary>
        List<RoomDeco> roomdecos;
        List<PublicDeco> publicdecos;

        public string BindOrderNum { get { return bindordernum; } set { bindordernum = value; } }
        public List<RoomDeco> RoomDecos { get { return roomdecos; } set { roomdecos = value; } }
        public List<PublicDeco> PublicDecos { get { return publicdecos; } set { publicdecos = value; } }
        #endregion
    }
}
