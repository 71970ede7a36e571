/*
 * Brand record with an id, logo, name, first- and second-level ids, a status code and a brand id,
 * all plain get/set properties.
 */
namespace Lanvafen.MelvoVio.Models
{
    public class OwnBrand
    {
        #region 属性

        int id;
        string logo;
        string name;
        int firstlevelid;
        int secondlevelid;
        /// <summary>
        /// Status is an int code whose values are not interpreted here.
        /// </summary>
        int status;
        /// <summary>
        /// BrandId is separate from Id, and nothing here links or checks the two.
        /// </summary>
        int brandid;

        public int Id { get { return id; } set { id = value; } }
        public string Logo { get { return logo; } set { logo = value; } }
        public string Name { get { return name; } set { name = value; } }
        public int FirstLevelId { get { return firstlevelid; } set { firstlevelid = value; } }
        public int SecondLevelId { get { return secondlevelid; } set { secondlevelid = value; } }
        public int Status { get { return status; } set { status = value; } }
        public int BrandId { get { return brandid; } set { brandid = value; } }

        #endregion
    }
}
