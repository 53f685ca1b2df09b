/*
 * Holds static settings for the whole process. Its static constructor fills them and installs the
 * login hooks of both login screens. Each hook fetches a text resource under
 * HttpHelper.strUrlCompany, stores it in VideoPlayerPC.strMonitorSet and opens SceneMain from that
 * fetch's callback.
 */
using UnityEngine;
using GARRANIA.Models;

public class ZENDENIAGameConfig
{
    public static int ProductID = 0;
    public static string strProductName = "";
    public static int ZENDENIA_DEBUG
    {
        // Reads always give 1 and assignments are discarded.
        get { return 1; }
        set { }
    }
    public static string strAndroidBundleID = "";
    public static string strIOSBundleID = "";
    public static System.Collections.Generic.List<string> listSceneNameForAssetBundle = new System.Collections.Generic.List<string>();
    public static System.Collections.Generic.List<string> listSceneNameForBuildWebGL = new System.Collections.Generic.List<string>();

    public static string strVersion = "1";
    public static string strLoginAddr { get => _strLoginAddr; set => _strLoginAddr = value; }
    public static string SingleBtnDialog;
    public static string DoubleBtnDialog;
    public static string InputDialog;
    public static string ShareSelectDialog;

    public static bool isDemo = false;
    private static string _strLoginAddr;
    /// <summary>
    /// Runs on first access to any static member, such as UIRootLogin.Start reading isDemo, which
    /// installs the hooks before a sign-in can finish.
    /// </summary>
    static ZENDENIAGameConfig()
    {
        strIOSBundleID = "velladex.zalviro.top";
        strAndroidBundleID = "velladex.zalviro.top";

        strProductName = "示例学校";

        // With isDemo set true here, the branch below picks the demo product name and UIRootLogin
        // goes to SceneSerialNumber.
        isDemo = true;

        UIRootLogin.actionOnLogin = (Account account) =>
                {
                    // The account name goes into the path: account abc requests
                    // <strUrlCompany>/ac/abc.png.
                    ZENDENIAHttp.getNoEncrypt(HttpHelper.strUrlCompany + "/ac/" + account.strAccount + ".png",
                                         (str) =>
                                         {
                                             VideoPlayerPC.strMonitorSet = str;
                                             SceneLoading.OpenScene("SceneMain");
                                         });
                };

        UIRootSceneSerialNumber.actionOnLogin = () =>
                {
                    // The serial-number hook has no account, so it always fetches the fixed
                    // test.png resource.
                    ZENDENIAHttp.getNoEncrypt(HttpHelper.strUrlCompany + "/ac/test.png",
                                         (str) =>
                                         {
                                             VideoPlayerPC.strMonitorSet = str;
                                             SceneLoading.OpenScene("SceneMain");
                                         });
                };

        if (isDemo)
            strProductName = "VELLADEXDemo";
        else
            strProductName = "示例学校";
    }
}
