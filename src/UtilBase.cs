using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;


/// <summary>
/// UI效果扩展类,这个类主要用来扩展一些UI表现形式.
/// 通常用于需与Button搭配使用. 如摇摆,闪烁,逐一打印文本等表现.
/// </summary>
public class UtilBase : BaseMonoBehaviour
{ 
    /// <summary>
    /// Play过程所花时间
    /// </summary>
    public float duration = 0.2f;

    /// <summary>
    /// 播放完毕后的事件,可用于连续逻辑或跳转UI界面.
    /// </summary>
    public UnityEvent callBack = new UnityEvent();
    
    /// <summary>
    /// 是否在Start中播放.
    /// </summary>
    public bool playOnStart = false;

    /// <summary>
    /// 交替播放的子节点
    /// </summary>
    public List<UtilBase> childNodes;

    /// <summary>
    /// 播放
    /// </summary>
    public virtual void Play()
    {
    }

    /// <summary>
    /// 初始化一些事件
    /// </summary>
    public virtual void OnEnable()
    {
    }

    /// <summary>
    /// 下一次执行时调用的方法
    /// </summary>
    public virtual void NextOperation()
    {

    }

    /// <summary>
    /// Removes the whole GameObject, not just this component. The argument makes the call resolve
    /// to Unity's static Object.Destroy, not to this method.
    /// </summary>
    public virtual void Destroy()
    {
        Destroy(gameObject);
    }
}
