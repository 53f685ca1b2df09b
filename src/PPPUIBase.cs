/*
 * Lets UI scripts find their parts by name. initProperty runs once per instance. It fills each
 * empty public field declared on a PPPUIBase type with the first breadth-first descendant named
 * like the field, hooks any bound Button to OnClick, then calls Init. A UIRootBase then
 * initializes every PPPUIBase below it, inactive ones included. addScript attaches a script by
 * type name and initializes it immediately; autoLayout2D scales a 2D root to the screen.
 */
using System;
using System.Reflection;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// UI脚本基类：initProperty按名字把空的公共字段绑定到同名子孙对象，按钮点击统一走OnClick，然后Init一次
/// </summary>
public class PPPUIBase : MonoBehaviour
{
    private bool isInitProperty = false;

    /// <summary>
    /// 字段绑定之后调用一次
    /// </summary>
    public virtual void Init()
    {
    }

    /// <summary>
    /// 绑定到字段的按钮被点击
    /// </summary>
    public virtual void OnClick(Button btn)
    {
    }

    /// <summary>
    /// 绑定每个为空的公共字段(组件、GameObject或它们的数组)到同名子孙对象(广度优先，含未激活的)，
    /// 数组取同名对象的子对象(按顺序)。UIRootBase还会初始化它子树里的PPPUIBase，保证在任何Start之前就绪
    /// </summary>
    public void initProperty()
    {
        if (isInitProperty)
        {
            return;
        }
        // Setting the flag before binding lets the UIRootBase pass return at once when
        // GetComponentsInChildren hands back this object itself, so it does not recurse.
        isInitProperty = true;

        // 子孙按广度优先排列，同名时取最先找到的
        List<Transform> listDescendant = new List<Transform>();
        listDescendant.Add(transform);
        // The list grows while it is walked, which gives breadth-first order. GetChild includes
        // inactive children.
        for (int i = 0; i < listDescendant.Count; i++)
        {
            for (int j = 0; j < listDescendant[i].childCount; j++)
            {
                listDescendant.Add(listDescendant[i].GetChild(j));
            }
        }
        // The script's own object is removed so a field cannot bind to it by name.
        listDescendant.RemoveAt(0);

        foreach (FieldInfo fieldInfo in GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
        {
            // Fields declared on MonoBehaviour or other non-PPPUIBase types are left alone.
            if (!typeof(PPPUIBase).IsAssignableFrom(fieldInfo.DeclaringType))
            {
                continue;
            }
            Type type = fieldInfo.FieldType;
            object value = fieldInfo.GetValue(this);
            if (type.IsArray && isBindType(type.GetElementType()))
            {
                Array arrOld = value as Array;
                // An array that already holds elements is kept; a null or empty array is rebound.
                if (arrOld != null && arrOld.Length > 0)
                {
                    continue;
                }
                Type typeElement = type.GetElementType();
                foreach (Transform trans in listDescendant)
                {
                    if (trans.name != fieldInfo.Name)
                    {
                        continue;
                    }
                    List<object> listValue = new List<object>();
                    for (int i = 0; i < trans.childCount; i++)
                    {
                        // Only direct children of the named object become elements, in child
                        // order. Children without the element component are skipped, so the array
                        // can be shorter than childCount.
                        object objChild = getBindValue(trans.GetChild(i), typeElement);
                        if (objChild != null)
                        {
                            listValue.Add(objChild);
                        }
                    }
                    Array arr = Array.CreateInstance(typeElement, listValue.Count);
                    for (int i = 0; i < listValue.Count; i++)
                    {
                        arr.SetValue(listValue[i], i);
                        addClick(listValue[i] as Button);
                    }
                    fieldInfo.SetValue(this, arr);
                    // Only the first object with the field's name is used, even if it yields an
                    // empty array.
                    break;
                }
            }
            else if (isBindType(type))
            {
                if ((value as UnityEngine.Object) != null)
                {
                    continue;
                }
                foreach (Transform trans in listDescendant)
                {
                    if (trans.name != fieldInfo.Name)
                    {
                        continue;
                    }
                    // A matching name without the wanted component does not end the search, so a
                    // later object with the same name can still bind.
                    object objValue = getBindValue(trans, type);
                    if (objValue != null)
                    {
                        fieldInfo.SetValue(this, objValue);
                        addClick(objValue as Button);
                        break;
                    }
                }
            }
        }

        Init();

        if (this is UIRootBase)
        {
            foreach (PPPUIBase uiBase in GetComponentsInChildren<PPPUIBase>(true))
            {
                uiBase.initProperty();
            }
        }
    }

    private static bool isBindType(Type type)
    {
        return type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type);
    }

    private static object getBindValue(Transform trans, Type type)
    {
        if (type == typeof(GameObject))
        {
            return trans.gameObject;
        }
        Component comp = trans.GetComponent(type);
        // Turns a missing component, which Unity's == reports as null, into a real null reference
        // so the callers' object null checks catch it.
        return comp == null ? null : comp;
    }

    private void addClick(Button btn)
    {
        if (btn == null)
        {
            return;
        }
        // Each binding adds its own listener, so a button bound to two fields calls OnClick twice
        // per click.
        btn.onClick.AddListener(() =>
        {
            OnClick(btn);
        });
    }

    /// <summary>
    /// 给对象加上名为className的脚本(本程序集里的类型)，初始化后返回
    /// </summary>
    public static PPPUIBase addScript(GameObject obj, string className)
    {
        Type type = typeof(PPPUIBase).Assembly.GetType(className);
        if (obj == null || type == null || !typeof(PPPUIBase).IsAssignableFrom(type))
        {
            ZENDENIA.zendeniaShow(true, "addScript fail " + className);
            return null;
        }
        PPPUIBase uiBase = obj.AddComponent(type) as PPPUIBase;
        uiBase.initProperty();
        return uiBase;
    }

    /// <summary>
    /// 2D根节点适配屏幕(参考分辨率1920*1080，按高适配，屏幕比16:9窄时等比缩小)
    /// </summary>
    public static void autoLayout2D(Transform traRoot)
    {
        if (traRoot == null)
        {
            return;
        }
        // The width-to-height ratio is divided by 16:9 and capped at 1. A 1440×1080 screen gives
        // 1.333/1.778 = 0.75; a 2400×1080 screen stays at 1.
        float scale = Mathf.Min(1f, (float)Screen.width / Screen.height / (1920f / 1080f));
        traRoot.localScale = new Vector3(scale, scale, 1);
    }
}
