/*
 * An id with a free-text remark; a new record has id zero and a null remark.
 */
namespace Lanvafen.MelvoVio.Models
{
    /// <summary>
    /// 预约记录
    /// </summary>
    public class BookingRecord
    {
        #region 属性

        int id;
        string remark;

        public int Id { get { return id; } set { id = value; } }
        public string Remark { get { return remark; } set { remark = value; } }
        #endregion
    }
}
