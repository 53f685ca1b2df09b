/*
 * Root UI node that only initialises its PPPUIBase properties in Awake.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;


/// <summary>
/// ui根节点 ,只作为根节点用，需要在上层在添加组件脚本
/// </summary>
public class UIRootBase : PPPUIBase
{

    public void Awake()
    {
        initProperty();
    }
}
