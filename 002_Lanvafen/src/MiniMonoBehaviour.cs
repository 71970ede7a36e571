/// <summary>
/// Runs the coroutines of classes that are not MonoBehaviours.
/// </summary>
public class MiniMonoBehaviour : MJSingleton<MiniMonoBehaviour>
{
}
