/*
 * Gives each dialog a lifecycle driven by DialogMgr. show runs InitializeScene the first time an
 * instance is shown and OnSceneActivated every time. OnBackPressed reverses this: it removes the
 * dialog from DialogMgr, calls OnSceneDeactivated and hands the object back to ZENDENIAPool.
 * Because of isShowing, a second close does nothing, so an exit animation and a direct close
 * cannot recycle the object twice.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// 对话框基类：由DialogMgr显示，InitializeScene每个实例只调用一次(在第一次OnSceneActivated之前)，
/// OnBackPressed关闭并放回ZENDENIAPool
/// </summary>
public class UIDialogBase : PPPUIBase
{
    private bool isInitializeScene = false;
    private bool isShowing = false;

    /// <summary>
    /// 每个实例第一次显示前调用一次
    /// </summary>
    public virtual void InitializeScene()
    {
    }

    /// <summary>
    /// 每次显示时调用，参数是PushDialogImmediately的data
    /// </summary>
    public virtual void OnSceneActivated(params object[] sceneData)
    {
    }

    /// <summary>
    /// 关闭时调用
    /// </summary>
    public virtual void OnSceneDeactivated()
    {
    }

    /// <summary>
    /// DialogMgr显示对话框时调用
    /// </summary>
    public void show(params object[] sceneData)
    {
        // If show runs again while the dialog is already showing, OnSceneActivated runs again with
        // no OnSceneDeactivated in between.
        isShowing = true;
        if (!isInitializeScene)
        {
            isInitializeScene = true;
            InitializeScene();
        }
        OnSceneActivated(sceneData);
    }

    /// <summary>
    /// 关闭：DialogMgr不再记录，OnSceneDeactivated，放回对象池；已关闭的不再处理
    /// </summary>
    public virtual void OnBackPressed()
    {
        if (!isShowing)
        {
            return;
        }
        isShowing = false;
        DialogMgr.instance.remove(this);
        OnSceneDeactivated();
        ZENDENIAPool.Recycle(gameObject);
    }

    /// <summary>
    /// 进入动画：从小放大到原大小
    /// </summary>
    public void EnterAnim()
    {
        transform.localScale = Vector3.one * 0.8f;
        transform.DOScale(1f, 0.2f);
    }

    /// <summary>
    /// 退出动画：缩小后关闭；isAnim为false时直接关闭
    /// </summary>
    public void PlayExitAnimation(bool isAnim)
    {
        if (!isAnim)
        {
            OnBackPressed();
            return;
        }
        // OnBackPressed runs when the 0.2 s shrink ends. isShowing ignores any close that arrives
        // during or after the tween.
        transform.DOScale(0f, 0.2f).OnComplete(() =>
        {
            OnBackPressed();
        });
    }
}
