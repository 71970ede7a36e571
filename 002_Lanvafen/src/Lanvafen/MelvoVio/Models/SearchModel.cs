namespace Lanvafen.MelvoVio.Models
{
    /// <summary>
    /// 方案搜索条件
    /// </summary>
    public class SearchModel
    {
    }
}
