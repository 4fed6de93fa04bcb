using UnityEngine;

/// <summary>
/// The first instance to wake becomes Instance. Later duplicates destroy their whole GameObject.
/// </summary>
public class Singleton<T> : MonoBehaviour
        where T : Singleton<T>
{
    private static T instance;
    public static T Instance { get { return Singleton<T>.instance; } }

    protected virtual void Awake()
    {
        // Destroy takes effect at frame end, so the duplicate's own Awake still runs to
        // completion.
        if (Singleton<T>.instance != null)
            Destroy(gameObject);
        else
            Singleton<T>.instance = (T)this;
        Debug.Log("-----:" + gameObject.name);
    }

    public static bool IsInitialized
    {
        get { return Singleton<T>.instance != null; }
    }

    protected virtual void Ondestory()
    {
        if (Singleton<T>.instance == this)
        {
            Singleton<T>.instance = null;
        }
    }
}
