/*
 * Scene-level tests that run whole Unity scenes through Player commands ("click", "type",
 * "toggle", "wait", "show") and check the active scene, object visibility, the save file and the
 * hierarchy text printed by "show". Repo resolves stub and data paths from the repository root.
 * Obj looks up an object by root name and then by transform path. Loading seeds SceneLoading's
 * static target and back history before running its scene. Tests that change global state such as
 * Time.timeScale, PATH or ZENDENIAGameConfig.isDemo restore it in finally blocks.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

[Collection("app")]
public class SceneFlowTests
{
    public SceneFlowTests(AppFixture fixture) { }

    /// <summary>
    /// Goes four directories up from the test binaries to reach the repository root.
    /// </summary>
    static string Repo(string strPath) { return Path.GetFullPath(Path.Combine(AppContext.BaseDirectory, "../../../..", strPath)); }

    static GameObject Obj(string strPath)
    {
        // Splitting with a count of 2 keeps the rest of the path whole. For example,
        // "UIRoot/imgFenYeNengHao/txtZongDianLiang" gives root "UIRoot" and child path
        // "imgFenYeNengHao/txtZongDianLiang". Transform.Find also finds inactive children, so
        // hidden objects can still be checked. First throws if no root has the name.
        string[] arr = strPath.Split('/', 2);
        GameObject root = SceneManager.GetActiveScene().GetRootGameObjects().First(g => g.name == arr[0]);
        return arr.Length == 1 ? root : root.transform.Find(arr[1]).gameObject;
    }

    [Fact]
    public void LoginSignsInRemembersAutoLogsInStartsKeyboardAndQuits()
    {
        bool isDemo = ZENDENIAGameConfig.isDemo;
        string strPath = Environment.GetEnvironmentVariable("PATH"), strSave = Path.Combine(Application.persistentDataPath, "SaveDataLocal");
        // Demo mode is turned off so a sign-in leads to SceneMain. The stub osk folder is put
        // first on PATH, so it is found before any real one.
        ZENDENIAGameConfig.isDemo = false;
        Environment.SetEnvironmentVariable("PATH", Repo("stubs/osk") + ":" + strPath);
        SaveDataLocal.Instance.saveData.isSaveLocal = true;
        SaveDataLocal.Instance.saveData.strAccount = "";
        // The osk processes that already exist are noted, so only those started by the click below
        // are killed and counted.
        int[] arrBefore = Process.GetProcessesByName("osk").Select(p => p.Id).ToArray();
        try
        {
            Player.RunScene("SceneLogin", "click UIRoot/inputAccount", "wait 0.5");
            Process[] arrOsk = Process.GetProcessesByName("osk").Where(p => !arrBefore.Contains(p.Id)).ToArray();
            foreach (Process pro in arrOsk)
                pro.Kill();
            Assert.NotEmpty(arrOsk);

            // Signed in without remembering: the account is not written to the save file.
            Player.RunScene("SceneLogin", "toggle UIRoot/togJiZhu off", "type UIRoot/inputAccount admin", "type UIRoot/inputPassword 123456", "click UIRoot/btnSignIn", "wait 3");
            Assert.Equal("SceneMain", SceneManager.GetActiveScene().name);
            Assert.Contains("\"isSaveLocal\":false", File.ReadAllText(strSave));
            Assert.DoesNotContain("\"strAccount\":\"admin\"", File.ReadAllText(strSave));
            Player.RunScene("SceneLogin");
            // A wrong password with remembering on still writes isSaveLocal true, and the error
            // dialog keeps the scene on SceneLogin.
            string strOut = Player.Execute("toggle UIRoot/togJiZhu on") + Player.Execute("type UIRoot/inputAccount admin")
                + Player.Execute("type UIRoot/inputPassword 12345") + Player.Execute("click UIRoot/btnSignIn") + Player.Execute("wait 2") + Player.Execute("show");
            Assert.Contains("\"isSaveLocal\":true", File.ReadAllText(strSave));
            Assert.Contains("txtContent | Text \"密码错误\"", strOut);
            Assert.Equal("SceneLogin", SceneManager.GetActiveScene().name);

            strOut = Player.Execute("type UIRoot/inputPassword 123456") + Player.Execute("click UIRoot/btnSignIn") + Player.Execute("wait 3") + Player.Execute("show");
            Assert.Equal("SceneMain", SceneManager.GetActiveScene().name);
            // The back history ends with the scene the sign-in came from.
            Assert.Equal("SceneLogin", SceneLoading.listLastSceneName.Last());
            Assert.Contains("\"strAccount\":\"admin\",\"strPassword\":\"123456\"", File.ReadAllText(strSave));
            Assert.Contains("1006_", VideoPlayerPC.strMonitorSet);
            Assert.Contains("txtBianHao | TextMesh \"校门\"", strOut);

            // The monitor set is cleared so the auto-login below has to fill it again to pass the
            // check on 1006_.
            VideoPlayerPC.strMonitorSet = "";
            Player.RunScene("SceneLogin", "wait 1");
            Assert.Equal("admin", Obj("UIRoot/inputAccount").GetComponent<InputField>().text);
            Assert.Equal("SceneLogin", SceneManager.GetActiveScene().name);
            // The saved account fills the field, and after 1 s the scene is still SceneLogin.
            // Speeding game time up 20 times lets the auto-login delay pass, and the scene is then
            // expected to be SceneMain.
            Time.timeScale = 20;
            Player.Execute("wait 2");
            Time.timeScale = 1;
            Player.Execute("wait 2");
            Assert.Equal("SceneMain", SceneManager.GetActiveScene().name);
            Assert.Contains("1006_", VideoPlayerPC.strMonitorSet);

            Player.RunScene("SceneLogin", "click UIRoot/btnQuit");
            // Quitting is recorded in this flag, which the assert reads.
            Assert.True(Player.s_QuitRequested);
        }
        finally
        {
            // Restored here as well, since an assert failing while the speed is 20 would otherwise
            // leave it raised for later tests.
            Time.timeScale = 1;
            ZENDENIAGameConfig.isDemo = isDemo;
            Environment.SetEnvironmentVariable("PATH", strPath);
        }
    }

    [Fact]
    public void DemoLoginGoesToSerialNumberWhichTheLicenceServerRefuses()
    {
        // Relies on isDemo being true by default, which the previous test puts back in its finally
        // block.
        Assert.True(ZENDENIAGameConfig.isDemo);
        Player.RunScene("SceneLogin", "wait 1");
        Assert.Equal("SceneSerialNumber", SceneManager.GetActiveScene().name);
        string strOut = Player.Execute("type UIRoot/inputPassword 1234-5678") + Player.Execute("click UIRoot/btnSignIn") + Player.Execute("wait 2") + Player.Execute("show");
        Assert.Contains("SingleBtnDialog(Clone)", strOut);
        Assert.Contains("txtContent | Text \"序列号“1234-5678”无效：授权验证未通过\"", strOut);
        Assert.Equal("SceneSerialNumber", SceneManager.GetActiveScene().name);
        Assert.NotEqual("1234-5678", SaveDataLocal.Instance.saveData.strSerialNumber);
    }

    static string Loading(string strTarget, string strBack, params string[] arrCommand)
    {
        // The back history holds just strBack, so any way back leads there. The appended "ACTIVE
        // name" lets callers check the final scene with EndsWith.
        SceneLoading.listLastSceneName.Clear();
        SceneLoading.listLastSceneName.Add(strBack);
        SceneLoading.strCurrentSceneName = strTarget;
        return Player.RunScene("SceneLoading", arrCommand) + "ACTIVE " + SceneManager.GetActiveScene().name;
    }

    [Fact]
    public void LoadingProgressesLoadsGoesBackQuitsAndTakesTheBundlePath()
    {
        // Five show dumps taken on successive commands catch the progress fill at 0.3 and at 0.6.
        string strOut = Loading("SceneSerialNumber", "SceneLogin", "show", "show", "show", "show", "show");
        Assert.Contains("imgJindu | Image sprite=none fill=0.3", strOut);
        Assert.Contains("imgJindu | Image sprite=none fill=0.6", strOut);
        Assert.EndsWith("ACTIVE SceneSerialNumber", strOut);
        // Quitting in the middle of loading leaves SceneLoading active.
        Assert.EndsWith("ACTIVE SceneLoading", Loading("SceneSerialNumber", "SceneLogin", "click UIRoot/btnQuit"));
        Assert.True(Player.s_QuitRequested);
        string strNope = SceneLoading.getLocalPath("SceneNope");
        // A stale file is placed at the local path of an unknown scene. Loading is expected to
        // fall back to the back scene and delete that file.
        Directory.CreateDirectory(Path.GetDirectoryName(strNope));
        File.WriteAllText(strNope, "stale");
        Assert.EndsWith("ACTIVE SceneSerialNumber", Loading("SceneNope", "SceneSerialNumber", "wait 1"));
        Assert.False(File.Exists(strNope));
        try
        {
            // A bundle at a local address (the default, beside the build) is loaded from there.
            SceneLoading.setAssetBundleSceneNames(new[] { "SceneDianBiao" });
            Assert.EndsWith("ACTIVE SceneDianBiao", Loading("SceneDianBiao", "SceneLogin", "wait 1"));
            // With a remote address, the failed download is logged, no file is left behind, and
            // loading goes back to SceneSerialNumber. A file then written at the local path loads
            // even though the remote address is still set.
            SceneLoading.setAssetBundleSceneNames(new[] { "SceneDianBiao" }, Environment.GetEnvironmentVariable("CAMPUS_OUTSIDE_HOST") + "/bundles");
            strOut = Loading("SceneDianBiao", "SceneSerialNumber", "wait 2");
            Assert.Contains("[ABDownLoad.download]文件下载失败", strOut);
            Assert.EndsWith("ACTIVE SceneSerialNumber", strOut);
            Assert.False(File.Exists(SceneLoading.getLocalPath("SceneDianBiao")));
            File.WriteAllText(SceneLoading.getLocalPath("SceneDianBiao"), "bundle");
            Assert.EndsWith("ACTIVE SceneDianBiao", Loading("SceneDianBiao", "SceneSerialNumber", "wait 2"));
        }
        finally
        {
            // Both the static address table and the written bundle are cleared, so other tests
            // load scenes normally.
            SceneLoading.dicSceneName_AssetBundleUrl.Clear();
            File.Delete(SceneLoading.getLocalPath("SceneDianBiao"));
        }
    }

    [Fact]
    public void MainSceneStartShowsBuildingsBreakersClockCamerasWeatherAndRanking()
    {
        // The monitor set is seeded from the stub server's data file, which supplies the cameras
        // checked below.
        VideoPlayerPC.strMonitorSet = File.ReadAllText(Repo("stubs/Servers/data/ac/test.txt"));
        string strOut = Player.RunScene("SceneMain", "wait 1");
        try
        {
            // The clock ticks after 60 s and the breakers are polled after 180 s: game time runs faster.
            Time.timeScale = 90;
            strOut += Player.Execute("wait 1.7");
            Time.timeScale = 10;
            strOut += Player.Execute("wait 2.5");
        }
        finally { Time.timeScale = 1; }
        strOut += Player.Execute("wait 2") + Player.Execute("show");
        Assert.DoesNotContain("TIMEOUT", strOut);
        Assert.Matches("txtTime \\| Text \"\\d{1,2}:\\d\\d", strOut);
        // The counts expected after the start are three daily usage readouts, 14 building
        // renderers set to on or off materials, and 14 bar chart values. Cameras 1001 and 1005
        // must appear with their labels, and 1004 and 1006 must not.
        Assert.Equal(3, Regex.Matches(strOut, "txtDayYongdian \\| TextMesh \"[\\d.]+\"").Count);
        Assert.Equal(14, Regex.Matches(strOut, "(zonghelou|jiaoxuelou|shitang)\\d+ \\| Renderer mat(Kai|Guan)\n").Count);
        Assert.Equal(14, Regex.Match(strOut, "chart \\| BarChart .* data=\\[([^\\]]*)\\]").Groups[1].Value.Split(',').Length);
        Assert.Matches("SHTF1\n +1001\n +txtBianHao \\| TextMesh \"综合楼东门\"", strOut);
        Assert.Matches("SHTF3\n +1005\n +txtBianHao \\| TextMesh \"食堂入口\"\nguanxian", strOut);
        Assert.DoesNotMatch(" 100[46]\n", strOut);
        Assert.Contains("txtChengshi | Text \"常州市\"", strOut);
        Assert.Contains("txtWendu | Text \"22℃\"", strOut);
    }

    [Fact]
    public void MapLayerTogglesAndPanelButtonsShowWhatUIRootMainSays()
    {
        // Prefixes for the four toggle groups that the steps below use.
        const string Z = "toggle UIRoot/objZhuYeTogs/", R = "toggle UIRoot/objRightTogs/", G = "toggle UIRoot/imgGuanXian/", F = "toggle UIRoot/objSHTChoose/";
        // Each step is a command followed by "path=1" or "path=0" pairs, giving whether that
        // object must be active in the hierarchy after the command.
        string[] arrStep =
        {
            Z + "togZhuYe on|Model/3DUI=1|Model/3DUI/objZonghe/txtDayYongdian=0",
            Z + "togZhuYe off|Model/3DUI=0",
            G + "togQiangDian on|guanxian/qiangdian=1", G + "togRuoDian on|guanxian/ruodian=1",
            G + "togShiPingXian on|guanxian/shipinxian=1", G + "togShuiGuan on|guanxian/shuiguan=1",
            G + "togQiangDian off|guanxian/qiangdian=0|guanxian/ruodian=1",
            Z + "togHangPai on|UIRoot/hangpaiCamera=1", "click UIRoot/hangpaiCamera/btnHangPaiBack|UIRoot/hangpaiCamera=0",
            Z + "togSheBei on|UIRoot/objRightTogs=1|UIRoot/imgFenYeNengHao=1|UIRoot/imgFenYeNengHao/txtZongDianLiang=1|Model/3DUI/objShitang/txtDayYongdian=1",
            R + "togJinGai on|Model/objJinGai=1", R + "togJinGai off|Model/objJinGai=0",
            R + "togGuangBo on|Model/objGuangBo=1", R + "togXiaoFangShuan on|Model/objXiaoFangShuan=1",
            R + "togJianKong on|UIRoot/objSHTChoose=1|Model/objSheXiangTou/SHTF1=1",
            F + "togF2 on|Model/objSheXiangTou/SHTF2=1", F + "togF2 off|Model/objSheXiangTou/SHTF2=0",
            R + "togJianKong off|UIRoot/objSHTChoose=0|Model/objSheXiangTou/SHTF1=0|Model/objSheXiangTou/SHTF3=0",
            R + "togShuiNengHao on|Model/jianzhu=0|Model/3DUI/objZonghe/txtDayYongshui=1|guanxian/toumingjianzhu=1|guanxian/shuiguan=1|UIRoot/imgFenYeNengHao/txtZongShuiLiang=1|UIRoot/imgFenYeNengHao/txtZongDianLiang=0",
            R + "togShuiNengHao off|Model=1|Model/jianzhu=1|guanxian=0|Model/3DUI=0",
            R + "togNengHao off|UIRoot/imgFenYeNengHao=0",
            R + "togNengHao on|UIRoot/imgFenYeNengHao=1|Model/3DUI=1",
            "click UIRoot/imgFenYeNengHao/btnChaKan|UIRoot/imgXiangQing=1", "click UIRoot/imgXiangQing/btnXQBack|UIRoot/imgXiangQing=0",
            "click UIRoot/imgFenYeNengHao/btnCloseFenYe|UIRoot/imgFenYeNengHao=0",
            "click UIRoot/btnBack|Model/3DUI=0|UIRoot/btnBack=0",
            Z + "togSheBei off|UIRoot/objRightTogs=0|Model/objGuangBo=0|Model/objXiaoFangShuan=0|Model=1",
            "click UIRoot/btnCloseRight|UIRoot/btnOpenRight=1|UIRoot/btnCloseRight=0",
        };
        Player.RunScene("SceneMain", "wait 0.5");
        foreach (string strStep in arrStep)
        {
            string[] arr = strStep.Split('|');
            // A successful command prints nothing, so any output here means the command itself
            // failed.
            Assert.Equal("", Player.Execute(arr[0]));
            foreach (string[] kv in arr.Skip(1).Select(s => s.Split('=')))
                Assert.True(Obj(kv[0]).activeInHierarchy == (kv[1] == "1"), arr[0] + ": " + kv[0]);
        }
        // The half second lets the panel animation finish: closing the right panel leaves the main
        // toggles scaled to 0, and reopening brings them back to 1.
        Player.Execute("wait 0.5");
        Assert.Equal(0f, Obj("UIRoot/objZhuYeTogs").transform.localScale.x);
        Player.Execute("click UIRoot/btnOpenRight");
        Player.Execute("wait 0.5");
        Assert.Equal(1f, Obj("UIRoot/objZhuYeTogs").transform.localScale.x);
        Assert.True(Obj("UIRoot/btnCloseRight").activeSelf && !Obj("UIRoot/btnOpenRight").activeSelf);
        string strOut = Player.Execute(Z + "togYanLian on") + Player.Execute("show");
        // The drill toggle is expected to open a VideoDialog whose player is already playing
        // yanxivideo.
        Assert.Matches("VideoDialog\\(Clone\\)\n +videoPlayer \\| Video path=yanxivideo playing=true", strOut);
    }
}
