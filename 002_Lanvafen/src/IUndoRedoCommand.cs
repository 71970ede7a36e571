/// <summary>
/// 可恢复命令
/// </summary>
public interface IUndoRedoCommand
{
    /// <summary>
    /// 取消执行
    /// </summary>
    void UnExecuteCommand();

    /// <summary>
    /// 重做
    /// </summary>
    void ReExecuteCommand();
}
