/*
 * Base for MonoBehaviour singletons: Awake stores the component as the static instance, and the
 * setter can replace it.
 */
using UnityEngine;

public class Singleton<T> : MonoBehaviour where T : Singleton<T>
{
    private static T _instance;
    void Awake()
    {
        _instance = this as T;
    }

    public static T Instance
    {
        get
        {
            return _instance;
        }
        set
        {
            _instance = value;
        }
    }
}
