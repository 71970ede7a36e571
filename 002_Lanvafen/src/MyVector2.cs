/// <summary>
/// A pair of values, e.g. the two ends of a wall.
/// </summary>
public class MyVector2<T>
{
    public T x;
    public T y;

    public MyVector2(T _x, T _y)
    {
        x = _x;
        y = _y;
    }
}
