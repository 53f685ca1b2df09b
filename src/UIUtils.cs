/*
 * Static helpers for toggling and testing GameObjects and creating children. Each AddChild
 * overload builds an empty object, clones a prefab or loads one from Resources, then places it
 * under the parent with a reset local transform and the parent's layer.
 */
using UnityEngine;

/// <summary>
/// 批量操作UI工具类
/// </summary>
public class UIUtils
{

    #region GameObject

    /// <summary>
    /// 设置物体显示或隐藏
    /// </summary>
    public static void SetActive(GameObject gameObj, bool on)
    {
        gameObj.SetActive(on);
    }

    /// <summary>
    /// 判断物体是否激活，物体为空或未激活时返回false
    /// </summary>
    public static bool GetActive(GameObject go)
    {
        // The implicit bool test treats destroyed objects like null; activeInHierarchy is also
        // false under an inactive parent.
        return go && go.activeInHierarchy;
    }



    /// <summary>
    /// Add a new child game object.
    /// </summary>
    public static GameObject AddChild(GameObject parent)
    {
        return AddChild(parent, true);
    }

    /// <summary>
    /// Add a new child game object.
    /// </summary>
    public static GameObject AddChild(GameObject parent, bool undo)
    {
        GameObject go = new GameObject();

        // With a null parent the new object stays at the scene root.
        if (parent != null)
        {
            Transform t = go.transform;
            // Reparenting keeps the world pose, so the local position, rotation and scale are
            // reset afterwards to sit exactly on the parent's origin.
            t.parent = parent.transform;
            t.localPosition = Vector3.zero;
            t.localRotation = Quaternion.identity;
            t.localScale = Vector3.one;
            go.layer = parent.layer;
        }
        return go;
    }
    /// <summary>
    /// Instantiate an object and add it to the specified parent.
    /// </summary>
    public static GameObject AddChild(GameObject parent, GameObject prefab)
    {
        GameObject go = GameObject.Instantiate(prefab);

        if (go != null && parent != null)
        {
            Transform t = go.transform;
            t.SetParent(parent.transform);
            t.localPosition = Vector3.zero;
            t.localRotation = Quaternion.identity;
            t.localScale = Vector3.one;
            go.layer = parent.layer;
        }
        return go;
    }

    /// <summary>
    /// 加载指定路径预设，作为父节点的孩子节点
    /// </summary>
    /// <param name="parent"></param>
    /// <param name="Path"></param>
    /// <returns></returns>
    public static GameObject AddChild(GameObject parent, string Path)
    {
        // Path is relative to a Resources folder, without extension; if nothing loads,
        // ZENDENIA.zendeniaShow is called and null is returned.
        GameObject res = Resources.Load<GameObject>(Path);
        if (res == null)
        {
            ZENDENIA.zendeniaShow();
            return null;
        }


        GameObject go = GameObject.Instantiate(res);
        if (go != null && parent != null)
        {
            Transform t = go.transform;
            t.SetParent(parent.transform);
            t.localPosition = Vector3.zero;
            t.localRotation = Quaternion.identity;
            t.localScale = Vector3.one;
            go.layer = parent.layer;
        }
        return go;
    }


    #endregion


}
