/*
 * Keeps the open dialogs in display order. PushDialogImmediately asks
 * ZENDENIAPool.CreateWithScript for a dialog and passes it the scene's UI root. It moves the
 * dialog to the last sibling so it draws on top, records it at the end of listDialog, and calls
 * show with the data. UIDialogBase.OnBackPressed calls remove when a dialog closes.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// 对话框管理：从ZENDENIAPool创建对话框，放到当前场景的UI根节点下最上层显示
/// </summary>
public class DialogMgr : SingletonBase<DialogMgr>
{
    public static DialogMgr instance
    {
        get { return Instance; }
    }

    /// <summary>
    /// 正在显示的对话框，后显示的在后面
    /// </summary>
    private List<UIDialogBase> listDialog = new List<UIDialogBase>();

    /// <summary>
    /// 当前场景的UI根节点：名为UIRoot的对象，否则挂着UIRootBase的对象；都没有时为null(场景根)
    /// </summary>
    public static Transform getUIRoot()
    {
        // A match by name wins over the UIRootBase search. GameObject.Find only returns active
        // objects, so an inactive object named UIRoot falls through to the second lookup.
        GameObject objUIRoot = GameObject.Find("UIRoot");
        if (objUIRoot != null)
        {
            return objUIRoot.transform;
        }
        UIRootBase uiRoot = Object.FindObjectOfType<UIRootBase>();
        return uiRoot == null ? null : uiRoot.transform;
    }

    /// <summary>
    /// 立即显示prefab对话框(脚本按prefab名加上)，返回显示在最上层的对话框
    /// </summary>
    public UIDialogBase PushDialogImmediately(string strPrefabPath, params object[] data)
    {
        UIDialogBase dialog = ZENDENIAPool.CreateWithScript<UIDialogBase>(strPrefabPath, getUIRoot(), true);
        if (dialog == null)
        {
            ZENDENIA.zendeniaShow(true, "dialog not found " + strPrefabPath);
            return null;
        }
        dialog.transform.SetAsLastSibling();
        // Removing and then adding keeps one entry per instance. It also moves a reused instance
        // to the end, matching its new topmost sibling position.
        listDialog.Remove(dialog);
        listDialog.Add(dialog);
        dialog.show(data);
        return dialog;
    }

    /// <summary>
    /// 只有一段文字：用单按钮对话框显示(原生通知的msg)
    /// </summary>
    public UIDialogBase PushDialogImmediately(string strMsg)
    {
        return PushDialogImmediately(UIDialog.SingleBtnDialog, strMsg);
    }

    /// <summary>
    /// 对话框关闭时不再记录
    /// </summary>
    public void remove(UIDialogBase dialog)
    {
        listDialog.Remove(dialog);
    }
}
