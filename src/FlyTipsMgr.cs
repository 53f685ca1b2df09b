/*
 * Show creates a Text object as the last child of the UI root. It then schedules one DelayLoop
 * call that destroys the object after timeShow seconds of game time.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 飘字提示：在UI根节点下显示一行文字，过一会儿消失
/// </summary>
public class FlyTipsMgr : SingletonBase<FlyTipsMgr>
{
    public static FlyTipsMgr instance
    {
        get { return Instance; }
    }

    /// <summary>
    /// 提示显示的秒数
    /// </summary>
    public float timeShow = 2f;

    public void Show(string str)
    {
        GameObject objTip = new GameObject("FlyTips");
        Text txtTip = objTip.AddComponent<Text>();
        txtTip.text = str;
        // With no UI root, getUIRoot gives null, and SetParent(null) leaves the tip at the scene
        // root.
        objTip.transform.SetParent(DialogMgr.getUIRoot());
        objTip.transform.SetAsLastSibling();
        ZENDENIA.DelayLoop(1, timeShow, (uint index) =>
        {
            if (objTip != null)
            {
                Destroy(objTip);
            }
        });
    }
}
