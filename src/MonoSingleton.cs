using UnityEngine;

/// <summary>
/// Base for components the game holds one of: Instance finds it in the scene, or makes an object
/// named after the type that holds one.
/// </summary>
public class MonoSingleton<T> : MonoBehaviour where T : MonoSingleton<T>
{
    private static T _instance;

    public static T Instance
    {
        get
        {
            if (_instance == null) _instance = (T)FindObjectOfType(typeof(T));
            if (_instance == null) _instance = new GameObject(typeof(T).Name).AddComponent<T>();
            return _instance;
        }
    }

    /// <summary>
    /// Keeps the first instance and destroys a later one's object; persist keeps the instance
    /// across level loads.
    /// </summary>
    protected void VerifySingleton(T instance, bool persist)
    {
        if (Instance != instance)
        {
            Destroy(instance.gameObject);
            return;
        }
        if (persist) DontDestroyOnLoad(gameObject);
    }
}
