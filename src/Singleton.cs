/*
 * Gives each subclass one shared instance, which Instance reuses, else finds in the scene, else
 * creates on a new GameObject named after the type.
 */
using UnityEngine;

public abstract class Singleton<T> : MonoBehaviour where T : Singleton<T>
{
    protected Singleton() { }

    private static T instance;

    // 返回唯一实例，若无则动态创建
    public static T Instance
    {
        get
        {
            if (instance == null)
            {
                instance = FindObjectOfType(typeof(T)) as T;
                if (instance == null)
                {
                    instance = new GameObject(typeof(T).ToString()).AddComponent<T>();
                }
            }
            return instance;
        }
    }

    // 保证唯一实例
    protected virtual void Awake()
    {
        // Only the first instance to wake is stored, and later ones are left in place.
        if (instance == null)
            instance = this as T;
    }

    protected virtual void OnDestroy()
    {
        // Destroying any instance clears the stored reference, so the next Instance call looks it
        // up again.
        instance = null;
    }
}
