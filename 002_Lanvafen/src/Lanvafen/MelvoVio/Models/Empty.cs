namespace Lanvafen.MelvoVio.Models
{
    /// <summary>
    /// 无数据的返回结果
    /// </summary>
    public class Empty
    {
    }
}
