/// <summary>
/// Base of the scene managers (PlansManager, LightManager, HotKeyManager): the same lazy
/// Instance as Singleton, so ISingleton&lt;X&gt;.Instance and Singleton&lt;X&gt;.Instance are one
/// object.
/// </summary>
public class ISingleton<T> : Singleton<T> where T : class, new()
{
}
