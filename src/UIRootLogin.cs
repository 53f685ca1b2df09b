/*
 * Runs the account login screen. Start restores saved credentials and the remember toggle, makes
 * clicks on both input fields open the osk keyboard, and schedules one sign-in attempt after ten
 * seconds. Sign-in kills running osk processes, then passes account, password and toggle state to
 * HttpHelper.accountLogin, whose Account result goes to the static actionOnLogin hook. Demo builds
 * skip all of this and open SceneSerialNumber.
 */
using System;
using System.Linq;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.EventSystems;
using System.Diagnostics;
using GARRANIA.Models;

public class UIRootLogin : UIRootBase
{
    /// <summary>
    /// If the hook is null, the login callback does nothing here.
    /// </summary>
    public static Action<Account> actionOnLogin;
    public InputField inputAccount;
    public InputField inputPassword;
    public Button btnSignIn;
    public Button btnQuit;
    public Toggle togJiZhu;
    Process pro;
    public Button btnClearLineEnd;
    public override void OnClick(Button btn)
    {
        base.OnClick(btn);
        if (btn.Equals(btnSignIn))
        {
            // Keyboard processes opened by OnClickInput are killed before the request is sent.
            var ps = Process.GetProcessesByName("osk");
            if (ps.Length > 0)
            {
                foreach (var item in ps)
                {
                    if (!item.HasExited)
                        item.Kill();
                }
            }

            HttpHelper.accountLogin(inputAccount.text, inputPassword.text, togJiZhu.isOn, (account) =>
                {
                    if (actionOnLogin != null)
                        actionOnLogin(account);
                });
        }
        else if (btn.Equals(btnQuit))
        {
            Application.Quit();
        }
        else if (btn.Equals(btnClearLineEnd))
        {
            // Acts only in the editor on macOS, on the full path of the project's Assets folder.
            if (ZENDENIA.isEditor() && ZENDENIA.isMac())
            {
                string strDir = Path.GetFullPath("./Assets");
                ZENDENIA.zendeniaShow(false, strDir);
                ZENDENIA.changeAllTextNewLine(strDir, true);
            }
        }
    }

    private void Start()
    {
        if (ZENDENIAGameConfig.isDemo)
        {
            SceneLoading.OpenScene("SceneSerialNumber");
        }
        else
        {
            if (SaveDataLocal.Instance != null && SaveDataLocal.Instance.saveData != null)
            {
                if (SaveDataLocal.Instance.saveData.isSaveLocal)
                {
                    if (!string.IsNullOrEmpty(SaveDataLocal.Instance.saveData.strAccount))
                        inputAccount.text = SaveDataLocal.Instance.saveData.strAccount;
                    if (!string.IsNullOrEmpty(SaveDataLocal.Instance.saveData.strPassword))
                        inputPassword.text = SaveDataLocal.Instance.saveData.strPassword;
                }
                // The toggle is restored before its listener is added below, so restoring it does
                // not write a save.
                togJiZhu.isOn = SaveDataLocal.Instance.saveData.isSaveLocal;
            }

            EventTrigger trigger = inputAccount.GetComponent<EventTrigger>();
            if (trigger == null)
            {
                trigger = inputAccount.gameObject.AddComponent<EventTrigger>();
            }

            EventTrigger trigger2 = inputPassword.GetComponent<EventTrigger>();
            if (trigger2 == null)
            {
                trigger2 = inputPassword.gameObject.AddComponent<EventTrigger>();
            }

            // One Entry object is added to both triggers, so a single PointerClick callback serves
            // both fields.
            EventTrigger.Entry entry2 = new EventTrigger.Entry();
            entry2.eventID = EventTriggerType.PointerClick;
            entry2.callback.AddListener(OnClickInput);
            trigger.triggers.Add(entry2);
            trigger2.triggers.Add(entry2);

            if (ZENDENIAGameConfig.strIOSBundleID.StartsWith("velladex") ||
                ZENDENIAGameConfig.strIOSBundleID.StartsWith("veldaria"))
                Application.targetFrameRate = 30;

            togJiZhu.onValueChanged.AddListener((isOn) =>
            {
                SaveDataLocal.Instance.saveData.isSaveLocal = isOn;
                SaveDataLocal.Instance.save();
            });

            // Invoked by name, so renaming autoLogin stops it silently; it runs once, and signs in
            // only if the toggle is still on and both saved values are present.
            Invoke("autoLogin", 10);

            if (ZENDENIA.isWindows())
                if (Screen.width < 1920 || Screen.height < 1080)
                    DialogMgr.instance.PushDialogImmediately(UIDialog.SingleBtnDialog, "请将显示器分辨率调整至1920*1080,以获得最佳体验(当前分辨率 " + Screen.width + "*" + Screen.height + ")");
        }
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
            foreach (var item in ps)
            {
                // A new keyboard starts only for a found osk process that has already exited;
                // every handle is disposed either way.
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
