/*
 * These tests drive the app's scenes through Player command strings, then check the printed view
 * tree and live component state for the camera monitor grid, drill video, meter statistics,
 * weather panel and camera controllers. Each test starts a scene with Player.RunScene and sends
 * further commands through run, which joins every command's output into one string for
 * Assert.Contains. Statics such as VideoPlayerPC.strMonitorSet, strVideoUrlRoot,
 * ShuiDianbiaoAni.BiaoType and Time.timeScale outlive a test. Tests that change them reset them
 * afterwards, and the shared xUnit collection keeps these tests from running in parallel.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using UnityEngine;
using Xunit;

// Video monitoring, drill video, meter page, weather and camera control, and their rules.
[Collection("app")]
public class ViewTests
{
    /// <summary>
    /// Runs the commands in order and concatenates their outputs, so the result of a "show" can be
    /// searched together with what came before it; with no commands it returns the empty string.
    /// </summary>
    static string run(params string[] commands)
    {
        string s = "";
        foreach (string c in commands)
            s += Player.Execute(c);
        return s;
    }

    /// <summary>
    /// Expands a mouse drag into four commands: move to the start, press, move to the end, release.
    /// Coordinates are screen pixels, with (960, 540) used as the screen centre throughout; button
    /// 0 drags with the left button and 1 with the right.
    /// </summary>
    static string[] drag(int button, float x0, float y0, float x1, float y1)
    {
        return new[] { $"mouse {x0} {y0}", $"press {button}", $"mouse {x1} {y1}", $"release {button}" };
    }

    [Fact]
    public void VideoMonitoring()
    {
        // The monitor settings text is fetched over HTTP from the host named by the
        // CAMPUS_OUTSIDE_HOST environment variable and stored before RunScene, so the scene starts
        // with those cameras.
        string strUrl = Environment.GetEnvironmentVariable("CAMPUS_OUTSIDE_HOST") + "/ac/test.png";
        VideoPlayerPC.strMonitorSet = new StreamReader(new HttpClient().Send(new HttpRequestMessage(HttpMethod.Get, strUrl)).Content.ReadAsStream()).ReadToEnd();
        // This is the live saved preset list, not a copy; clearing it makes the preset button and
        // the save file start from a known empty state.
        List<string> listYuShe = SaveDataLocal.Instance.saveData.listCameraIDYuShe;
        listYuShe.Clear();
        // The camera icon paths are M followed by the floor group and the ID. P addresses the
        // first player clone under the grid, so clicks on P act on the oldest open player.
        string M = "Model/objSheXiangTou/SHTF", G = "UIRoot/MonitorGridVideo/", P = G + "VideoPlayerPC(Clone)/";
        string s = Player.RunScene("SceneMain", "toggle UIRoot/objZhuYeTogs/togSheBei on", "toggle UIRoot/objRightTogs/togJianKong on", "show");
        Assert.Contains("1003\n        txtBianHao | TextMesh \"教学楼走廊\"", s);
        Assert.DoesNotContain("1004", s);
        Assert.DoesNotContain("MonitorInfoPanel", s);
        // Enter and exit hover the icon; the show between them captures the info panel while it is
        // open.
        s = run("enter " + M + "2/1003", "show", "exit " + M + "2/1003");
        Assert.Contains("txtName | Text \"1003\"\n    txtDetail | Text \"教学楼走廊\"\n    txtUUID | Text \"3f2a8c10-5b6e-4d1a-9c01-000000001003\"\n    txtIP | Text \"127.0.0.103\"", s);
        s = run("click " + M + "2/1003", "show");
        Assert.Contains("player | Video path=http://127.0.0.1:9020/mag/hls/3f2a8c10-5b6e-4d1a-9c01-000000001003/1/live.m3u8 playing=true", s);
        // Opening a player hides the camera models, so no line of the tree starts with Model.
        Assert.DoesNotContain("\nModel", s);
        // The add button hides the grid and shows the models; the same camera again only raises a dialog.
        s = run("click " + G + "btnAddVideo", "click " + M + "2/1003", "show");
        // A zero scale hides the grid while keeping MonitorGridVideo.Instance and its players
        // alive.
        Assert.Equal(Vector3.zero, MonitorGridVideo.Instance.transform.localScale);
        Assert.Contains("txtContent | Text \"该监控画面已打开\"", s);
        run("click UIRoot/SingleBtnDialog(Clone)/traRoot/btnOk", "wait 0.3");
        // With this root, the next player's path is the root with IP replaced by the camera's IP,
        // as the 1001 stream path checked below shows.
        VideoPlayerPC.strVideoUrlRoot = "rtsp://u@IP:554/ch1/sub";
        s = run("click " + M + "1/1001", "show");
        Assert.Equal(Vector3.one, MonitorGridVideo.Instance.transform.localScale);
        Assert.Contains("player | Video path=rtsp://u@127.0.0.101:554/ch1/sub playing=true", s);
        // Three children are the two open players (1003 and 1001) plus the add button.
        Assert.Equal(3, MonitorGridVideo.Instance.transform.childCount);
        // Close the first player (1003), then maximise and restore the one left (1001).
        s = run("click " + P + "btnClose", "click " + P + "btnMax", "show");
        Assert.Equal(2, MonitorGridVideo.Instance.transform.childCount);
        // Maximising switches the stream from sub to main, swaps the button sprite, hides the add
        // button and enlarges the cells to 960x360; the second click restores all four.
        Assert.Contains("path=rtsp://u@127.0.0.101:554/ch1/main playing=true\n      btnMax | Image sprite=imgvideomin", s);
        Assert.DoesNotContain("btnAddVideo", s);
        Assert.Equal(new Vector2(960, 360), MonitorGridVideo.Instance.getGrid().cellSize);
        s = run("click " + P + "btnMax", "show");
        Assert.Contains("path=rtsp://u@127.0.0.101:554/ch1/sub playing=true\n      btnMax | Image sprite=imgvideomax", s);
        Assert.Contains("btnAddVideo", s);
        Assert.Equal(new Vector2(320, 180), MonitorGridVideo.Instance.getGrid().cellSize);
        // Presets: at most six, the oldest dropped, saved; a second click removes it.
        listYuShe.AddRange(new[] { "9", "1002", "8", "7", "6", "1005" });
        string strSave = Application.persistentDataPath + "/SaveDataLocal";
        // Adding 1001 to a full list drops the oldest entry, "9", so six remain, and the list is
        // written to the save file at once.
        s = run("click " + P + "btnYuShe", "show");
        Assert.Contains("txtBtnYuShe | Text \"取消预设\"", s);
        Assert.Contains("\"listCameraIDYuShe\":[\"1002\",\"8\",\"7\",\"6\",\"1005\",\"1001\"]", File.ReadAllText(strSave));
        // A second click removes 1001 and saves again, leaving five entries.
        s = run("click " + P + "btnYuShe", "show");
        Assert.Contains("txtBtnYuShe | Text \"预设\"", s);
        Assert.Contains("\"listCameraIDYuShe\":[\"1002\",\"8\",\"7\",\"6\",\"1005\"]", File.ReadAllText(strSave));
        // Closing the last player hides the grid and shows the models again.
        s = run("click " + P + "btnClose", "show");
        Assert.DoesNotContain("MonitorGridVideo", s);
        Assert.Contains("\nModel", s);
        // Three open, the first maximised and closed: the other two and the add button show again.
        s = run("click " + M + "1/1001", "click " + G + "btnAddVideo", "click " + M + "2/1003", "click " + G + "btnAddVideo",
            "click " + M + "3/1005", "click " + P + "btnMax", "click " + P + "btnClose", "show");
        // Splitting on the marker and subtracting one counts how often it appears: both remaining
        // players are back on sub streams, so none stays maximised.
        Assert.Equal(2, s.Split("ch1/sub playing=true").Length - 1);
        Assert.Contains("btnAddVideo", s);
        Assert.Equal(new Vector2(320, 180), MonitorGridVideo.Instance.getGrid().cellSize);
        // One-key presets close every open player, then reopen the known saved cameras.
        s = run("click UIRoot/btnYuShe", "show");
        Assert.DoesNotContain("该监控画面已打开", s);
        Assert.DoesNotContain("127.0.0.103", s);
        Assert.Contains("path=rtsp://u@127.0.0.102:554/ch1/sub playing=true", s);
        Assert.Contains("path=rtsp://u@127.0.0.105:554/ch1/sub playing=true", s);
        Assert.Equal(3, MonitorGridVideo.Instance.transform.childCount);
        // Emptied at the end because the list lives on in the save data used by later runs.
        listYuShe.Clear();
    }

    [Fact]
    public void DrillVideo()
    {
        // Turning on the drill tab opens a VideoDialog that plays its clip full screen.
        string s = Player.RunScene("SceneMain", "toggle UIRoot/objZhuYeTogs/togYanLian on", "show");
        // The component is taken before the dialog closes, so its player can still be checked
        // after the dialog leaves the tree.
        VideoDialog dialog = GameObject.Find("UIRoot/VideoDialog(Clone)").GetComponent<VideoDialog>();
        Assert.Contains("videoPlayer | Video path=yanxivideo playing=true\n    rawImage | RawImage tex=1920x1080", s);
        Assert.False(dialog.videoPlayer.isLooping);
        Assert.Equal(new Vector2(Screen.width, Screen.height), dialog.rawImage.GetComponent<RectTransform>().sizeDelta);
        s = run("click UIRoot/VideoDialog(Clone)/btnClose", "show");
        Assert.DoesNotContain("VideoDialog", s);
        Assert.False(dialog.videoPlayer.isPlaying);
        // The drill player on the main page hides its object when the clip ends.
        GameObject objYanLian = GameObject.Find("UIRoot").transform.Find("objYanLian").gameObject;
        objYanLian.SetActive(true);
        // The pause gives the newly activated object frames to run before play is called on it.
        run("wait 0.1");
        objYanLian.GetComponent<VideoPlayerPC>().play();
        Assert.Contains("player | Video path=" + Application.streamingAssetsPath + "/yanxivideo.mp4 playing=true", run("show"));
        // Waits run in real time while clip playback follows game time, so a one-second wait at
        // scale 4 covers four seconds of the clip.
        Time.timeScale = 4;
        run("wait 1");
        Time.timeScale = 1;
        Assert.False(objYanLian.activeSelf);
    }

    [Fact]
    public void MeterPage()
    {
        string T = "UIRoot/objTongjiPage/";
        // The tree is printed before and after switching to the info tab, both into one string.
        string s = Player.RunScene("SceneDianBiao", "show", "toggle UIRoot/objdianbiaoPage/togBiaojuxingxi on", "show");
        Assert.Contains("txtDushu | Text \"电表读数 4032.4 kWh\"", s);
        Assert.Contains("txtbiaojudushu | Text \"4032.4 KWh\"", s);
        // Only the text after the toggle's printed state is searched, so the reading line must be
        // gone once the info tab is on.
        Assert.DoesNotContain("txtDushu", s.Substring(s.IndexOf("togBiaojuxingxi | Toggle on")));
        s = run("toggle UIRoot/objdianbiaoPage/togYunxing on", "show");
        Assert.Contains("txtDushu", s);
        Assert.DoesNotContain("txtbiaojudushu", s);
        // The meter door swings open (electric meter shown, water meter hidden).
        Assert.Contains("Model\n  DB\n    dianbiaomen\n", s);
        Assert.DoesNotContain("shuibiaomen", s);
        run("wait 1.6");
        // After 1.6 s the meter door has swung to a local yaw of 105 degrees.
        Assert.Equal(105, GameObject.Find("Model/DB/dianbiaomen").transform.localEulerAngles.y, 0.01);
        // Statistics: day (24 hours) first, then year (12 months) and month (30 days).
        s = run("click UIRoot/objdianbiaoPage/btnChaKan", "show");
        Assert.DoesNotContain("objdianbiaoPage", s);
        // The day view is shown first, with hours on the horizontal axis.
        Assert.Contains("txtBiaoming | Text \"9楼用电量统计表-9JAL2\"\n    txtDanwei | Text \"kWh\"\n    txtHengzhouDanwei | Text \"时\"\n    txtNianFen | Text \"2020\"", s);
        // Bars are labelled from 0, so a last label of 23 with no 24 means 24 hourly bars.
        Assert.Contains("ZhuZhuangMapItem(Clone) | Text \"23\"", s);
        Assert.DoesNotContain("ZhuZhuangMapItem(Clone) | Text \"24\"", s);
        Assert.Contains("txtZongzhou0 | Text \"0\"", s);
        // The day view reads the hourly values of year 2020, month index 5, day index 8; hour 0 is
        // the first bar.
        DianBiaoTongJiPage.DianBiaoYue yue = DianBiaoTongJiPage.dianBiaoTotelData.dicDianbiaoDataNian["2020"].listDianbiaoYue[5];
        int value = yue.listDianbiaoRi[8].listDianbiaoShi[0].dianbiaoShiTotel;
        s = run("enter " + T + "objHengzhou/ZhuZhuangMapItem(Clone)/Image", "show");
        Assert.Contains("Image | Image sprite=none fill=1\n          txtData | Text \"" + value + "\"", s);
        // txtZongzhou5 holds the top axis value and txtZongzhou0 the zero, so a bar's height is
        // its value over the top value times 290 pixels.
        float top = float.Parse(GameObject.Find(T + "objZongzhou/txtZongzhou5").GetComponent<UnityEngine.UI.Text>().text);
        Assert.Equal(value / top * 290, GameObject.Find(T + "objHengzhou/ZhuZhuangMapItem(Clone)/Image").GetComponent<RectTransform>().sizeDelta.y, 0.01);
        Assert.DoesNotContain("txtData", run("exit " + T + "objHengzhou/ZhuZhuangMapItem(Clone)/Image", "show"));
        // The year view has 12 monthly bars, labelled 0 to 11.
        s = run("toggle " + T + "togNian on", "show");
        Assert.Contains("txtHengzhouDanwei | Text \"月\"", s);
        Assert.Contains("ZhuZhuangMapItem(Clone) | Text \"11\"", s);
        Assert.DoesNotContain("ZhuZhuangMapItem(Clone) | Text \"12\"", s);
        // The month view has 30 daily bars, labelled 0 to 29.
        s = run("toggle " + T + "togYue on", "show");
        Assert.Contains("txtHengzhouDanwei | Text \"日\"", s);
        Assert.Contains("ZhuZhuangMapItem(Clone) | Text \"29\"", s);
        Assert.DoesNotContain("ZhuZhuangMapItem(Clone) | Text \"30\"", s);
        s = run("toggle " + T + "togRi on", "show");
        Assert.Contains("ZhuZhuangMapItem(Clone) | Text \"23\"", s);
        Assert.DoesNotContain("ZhuZhuangMapItem(Clone) | Text \"24\"", s);
        // Closing the statistics page brings back the meter page.
        s = run("click " + T + "btnClose", "show");
        Assert.DoesNotContain("objTongjiPage", s);
        Assert.Contains("objdianbiaoPage", s);
        // Water meter (BiaoType 1): water texts, the water door shown, tons after a redraw.
        ShuiDianbiaoAni.BiaoType = 1;
        try
        {
            s = Player.RunScene("SceneDianBiao", "click UIRoot/objdianbiaoPage/btnChaKan", "show", "toggle " + T + "togNian on", "show");
            // The first show, still in the day view, already has tons and the hour axis.
            Assert.Contains("txtDanwei | Text \"吨\"\n    txtHengzhouDanwei | Text \"时\"", s);
            Assert.Contains("Model\n  SB\n    shuibiaomen\n", s);
            Assert.Contains("txtBiaoming | Text \"9楼用水量统计表-7GOS2\"\n    txtDanwei | Text \"吨\"", s);
            s = run("click " + T + "btnClose", "toggle UIRoot/objdianbiaoPage/togBiaojuxingxi on", "show", "toggle UIRoot/objdianbiaoPage/togYunxing on", "show");
            // The reading and its unit both switch to the water meter.
            Assert.Contains("txtbiaojudushu | Text \"3248.4 t\"", s);
            Assert.Contains("txtDushu | Text \"水表读数 3248.4 t\"", s);
        }
        finally
        {
            ShuiDianbiaoAni.BiaoType = 0;
        }
    }

    [Fact]
    public void WeatherPanel()
    {
        // The two-second wait lets the weather panel fill in before the tree is printed.
        string s = Player.RunScene("SceneMain", "wait 2", "show");
        Assert.Contains("txtChengshi | Text \"常州市\"\n      txtWendu | Text \"22℃\"\n      txtKongqi | Text \"空气质量 64\"\n"
            + "      txtRiqi | Text \"2024-05-20\"\n      txtFengli | Text \"风力 ≤3\"\n      txtFengxiang | Text \"风向 东南\"\n"
            + "      imgTianqi | Image sprite=none fill=1\n        txtTianqi | Text \"多云\"", s);
    }

    [Fact]
    public void CameraControl()
    {
        Player.RunScene("SceneMain");
        ZENDENIACameraControl control = UIRootMain.Instance.cameraControl;
        Transform cam = Camera.main.transform;
        // The start pose is kept, because leaving first person must return the camera exactly
        // here.
        Vector3 pos0 = cam.position;
        Quaternion rot0 = cam.rotation;
        // Left drag pans on the ground plane; a drag toward the horizon would leave the bounds and is refused.
        run(drag(0, 960, 540, 960, 440));
        Assert.NotEqual(pos0.x, cam.position.x);
        Assert.Equal(pos0.y, cam.position.y, 0.001);
        Vector3 pos1 = cam.position;
        // A 460-pixel drag downward would take the camera out of its bounds, so the whole step is
        // dropped rather than clamped.
        run(drag(0, 960, 540, 960, 1000));
        Assert.Equal(pos1, cam.position);
        // Right drag: the cursor turns 45 degrees around the screen centre, the camera yaws 45 degrees.
        run(drag(1, 1260, 840, 960, 840));
        Assert.Equal(rot0.eulerAngles.y + 45, cam.eulerAngles.y, 0.01);
        // The exact screen centre has no angle: a right drag from there turns nothing.
        run(drag(1, 960, 540, 1260, 540));
        Assert.Equal(rot0.eulerAngles.y + 45, cam.eulerAngles.y, 0.01);
        // Scroll zooms within 20..70; a step that would leave the range is dropped.
        run("scroll 5");
        Assert.Equal(65, Camera.main.fieldOfView, 0.001);
        run("scroll 10", "scroll -50");
        Assert.Equal(65, Camera.main.fieldOfView, 0.001);
        // Auto-rotate turns the camera; a drag pauses it, and it resumes after 60 s.
        control.isAutoRotate = true;
        float yaw = cam.eulerAngles.y;
        run("wait 0.2");
        Assert.NotEqual(yaw, cam.eulerAngles.y);
        // Any drag switches auto-rotate off and starts the pause.
        run(drag(0, 960, 540, 960, 500));
        Assert.False(control.isAutoRotate);
        yaw = cam.eulerAngles.y;
        run("wait 0.2");
        Assert.Equal(yaw, cam.eulerAngles.y);
        // At scale 60, a 1.2-second real wait covers 72 s of game time, past the 60-second pause.
        Time.timeScale = 60;
        try
        {
            run("wait 1.2");
        }
        finally
        {
            Time.timeScale = 1;
        }
        Assert.True(control.isAutoRotate);
        // Switched off so the first-person checks below are not turned by auto-rotate.
        control.isAutoRotate = false;
        // First person: the camera flies to the object and follows it; a scroll reverts to the start view.
        GameObject objPerson = new GameObject("person");
        objPerson.transform.position = new Vector3(10, 5, 10);
        objPerson.transform.rotation = Quaternion.Euler(0, 45, 0);
        control.setFirstPerson(objPerson);
        // At scale 4 the 0.7-second wait covers 2.8 s of game time for the flight to the object.
        Time.timeScale = 4;
        try
        {
            run("wait 0.7");
            Assert.Equal(objPerson, control.objFirstPerson);
            // After arrival, the camera follows each move of the object, matching its position and
            // its 45-degree yaw.
            objPerson.transform.position = new Vector3(20, 5, 10);
            run("wait 0.1");
            Assert.Equal(new Vector3(20, 5, 10), cam.position);
            Assert.Equal(45, cam.eulerAngles.y, 0.01);
            // A scroll leaves first person, resets the field of view to 60 and flies back; the
            // following wait lets that flight finish before the pose is compared.
            run("scroll 1");
            Assert.Null(control.objFirstPerson);
            Assert.Equal(60, Camera.main.fieldOfView, 0.001);
            run("wait 0.7");
        }
        finally
        {
            Time.timeScale = 1;
        }
        Assert.Equal(pos0, cam.position);
        Assert.Equal(rot0.eulerAngles, cam.eulerAngles);
    }

    [Fact]
    public void CameraControlCentersAndDialog()
    {
        Player.RunScene("SceneDianBiao");
        // Center: horizontal drag orbits the screen-centre point, vertical drag pitches up to the 15 degree limit.
        Camera cam = new GameObject("cam").AddComponent<Camera>();
        cam.transform.position = new Vector3(0, 10, -20);
        cam.transform.rotation = Quaternion.Euler(26.565f, 0, 0);
        Transform model = new GameObject("model").transform;
        ZENDENIACameraControlCenter center = ZENDENIACameraControlCenter.Create(cam, model);
        // 192 pixels, a tenth of the screen width, turns the camera 36 degrees, a tenth of a
        // circle, while the orbit keeps its distance from the centre point.
        run(drag(0, 960, 540, 1152, 540));
        Assert.Equal(36, cam.transform.eulerAngles.y, 0.01);
        Assert.Equal(Math.Sqrt(500), cam.transform.position.magnitude, 0.01);
        // 108 pixels, a tenth of the screen height, lowers the pitch by 7 degrees, from 26.565 to
        // 19.565.
        run(drag(0, 960, 540, 960, 648));
        Assert.Equal(19.565, cam.transform.eulerAngles.x, 0.01);
        // Of these two drags only one applies: 19.565 drops to 12.565, and the next step to 5.565
        // is refused rather than clamped.
        run(drag(0, 960, 540, 960, 648));
        run(drag(0, 960, 540, 960, 648));
        Assert.Equal(12.565, cam.transform.eulerAngles.x, 0.01);
        // A wheel notch zooms 2.5 degrees at any frame time.
        run("scroll 2");
        Assert.Equal(65, cam.fieldOfView, 0.001);
        // Destroyed so it stops reacting to the drags meant for the second controller.
        UnityEngine.Object.DestroyImmediate(center);
        // Center1: horizontal drag orbits the model the other way, vertical drag moves the height within bounds.
        cam.transform.position = new Vector3(0, 10, -20);
        cam.transform.rotation = Quaternion.Euler(26.565f, 0, 0);
        // The bounds span -15..15 in y around the origin, which limits the height moves below.
        ZENDENIACameraControlCenter1.Create(cam, model, new Bounds(Vector3.zero, new Vector3(100, 30, 100)));
        // The same 192-pixel drag now gives 324 degrees, that is -36, the opposite way round.
        run(drag(0, 960, 540, 1152, 540));
        Assert.Equal(324, cam.transform.eulerAngles.y, 0.01);
        // A 100-pixel drag down moves the camera 20 units, from a height of 10 to -10.
        run(drag(0, 960, 540, 960, 640));
        Assert.Equal(-10, cam.transform.position.y, 0.01);
        // A second step would reach -30, outside the bounds, so the height stays at -10.
        run(drag(0, 960, 540, 960, 640));
        Assert.Equal(-10, cam.transform.position.y, 0.01);
        // The field of view carries over as 65 from the first controller; two notches back give
        // 60.
        run("scroll -2");
        Assert.Equal(60, cam.fieldOfView, 0.001);
        // CameraControlDialog moves the Transform it was given while a button is held; btnManYou sets the fixed pose.
        GameObject objDialog = View.Parse("CameraControlDialog RectTransform\n  btnRotateUp Button\n  btnRotateDown Button\n"
            + "  btnRotateLeft Button\n  btnRotateRight Button\n  btnForward Button\n  btnBackWard Button\n  btnManYou Button");
        Transform target = new GameObject("target").transform;
        ((CameraControlDialog)PPPUIBase.addScript(objDialog, "CameraControlDialog")).show(target);
        run("down CameraControlDialog/btnForward", "wait 0.5", "up CameraControlDialog/btnForward");
        float z = target.position.z;
        Assert.InRange(z, 0.3f, 1f);
        // The extra wait after release checks that motion stops, and an unchanged z shows that
        // rotating does not move the target.
        run("down CameraControlDialog/btnRotateRight", "wait 0.5", "up CameraControlDialog/btnRotateRight", "wait 0.2");
        Assert.Equal(z, target.position.z);
        Assert.InRange(target.eulerAngles.y, 12f, 30f);
        run("down CameraControlDialog/btnRotateUp", "wait 0.3", "up CameraControlDialog/btnRotateUp");
        // An x angle of 335..352 is a pitch of -25..-8 degrees, the way the up button turns.
        Assert.InRange(target.eulerAngles.x, 335f, 352f);
        target.position = new Vector3(1, 2, 3);
        run("click CameraControlDialog/btnManYou");
        // From (1, 2, 3), x and y are kept and z becomes 23.5.
        Assert.Equal(new Vector3(1, 2, 23.5f), target.position);
        // Rotations are compared by angle, because Euler angles near -90 degrees of pitch have
        // more than one form.
        Assert.True(Quaternion.Angle(Quaternion.Euler(-90, 0, 0), target.rotation) < 0.01f);
    }

    [Fact]
    public void MonitorSettingsRules()
    {
        // Both statics are emptied so the scene starts with no camera info and no URL root before
        // initData is called by hand.
        VideoPlayerPC.strMonitorSet = VideoPlayerPC.strVideoUrlRoot = "";
        Player.RunScene("SceneMain");
        List<GameObject> listIcon = new List<GameObject>();
        foreach (string id in new[] { "1001", "1002", "1003", "1004" })
            listIcon.Add(GameObject.Find("Model/objSheXiangTou").transform.Find("SHTF" + (id[3] < '3' ? 1 : 2) + "/" + id).gameObject);
        // A UTF-8 BOM is stripped, CRLF and lone CR break lines, lines without a UUID are dropped, a repeated ID keeps the last line.
        VideoPlayerPC.initData("\uFEFFrtsp://root/IP\r\n1001_u1_a_ip1\r1002_u2_b_ip2\n\n1003__c_ip3\r\n1004\r\n1001_u1b_a2", listIcon);
        Assert.Equal("rtsp://root/IP", VideoPlayerPC.strVideoUrlRoot);
        // 1001 keeps its first place in the key order even though its later line replaced the
        // info.
        Assert.Equal(new[] { "1001", "1002" }, VideoPlayerPC.dicMonitorID.Keys);
        Assert.Equal("u1b", VideoPlayerPC.dicMonitorID["1001"].strUUID);
        Assert.Equal("", VideoPlayerPC.dicMonitorID["1001"].strIP);
        Assert.Equal("ip2", VideoPlayerPC.dicMonitorID["1002"].strIP);
        // Only icons whose ID has info are active.
        Assert.Equal(new[] { true, true, false, false }, listIcon.ConvertAll(o => o.activeSelf));
        Assert.Equal("a2", listIcon[0].transform.Find("txtBianHao").GetComponent<TextMesh>().text);
        // A first line that is no URL keeps the previous root and is not read as a camera.
        VideoPlayerPC.initData("1003_u3_c_ip3\n1004_u4_d_ip4", listIcon);
        Assert.Equal("rtsp://root/IP", VideoPlayerPC.strVideoUrlRoot);
        Assert.Equal(new[] { "1004" }, VideoPlayerPC.dicMonitorID.Keys);
        // An icon without info gets an empty label, and a click opens its player with empty fields.
        MonitorItemTip tip = listIcon[2].AddComponent<MonitorItemTip>();
        // With null info, the label is set to an empty string instead of failing.
        tip.setValue("1003", null);
        Assert.Equal("", tip.label.text);
        MonitorItemTip.openCamera("1003", null);
        // With no IP, the placeholder in the root is replaced by an empty string: the root with IP
        // removed gives the path checked here.
        Assert.Equal("rtsp://root/", MonitorGridVideo.Instance.transform.GetChild(0).GetComponent<VideoPlayerPC>().strPath);
    }

    [Fact]
    public void MeterAxisRounding()
    {
        Player.RunScene("SceneDianBiao");
        DianBiaoTongJiPage page = GameObject.Find("UIRoot").transform.Find("objTongjiPage").GetComponent<DianBiaoTongJiPage>();
        // The largest bar rounds up to a multiple of its order of magnitude; the labels step by a fifth.
        foreach (int[] c in new[] { new[] { 437, 500 }, new[] { 1000, 1000 }, new[] { 1001, 2000 }, new[] { 10001, 20000 }, new[] { 184321, 200000 } })
        {
            DianBiaoTongJiPage.DianBiaoRi ri = new DianBiaoTongJiPage.DianBiaoRi();
            // A 50 beside the tested value keeps the tested bar the largest in every case.
            ri.listDianbiaoShi.Add(new DianBiaoTongJiPage.DianBiaoShi { dianbiaoShiTotel = 50 });
            ri.listDianbiaoShi.Add(new DianBiaoTongJiPage.DianBiaoShi { dianbiaoShiTotel = c[0] });
            DianBiaoTongJiPage.DianBiaoYue yue = new DianBiaoTongJiPage.DianBiaoYue();
            yue.listDianbiaoRi.Add(ri);
            DianBiaoTongJiPage.DianBiaoNian nian = new DianBiaoTongJiPage.DianBiaoNian();
            nian.listDianbiaoYue.Add(yue);
            DianBiaoTongJiPage.DianBiaoTotel data = new DianBiaoTongJiPage.DianBiaoTotel();
            data.dicDianbiaoDataNian["2020"] = nian;
            // Draws the day view from the single day built above.
            page.SetUpDianbiaoUI(data, "kWh", "时", "2020", 0, 0, "t", DianBiaoTongJiPage.RIQITOGENUM.RI);
            Transform axis = page.objZongzhou.transform;
            // Child 0 of the axis holds the top value and child 4 a fifth of it, so 437 gives
            // labels 500 and 100.
            Assert.Equal(c[1].ToString(), axis.GetChild(0).GetComponent<UnityEngine.UI.Text>().text);
            Assert.Equal((c[1] / 5).ToString(), axis.GetChild(4).GetComponent<UnityEngine.UI.Text>().text);
            Assert.Equal(2, page.objHengzhou.transform.childCount);
            // The second bar's height scales to 290 pixels at the axis top: 437 * 290 / 500 is
            // about 253.46.
            Assert.Equal(c[0] * 290f / c[1], page.objHengzhou.transform.GetChild(1).GetChild(0).GetComponent<RectTransform>().sizeDelta.y, 0.01);
        }
    }
}
