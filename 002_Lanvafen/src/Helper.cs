/*
 * Static helpers that wrap logging, convert between 2D vectors and the world XZ plane, and
 * deep-copy objects through a JSON round trip.
 */
using UnityEngine;

public static class Helper
{
    public static void Debug(string s)
    {
        UnityEngine.Debug.Log(s);
    }
    
    //将Vector2转为Vector3，Y值可以自己设定
    public static Vector3 Vec2ToVec3(this Vector2 vec, float y)
    {
        // Example: (1,2) with y = 3 becomes (1,3,2).
        return new Vector3(vec.x, y, vec.y);
    }

    //将Vector3转为Vector2
    public static Vector2 Vec3ToVec2(this Vector3 vec)
    {
        return new Vector2(vec.x, vec.z);
    }
    //将Vector3的z换为Vector2的y,以便用Vector2计算
    public static Vector3 Vec3Fix(Vector3 vec)
    {
        // Example: (1,5,2) becomes (1,2,0); the world y is dropped.
        return new Vector3(vec.x, vec.z, 0);
    }

    //深拷贝,对象复制
    public static T Clone<T>(T source)
    {
        if (object.ReferenceEquals(source, null))
        {
            return default(T);
        }
        // Serializes to JSON and parses the result back into a new T, so the copy holds only what
        // LitJson writes out.
        return LitJson.JsonMapper.ToObject<T>(LitJson.JsonMapper.ToJson(source));
    }
}
