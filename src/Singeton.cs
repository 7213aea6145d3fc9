/// <summary>
/// Lazily creates one T with new T() on first Instance access; the lock and the second null check
/// stop two threads from both constructing it.
/// </summary>
public class Singeton<T> where T : class,new()
{
    protected static T instance;
    static readonly object locker = new object();
    public static T Instance
    {
        get
        {
            if (instance == null)
            {
                lock (locker)
                {
                    if (instance == null)
                    {
                        instance = new T();
                    }
                }
            }
            return instance;
        }

    }
}
