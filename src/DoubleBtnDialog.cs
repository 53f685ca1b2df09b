/*
 * Shows a two-button prompt filled from the scene arguments and reports the user's choice through
 * a bool callback. OnSceneActivated plays the enter animation, then requires content, title and
 * callback, with two optional button labels. OnClick passes true for OK and false for Cancel, then
 * closes through OnBackPressed. The close button closes without calling back.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 两个按钮的对话框
/// </summary>
public class DoubleBtnDialog : UIDialogBase
{
    public Transform traRoot;
    private System.Action<bool> callback;

    public Text txtTitle;
    public Text txtContent;
    public Text txtOk;
    public Text txtCancel;
    public Button btnOk;
    public Button btnCancel;
    public Button btnClose;
    /// <summary>
    /// 参数1:内容
    /// 参数2:标题
    /// 参数3:回调
    /// 参数4:确定按钮名字
    /// 参数5:取消按钮名字
    /// </summary>
    public override void OnSceneActivated(params object[] sceneData)
    {
        base.OnSceneActivated(sceneData);
        EnterAnim();
        // The enter animation has already started when too few arguments stop the setup, so the
        // texts keep their earlier values.
        if (sceneData == null || sceneData.Length < 3)
        {
            ZENDENIA.zendeniaShow(true, null);
            return;
        }

        //参数
        txtContent.text = (string)sceneData[0];

        string title = (string)sceneData[1];
        // A missing or empty title falls back to the default heading.
        if (string.IsNullOrEmpty(title))
        {
            title = "提示";
        }
        txtTitle.text = title;
        // A null callback is allowed, because OnClick checks it before calling.
        callback = (System.Action<bool>)sceneData[2];
        // Labels fall back to the defaults when the caller passes only three or four arguments.
        txtOk.text = sceneData.Length >= 4 ? (string)sceneData[3] : "确定";
        txtCancel.text = sceneData.Length >= 5 ? (string)sceneData[4] : "取消";

     
    }


    public override void OnClick(Button btn)
    {
        base.OnClick(btn);
        if (btn.Equals(btnOk))
        {
            if (callback != null)
            {
                callback(true);
            }

            OnBackPressed();
        }
        else if (btn.Equals(btnCancel))
        {
            if (callback != null)
            {
                callback(false);
            }
            OnBackPressed();
        }
        else if (btn.Equals(btnClose))
        {
            OnBackPressed();
        }
    }
}
