namespace WELDAREX.Extand
{
    /// <summary>
    /// A pointer gesture polled once a frame: ExecuteBehavious&lt;bool&gt; tells whether it happened this frame.
    /// </summary>
    public abstract class InputBehavice
    {
        public T ExecuteBehavious<T>()
        {
            return (T)(object)Happened();
        }

        protected abstract bool Happened();
    }
}
