/// <summary>
/// 操作类
/// </summary>
public interface ICommand
{

    /// <summary>
    /// 执行命令
    /// </summary>
    void ExecuteCommand();
}
