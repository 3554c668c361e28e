/// <summary>
/// Lazily created single instance per type. Release drops it, so the next Instance() makes a fresh
/// one.
/// </summary>
public class Singleton<T> where T : class, new()
{
    private static T _instance;

    public static T Instance()
    {
        if (_instance == null)
        {
            _instance = new T();
        }
        return _instance;
    }

    public static void Release()
    {
        _instance = null;
    }
}
