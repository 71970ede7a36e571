/*
 * Lazily creates one shared T on the first Instance read, with no locking. The protected
 * constructor runs Init for subclasses and throws if an instance already exists, so any later
 * construction of T fails. The first construction passes because the instance is assigned only
 * after the constructor returns.
 */
using UnityEngine;

public class Singleton<T> where T : class, new()
{
    private static T instance;

    protected Singleton()
    {
        if (Singleton<T>.instance != null)
        {
            throw new UnityException("this " + typeof(T) + " singleton has init");
        }
        this.Init();
    }

    protected virtual void Init()
    {
    }

    public static T Instance

    {
        get
        {
            if (Singleton<T>.instance == null)
            {
                Singleton<T>.instance = new T();
            }
            return Singleton<T>.instance;
        }
    }
}
