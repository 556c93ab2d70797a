/// <summary>
/// Lazily created process-wide instance of a plain class (data bases, guide system, legion
/// settings...). The instance is built on first use with the class's own constructor.
/// </summary>
public class Singleton<T> where T : class
{
    private static T s_instance;

    public static T Instance
    {
        get
        {
            if (s_instance == null)
            {
                s_instance = (T)System.Activator.CreateInstance(typeof(T), true);
            }
            return s_instance;
        }
    }
}
