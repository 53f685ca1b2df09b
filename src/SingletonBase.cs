/*
 * Instance builds a GameObject named after T, keeps it across scene loads and adds T to it. Awake
 * also stores the component, so a T placed in a scene becomes the instance when it wakes.
 * Subclasses that override Awake must call base.Awake().
 */
using UnityEngine;

/// <summary>
/// 单例模式基础类
/// 特点是,类的对象是场景中唯一的
/// 管理器一般都会继承这个基类,就不用主动创建了
/// 只要访问其中的get方法就创建,而且永远不会自动被删除
/// </summary>
/// <typeparam name="T">继承基类的管理器类</typeparam>
public class SingletonBase<T> : MonoBehaviour where T : SingletonBase<T>
{
    public static T Instance
    {
        get
        {
            if (instance == null)
            {
                GameObject obj = new GameObject(typeof(T).Name);
                DontDestroyOnLoad(obj);
                instance = obj.AddComponent<T>();
            }

            return instance;
        }
    }


    protected virtual void Awake()
    {
        instance = this as T;
    }

    private static T instance;
}
