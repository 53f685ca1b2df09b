/*
 * Forwards pointer down and up events on its own object to the onDown and onUp callbacks, passing
 * that GameObject. Get returns an existing listener when there is one, so repeated calls on one
 * object share a single component and its callbacks.
 */
using System;
using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>
/// 按下/抬起事件监听，回调参数是所在的GameObject
/// </summary>
public class EventTriggerListener : MonoBehaviour, IEventSystemHandler, IPointerDownHandler, IPointerUpHandler
{
    public Action<GameObject> onDown;
    public Action<GameObject> onUp;

    /// <summary>
    /// 取对象上的监听，没有就加一个
    /// </summary>
    public static EventTriggerListener Get(GameObject go)
    {
        return ZENDENIA.addComponent<EventTriggerListener>(go);
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        if (onDown != null)
        {
            onDown(gameObject);
        }
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        if (onUp != null)
        {
            onUp(gameObject);
        }
    }
}
