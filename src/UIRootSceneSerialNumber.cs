/*
 * Runs the serial-number login screen. Start restores the saved number and remember toggle, makes
 * a click on the field open the osk keyboard, and caps the frame rate at 30. Sign-in kills running
 * osk processes and sends the number with product name and version through ZENDENIAHttp.get. On
 * error code 0 it saves the number, marks the account with ACCOUNT_SERIAL_NUMBER_LOGIN and parses
 * the reply. A reply with a message shows an update dialog. Otherwise the static actionOnLogin
 * hook goes on into the game.
 */
using System;
using System.Linq;
using System.Diagnostics;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using LitJson;
public class UIRootSceneSerialNumber : UIRootBase
{
    public static Action actionOnLogin;
    public InputField inputPassword;
    public Button btnSignIn;
    public Toggle togJiZhu;

    /// <summary>
    /// Saved as the account name after a serial-number login.
    /// </summary>
    public const string ACCOUNT_SERIAL_NUMBER_LOGIN = "ACCOUNT_SERIAL_NUMBER_LOGIN";
    public override void OnClick(Button btn)
    {
        base.OnClick(btn);
        if (btn.Equals(btnSignIn))
        {
            var ps = Process.GetProcessesByName("osk");
            if (ps.Length > 0)
            {
                foreach (var item in ps.Cast<Process>())
                {
                    if (!item.HasExited)
                        item.Kill();
                }
            }

            var request = new SerialNumberLoginRequest();
            request.strNum = inputPassword.text;
            request.strProductName = ZENDENIAGameConfig.strProductName;
            request.strVersion = ZENDENIAGameConfig.strVersion;

            ZENDENIAHttp.get("http://login.example:10004/DiKuaiInfos?handler=GetList",
                        request,
                        (info) =>
                        {
                            // A non-zero error code does nothing in this callback, so the screen
                            // stays as it is.
                            if (info.iErrCode == 0)
                            {
                                // Saved whatever the toggle state and before parsing, so an
                                // accepted number is kept even if the reply cannot be parsed; the
                                // toggle only decides whether Start restores it.
                                SaveDataLocal.Instance.saveData.strSerialNumber = request.strNum;
                                SaveDataLocal.Instance.saveData.strAccount = ACCOUNT_SERIAL_NUMBER_LOGIN;
                                SaveDataLocal.Instance.save();

                                SerialNumberLoginRequest ret = null;
                                // A parse error is swallowed and leaves ret null, which goes on
                                // into the game below.
                                try
                                {
                                    ret = JsonMapper.ToObject<SerialNumberLoginRequest>(info.strJsonContent);
                                }
                                catch (Exception e)
                                {

                                }

                                // Shared continuation: true opens the download URL and does not
                                // enter the game; false enters the game through actionOnLogin.
                                Action<bool> fun = (isOk) =>
                                {
                                    if (isOk)
                                    {
                                        Application.OpenURL(ret.strDownloadUrl);
                                    }
                                    else
                                    {
                                        if (actionOnLogin != null)
                                            actionOnLogin();
                                    }
                                };

                                if (ret == null)
                                {
                                    fun(false);
                                    return;
                                }

                                // fun is handed to the dialog as its result callback, with the two
                                // buttons labelled update-now and cancel.
                                if (!string.IsNullOrEmpty(ret.strMsg))
                                    DialogMgr.instance.PushDialogImmediately(UIDialog.DoubleBtnDialog, ret.strMsg, "更新提示", fun, "立即更新", "取消");
                                else
                                {
                                    fun(false);
                                }
                            }
                        });
        }
    }

    void Start()
    {
        if (SaveDataLocal.Instance != null && SaveDataLocal.Instance.saveData != null)
        {
            if (SaveDataLocal.Instance.saveData.isSaveLocal)
            {
                if (!string.IsNullOrEmpty(SaveDataLocal.Instance.saveData.strSerialNumber))
                    inputPassword.text = SaveDataLocal.Instance.saveData.strSerialNumber;
            }
            togJiZhu.isOn = SaveDataLocal.Instance.saveData.isSaveLocal;
        }

        EventTrigger trigger = inputPassword.GetComponent<EventTrigger>();
        if (trigger == null)
        {
            trigger = inputPassword.gameObject.AddComponent<EventTrigger>();
        }

        UnityEngine.Events.UnityAction<BaseEventData> clickInput = new UnityEngine.Events.UnityAction<BaseEventData>(OnClickInput);
        EventTrigger.Entry entry2 = new EventTrigger.Entry();
        entry2.eventID = EventTriggerType.PointerClick;
        entry2.callback.AddListener(clickInput);
        trigger.triggers.Add(entry2);

        // Here the 30 fps cap applies in every build, not only for certain bundle IDs.
        Application.targetFrameRate = 30;

        togJiZhu.onValueChanged.AddListener((isOn) =>
        {
            SaveDataLocal.Instance.saveData.isSaveLocal = isOn;
            SaveDataLocal.Instance.save();
        });

        if (ZENDENIA.isWindows())
            if (Screen.width < 1920 || Screen.height < 1080)
                DialogMgr.instance.PushDialogImmediately(UIDialog.SingleBtnDialog, "请将显示器分辨率调整至1920*1080,以获得最佳体验(当前分辨率 " + Screen.width + "*" + Screen.height + ")");
    }

    public void autoLogin()
    {
        if (togJiZhu.isOn && !string.IsNullOrEmpty(SaveDataLocal.Instance.saveData.strAccount) && !string.IsNullOrEmpty(SaveDataLocal.Instance.saveData.strPassword))
        {
            OnClick(btnSignIn);
        }
    }

    public void OnClickInput(BaseEventData data)
    {
        var ps = Process.GetProcessesByName("osk");
        if (ps.Length > 0)
        {
            foreach (var item in ps.Cast<Process>())
            {
                if (item.HasExited)
                    Process.Start("osk.exe")?.Dispose();
                item.Dispose();
            }
        }
        else
        {
            Process.Start("osk.exe")?.Dispose();
        }
    }
}
