/*
 * Data holder for one list line: a name, an amount with its unit, a price, a category, a remark
 * and a Hide flag.
 */
namespace Lanvafen.MelvoVio.Models
{
    /// <summary>
    /// 清单项
    /// </summary>
    public class PublicDecoItem
    {
        #region 属性

        int id;
        string name;
        /// <summary>
        /// Amount and Price are separate floats; this class computes no total, and float rounding
        /// applies to both.
        /// </summary>
        float amount;
        string unit;
        float price;
        string category;
        string remark;
        /// <summary>
        /// Hide defaults to false for a new item.
        /// </summary>
        bool hide;

        public int Id { get { return id; } set { id = value; } }
        public string Name { get { return name; } set { name = value; } }
        public float Amount { get { return amount; } set { amount = value; } }
        public string Unit { get { return unit; } set { unit = value; } }
        public float Price { get { return price; } set { price = value; } }
        public string Category { get { return category; } set { category = value; } }
        public string Remark { get { return remark; } set { remark = value; } }
        public bool Hide { get { return hide; } set { hide = value; } }
        #endregion
    }
}
