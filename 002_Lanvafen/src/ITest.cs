/// <summary>
/// Common shape of the test classes: Execute, OnGUI and Update entry points.
/// </summary>
public interface ITest
{
    void  Execute();
    void OnGUI();
    void Update();
}
