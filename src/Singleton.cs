/*
 * Generic base that keeps the first awakened instance of T in the static Instance; later instances
 * destroy their GameObject.
 */
using UnityEngine;

public class Singleton<T> : MonoBehaviour
        where T : Singleton<T>
{
    private static T instance;
    public static T Instance { get { return instance; } }

    protected virtual void Awake()
    {
        // Destroy is deferred, so a duplicate still reaches the log line below.
        if (instance != null)
            Destroy(gameObject);
        else
            instance = (T)this;
        Debug.Log("-----:" + gameObject.name);
    }

    public static bool IsInitialized
    {
        get { return instance != null; }
    }

    protected virtual void Ondestory()
    {
        if (instance == this)
        {
            instance = null;
        }
    }
}
