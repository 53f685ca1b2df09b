/*
 * Single-button prompt: activation data fills the texts and callback, and pressing the button
 * calls the callback with true, then plays the exit animation.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using System;

/// <summary>
/// 提示弹框--单按钮
/// </summary>
public class SingleBtnDialog : UIDialogBase
{
    public Transform traRoot;//根节点

    public Text txtContent;  // 提示界面内容     
    public Text txtTitle;    // 提示界面标题题   
    public Text txtOk;       //点击提示
    public Button btnOk;     // “确定”按键

    Action<bool> callback;

    public override void InitializeScene()
    {
        base.InitializeScene();

        PPPUIBase.autoLayout2D(traRoot);
    }

    public override void OnSceneActivated(params object[] sceneData)
    {
        base.OnSceneActivated(sceneData);
        EnterAnim();

        // Without data ZENDENIA.zendeniaShow is called and the texts keep their previous values.
        if (sceneData == null || sceneData.Length == 0)
        {
            ZENDENIA.zendeniaShow();
            return;
        }

        // Data order is content, title, callback, button text; missing trailing items fall back to
        // 提示, no callback and 确定.
        txtContent.text = (string)sceneData[0];
        txtTitle.text = sceneData.Length >= 2 ? (string)sceneData[1] : "提示";
        callback = sceneData.Length >= 3 ? (Action<bool>)sceneData[2] : null;
        txtOk.text = sceneData.Length >= 4 ? (string)sceneData[3] : "确定";

    }

    public override void OnClick(Button btn)
    {
        base.OnClick(btn);

        if (btn.Equals(btnOk))
        {//点击确定
            // The callback is optional, so a dialog opened without one just closes.
            if (callback != null)
            {
                callback(true);
            }
            PlayExitAnimation(true);
        }

    }
}
