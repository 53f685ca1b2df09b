using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Assets.Scripts.Common.Android;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

[Collection("app")]
public class LibraryTests
{
    const string KEY = PPPUNITY2CPP.UNITY2CPP_TYPE_KEY;
    readonly AppFixture fixture;

    public LibraryTests(AppFixture fixture)
    {
        this.fixture = fixture;
    }

    /// <summary>
    /// Pairs arguments as key, value; an odd last argument is ignored, and a repeated key keeps its
    /// later value.
    /// </summary>
    static Dictionary<string, string> msg(params string[] kv)
    {
        var dic = new Dictionary<string, string>();
        for (int i = 0; i + 1 < kv.Length; i += 2)
            dic[kv[i]] = kv[i + 1];
        return dic;
    }

    [Fact]
    public void NativeBridgeOnDesktop()
    {
        Player.RunScene("SceneSerialNumber");
        try
        {
            var map = msg("a", "1", "b", "2");
            // Keys and values are joined with \a (BEL) in insertion order; with checkNull, pairs
            // whose key or value is empty are dropped.
            Assert.Equal("a\a1\ab\a2", PPPUNITY2CPP.getStringWithMap(map));
            Assert.Equal(map, PPPUNITY2CPP.getMapWithString("a\a1\ab\a2"));
            Assert.Equal("a\a1", PPPUNITY2CPP.getStringWithMap(msg("a", "1", "", "x", "c", ""), checkNull: true));
            // Lists use \b, and two \b in a row give an empty element.
            Assert.Equal(new[] { "x", "", "y" }, PPPUNITY2CPP.getVectorWithString("x\b\by"));
            Assert.Equal("x\by", PPPUNITY2CPP.getStringWithVector(new List<string> { "x", "y" }));
            Assert.Equal(UNITY2CPP_TYPE.UNITY2CPP_TYPE_GET_BATTERY, PPPUNITY2CPP.getType(msg(KEY, "9")));

            PPPUNITY2CPP pp = PPPUNITY2CPP.Instance;
            string strGot = null;
            // sendMessage returns "" here and keeps the callback; a received type 18 message hands
            // the whole raw string to it.
            Assert.Equal("", pp.sendMessage(msg(KEY, "18", "pack", "x"), s => strGot = s));
            pp.recieveMessage(KEY + "\a18\aresult\aok");
            Assert.Equal(KEY + "\a18\aresult\aok", strGot);
            // The jump callback reaches the caller once: the second result is not delivered.
            pp.JumpThirdAppCallBack("r1");
            Assert.Equal("r1", strGot);
            pp.JumpThirdAppCallBack("r2");
            Assert.Equal("r1", strGot);
            // strGot ends as B, so, unlike the jump callback, the second address call also reaches
            // the callback.
            pp.sendMessage(msg(KEY, "5"), s => strGot = s);
            pp.GetAddressCallBack("A");
            pp.GetAddressCallBack("B");
            Assert.Equal("B", strGot);
            // A received type 32 message shows its msg text in a dialog.
            pp.recieveMessage(KEY + "\a32\amsg\a有新通知");
            Assert.Contains("txtContent | Text \"有新通知\"", Player.Execute("show"));

            // On desktop the bridge answers with fixed values, and CommonUtils answers with
            // different ones (power 0, 3G).
            Assert.Equal(100, pp.getBattery());
            Assert.Equal("wifi", pp.getNetType());
            Assert.True(pp.isWXInstall() && pp.isXLInstall() && pp.isMWInstall() && pp.isGPSOpen());
            Assert.False(pp.openOtherApp("app://x"));
            CommonUtils utils = pp.commonUtils;
            Assert.Equal(0, utils.getLeftPower());
            Assert.Equal("3G", utils.getNetworkType());
            Assert.Equal(1, utils.isWeixinAvailible());
            Assert.Equal("", utils.getNowTime());
            Assert.False(utils.JumpThirdApp("x"));
            Assert.Equal("", utils.unityToCpp("x"));

            pp.CopyStr("复制的文字");
            Assert.Equal("复制的文字", GUIUtility.systemCopyBuffer);

            // The main scene's UI camera captures its screen-sized UIRoot.
            Player.RunScene("SceneMain", "wait 1");
            // Bytes 16 to 23 of a PNG are the IHDR width and height, big-endian: 0x780 = 1920 and
            // 0x438 = 1080.
            string strShot = Path.Combine(Application.persistentDataPath, "shot.png");
            pp.CaptureScreen(strShot);
            byte[] png = File.ReadAllBytes(strShot);
            Assert.Equal(new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G' }, png.Take(4));
            Assert.Equal(new byte[] { 0, 0, 0x07, 0x80, 0, 0, 0x04, 0x38 }, png.Skip(16).Take(8));
            string strShare = Application.persistentDataPath + "/Shot4Share.png";
            File.Delete(strShare);
            string strShared = null;
            // The screen-share type saves Shot4Share.png and calls back with "".
            pp.XLShare("t", "d", "u", "", PPPUNITY2CPP.SHARE_TYPE.SHARE_TYPE_SCREEN_FRIEND, s => strShared = s);
            Assert.Equal("", strShared);
            Assert.True(File.Exists(strShare));

            pp.quit();
            Assert.True(Player.s_QuitRequested);
        }
        finally
        {
            // Resets the quit flag so that later tests are not seen as quitting.
            Player.s_QuitRequested = false;
        }
    }

    [Fact]
    public void NativeMapNeedsEvenPiecesAndTypesStayInRange()
    {
        Player.RunScene("SceneSerialNumber");
        // An odd number of pieces or an empty string gives an empty map; a repeated key keeps its
        // last value.
        Assert.Empty(PPPUNITY2CPP.getMapWithString("a\a1\ab"));
        Assert.Empty(PPPUNITY2CPP.getMapWithString(""));
        Assert.Equal("2", PPPUNITY2CPP.getMapWithString("a\a1\aa\a2")["a"]);
        // Type numbers run up to 35; 36, -1 and a missing key all give UNITY2CPP_TYPE_NULL, and
        // sending such a message stores no callback.
        Assert.Equal(UNITY2CPP_TYPE.UNITY2CPP_TYPE_SPEAK_WORD, PPPUNITY2CPP.getType(msg(KEY, "35")));
        Assert.Equal(UNITY2CPP_TYPE.UNITY2CPP_TYPE_NULL, PPPUNITY2CPP.getType(msg(KEY, "36")));
        Assert.Equal(UNITY2CPP_TYPE.UNITY2CPP_TYPE_NULL, PPPUNITY2CPP.getType(msg(KEY, "-1")));
        Assert.Equal(UNITY2CPP_TYPE.UNITY2CPP_TYPE_NULL, PPPUNITY2CPP.getType(msg("x", "9")));
        PPPUNITY2CPP pp = PPPUNITY2CPP.Instance;
        Assert.Equal("", pp.sendMessage(msg(KEY, "36"), s => { }));
        Assert.Empty(pp._dicAction);
    }

    [Fact]
    public void PoolCreatesReusesAndRecycles()
    {
        Player.RunScene("SceneSerialNumber");
        const string strItem = "Prefabs/ZhuZhuangMapItem";
        GameObject objRoot = GameObject.Find("UIRoot");
        // Layer 5 is set on the root so that the check below can see AddChild copy the parent's
        // layer.
        objRoot.layer = 5;
        GameObject objHolder = UIUtils.AddChild(objRoot);
        Assert.Same(objRoot.transform, objHolder.transform.parent);
        Assert.Equal(5, objHolder.layer);
        GameObject obj1 = ZENDENIAPool.Create(strItem, objHolder.transform);
        GameObject obj2 = ZENDENIAPool.Create(strItem, objHolder.transform);
        Assert.NotSame(obj1, obj2);
        obj1.transform.localPosition = new Vector3(5, 5, 0);
        // Recycle deactivates the object and moves it under ZENDENIAPoolCache; the next Create for
        // the same path returns it, active again and at local position zero.
        ZENDENIAPool.Recycle(obj1);
        Assert.False(obj1.activeSelf);
        Assert.Equal("ZENDENIAPoolCache", obj1.transform.parent.name);
        Assert.Same(obj1, ZENDENIAPool.Create(strItem, objHolder.transform));
        Assert.True(obj1.activeSelf);
        Assert.Equal(Vector3.zero, obj1.transform.localPosition);

        GameObject objPlain = UIUtils.AddChild(objHolder);
        // The plain child, which was not made by the pool, is destroyed (Unity's == null is true),
        // and obj2 goes back to the pool.
        ZENDENIAPool.RecycleChilds(objHolder);
        Assert.Equal(0, objHolder.transform.childCount);
        Assert.True(objPlain == null);
        Assert.False(obj2.activeSelf);
        Assert.Same(obj2, ZENDENIAPool.Create(strItem, objHolder.transform));

        // Given a prefab path, AddChild loads it under the parent with the parent's layer; a path
        // with no prefab gives null.
        GameObject objLoaded = UIUtils.AddChild(objHolder, strItem);
        Assert.Same(objHolder.transform, objLoaded.transform.parent);
        Assert.Equal(5, objLoaded.layer);
        Assert.Null(UIUtils.AddChild(objHolder, "Prefabs/Nothing"));

        // A recycled dialog is returned as it was, with no second SingleBtnDialog component added.
        SingleBtnDialog dialog = ZENDENIAPool.CreateWithScript<SingleBtnDialog>(UIDialog.SingleBtnDialog, objRoot.transform);
        Assert.NotNull(dialog.txtContent);
        ZENDENIAPool.Recycle(dialog.gameObject);
        Assert.Same(dialog, ZENDENIAPool.CreateWithScript<SingleBtnDialog>(UIDialog.SingleBtnDialog, objRoot.transform));
        Assert.Single(dialog.GetComponents<SingleBtnDialog>());

        // With the arguments used here, the two frames last about a second each: the second frame
        // shows by 1.4 s, and by 2.6 s the group has stopped, hidden itself and gone back to its
        // first frame.
        ImageGroup group = ZENDENIAPool.createImageGroup("LibraryTests/group", "Monitor", objRoot.transform, 2f, 1);
        Assert.Equal(2, group.mySprites.Length);
        Assert.Equal(ImageGroup.STATE.PLAYING, group.state);
        Assert.Same(group.mySprites[0], group._image.sprite);
        Player.Execute("wait 1.4");
        Assert.Same(group.mySprites[1], group._image.sprite);
        Player.Execute("wait 1.2");
        Assert.Equal(ImageGroup.STATE.WAIT, group.state);
        Assert.False(group.gameObject.activeSelf);
        Assert.Same(group.mySprites[0], group._image.sprite);
        // The stopped group is reused and plays again.
        Assert.Same(group, ZENDENIAPool.createImageGroup("LibraryTests/group", "Monitor", objRoot.transform, 2f, 1));
        Assert.Equal(ImageGroup.STATE.PLAYING, group.state);
        // A change to the first image copy does not reach later copies; a prefab's name gives no image group.
        UIUtils.AddChild(ZENDENIAPool.CreateWithImage2D("Monitor/imgvideomin", objRoot.transform));
        // Copies come from an untouched template, so the child added to the first copy is missing
        // from the second; a prefab path gives no image group.
        Assert.Equal(0, ZENDENIAPool.CreateWithImage2D("Monitor/imgvideomin", objRoot.transform).transform.childCount);
        Assert.Null(ZENDENIAPool.createImageGroup(strItem, "Monitor", objRoot.transform, 2f));

        // A scene change destroys the image template, the group and their pool copies; both paths make new ones.
        ZENDENIAPool.CreateWithImage2D("Monitor/imgvideomax", objRoot.transform);
        // After the scene change, both paths make fresh objects under the new UIRoot.
        ZENDENIAPool.Recycle(group.gameObject);
        Player.RunScene("SceneSerialNumber");
        objRoot = GameObject.Find("UIRoot");
        Assert.Same(objRoot.transform, ZENDENIAPool.CreateWithImage2D("Monitor/imgvideomax", objRoot.transform).transform.parent);
        group = ZENDENIAPool.createImageGroup("LibraryTests/group", "Monitor", objRoot.transform, 2f, 1);
        Assert.Same(objRoot.transform, group.transform.parent);
        Assert.Equal(ImageGroup.STATE.PLAYING, group.state);
    }

    [Fact]
    public void ScaleLoopBillboardAndEvent3DClick()
    {
        Player.RunScene("SceneSerialNumber");
        GameObject objModel = new GameObject("Model");
        objModel.transform.localScale = Vector3.one * 2;
        ModelScaleLoop loop = objModel.AddComponent<ModelScaleLoop>();
        // Starting from scale 2 with these settings, the scale is 3 at 1.2 s, 1 at 2.2 s and still
        // 1 at 3.2 s; the last argument of each check is the number of decimal places.
        loop.endScale = 3;
        loop.doTime = 0.3f;
        loop.loopTime = 0.5f;
        Player.Execute("wait 1.2");
        Assert.Equal(3f, objModel.transform.localScale.x, 2);
        Player.Execute("wait 1.0");
        Assert.Equal(1f, objModel.transform.localScale.x, 2);
        Player.Execute("wait 1.0");
        Assert.Equal(1f, objModel.transform.localScale.x, 2);

        GameObject objCamera = new GameObject("Cam");
        objCamera.AddComponent<Camera>();
        objCamera.tag = "MainCamera";
        objCamera.transform.eulerAngles = new Vector3(10, 20, 0);
        GameObject objLabel = new GameObject("Label");
        objLabel.AddComponent<Billboard>();
        // After a frame the label's rotation matches the main camera's within 0.01°, again after
        // the camera turns.
        Player.Execute("wait 0.1");
        Assert.True(Quaternion.Angle(objCamera.transform.rotation, objLabel.transform.rotation) < 0.01f);
        objCamera.transform.eulerAngles = new Vector3(30, 90, 0);
        Player.Execute("wait 0.1");
        Assert.True(Quaternion.Angle(objCamera.transform.rotation, objLabel.transform.rotation) < 0.01f);

        int clicks = 0;
        // addEvent adds a BoxCollider to the object and a PhysicsRaycaster to the main camera.
        Event3D e3d = Event3D.addEvent(new GameObject("Cube3D"), () => clicks++);
        Assert.NotNull(e3d.GetComponent<BoxCollider>());
        Assert.NotNull(objCamera.GetComponent<PhysicsRaycaster>());
        Player.Execute("mouse 100 100");
        Player.Execute("click Cube3D");
        Assert.Equal(1, clicks);
        // A press dragged 60 px before release is not a click, so the direct OnPointerClick adds
        // nothing; a 20 px drag still counts as one.
        foreach (string cmd in new[] { "down Cube3D", "mouse 160 100", "up Cube3D" })
            Player.Execute(cmd);
        e3d.OnPointerClick(null);
        Assert.Equal(1, clicks);
        foreach (string cmd in new[] { "mouse 100 100", "down Cube3D", "mouse 120 100", "up Cube3D" })
            Player.Execute(cmd);
        e3d.OnPointerClick(null);
        Assert.Equal(2, clicks);
    }

    /// <summary>
    /// The size comes from the name suffix: 6 string bytes, 2 ushorts = 4, 4 GBK bytes, 0 for
    /// _____IGNORE and 1 for bEnd, 15 bytes in all.
    /// </summary>
    public class Record : ZENDENIA_CLASS_BASE
    {
        public string str_____6;
        public ushort[] arr_____2;
        public string GBKname_____4;
        public byte b_____IGNORE;
        public byte bEnd;
    }

    /// <summary>
    /// 58 + 58 + 2 + 2 + 1 = 121 bytes: bytes 116 and 117 are arrW, 118 and 119 are arrB, and 120
    /// is bEnd.
    /// </summary>
    public class Outer : ZENDENIA_CLASS_BASE
    {
        public CMD_KAI_GUAN_INFO info;
        public CMD_KAI_GUAN_INFO[] arrInfo_____1;
        public ushort[] arrW_____1;
        public byte[] arrB_____2;
        public byte bEnd;
    }

    [Fact]
    public void BinaryCodecReadsAndWritesByFieldSizes()
    {
        // Bytes 1 to 58 read big-endian: offset 16 gives 0x1112, offset 44 gives 0x2D2E2F30 and
        // offset 56 gives 0x393A. Without the flag, getBytes writes little-endian, so offset 16
        // becomes 12 11.
        byte[] data = Enumerable.Range(1, 58).Select(i => (byte)i).ToArray();
        var info = new CMD_KAI_GUAN_INFO();
        Assert.Equal(58, info.getSize());
        info.init(data, true);
        Assert.Equal(data.Take(16), info.arrBChuanHao_____16);
        Assert.Equal(0x1112, info.wAddress);
        Assert.Equal(0x2D2E2F30u, info.dwZongDianLiang);
        Assert.Equal(0x393Au, info.wDuanLuBaoHuCiShu);
        Assert.Equal(data, info.getBytes(true));
        byte[] dataLow = info.getBytes();
        Assert.Equal(new byte[] { 0x12, 0x11 }, dataLow.Skip(16).Take(2));
        var info2 = new CMD_KAI_GUAN_INFO();
        info2.init(dataLow);
        Assert.Equal(info.dwZongDianLiang, info2.dwZongDianLiang);

        var rec = new Record();
        Assert.Equal(15, rec.getSize());
        // The string stops at its first zero byte, the ushorts read little-endian, and the GBK
        // bytes D6D0 CEC4 read as 中文.
        rec.init(new byte[] { (byte)'a', (byte)'b', (byte)'c', 0, 0, 0, 1, 0, 2, 0, 0xD6, 0xD0, 0xCE, 0xC4, 9 });
        Assert.Equal("abc", rec.str_____6);
        Assert.Equal(new ushort[] { 1, 2 }, rec.arr_____2);
        Assert.Equal("中文", rec.GBKname_____4);
        Assert.Equal(9, rec.bEnd);
        // An 8-character string is cut to 5 characters plus a zero so that it fits its 6 bytes; a
        // shorter GBK string is padded with zeros.
        rec.str_____6 = "abcdefgh";
        Assert.Equal(Encoding.ASCII.GetBytes("abcde\0").Concat(new byte[] { 1, 0, 2, 0 }), rec.getBytes().Take(10));
        Assert.Equal(9, rec.getBytes()[14]);
        rec.GBKname_____4 = "中";
        Assert.Equal(new byte[] { 0xD6, 0xD0, 0, 0 }, rec.getBytes().Skip(10).Take(4));

        // A nested structure keeps the byte order; unset or short arrays still fill their declared room.
        byte[] outer = new Outer { info = info, arrB_____2 = new byte[] { 5 }, bEnd = 7 }.getBytes(true);
        // The nested info keeps its big-endian bytes. Unset arrInfo and arrW are written as zeros,
        // and the 1-byte arrB is padded to 2.
        Assert.Equal(data, outer.Take(58));
        Assert.Equal(new byte[] { 0, 0, 5, 0, 7 }, outer.Skip(116));
        Assert.Equal(7, new Outer { bEnd = 7 }.getBytes()[120]);
    }

    [Fact]
    public void EncodingGuessAndGb2312()
    {
        byte[] gb = { 0xD6, 0xD0, 0xCE, 0xC4, 0x41 };
        // Bytes that are not valid UTF-8 are guessed as GB2312; valid UTF-8, or any data starting
        // with the UTF-8 BOM, gives Encoding.UTF8.
        Assert.IsType<Gb2312Encoding>(EncodingType.GetType(gb));
        Assert.Same(Encoding.UTF8, EncodingType.GetType(Encoding.UTF8.GetBytes("中文A")));
        Assert.Same(Encoding.UTF8, EncodingType.GetType(new byte[] { 0xEF, 0xBB, 0xBF, 0xD6, 0xD0 }));
        var gb2312 = new Gb2312Encoding();
        Assert.Equal("中文A", gb2312.GetString(gb));
        // Reading stops at the zero byte, so the trailing A is dropped.
        Assert.Equal("中文", ZENDENIA.getStringWithByte(new byte[] { 0xD6, 0xD0, 0xCE, 0xC4, 0, 0x41 }, true));
        // Code page 936 needs the code-pages provider on .NET; the GB2312 class must match it both
        // ways for this mixed text.
        Encoding.RegisterProvider(CodePagesEncodingProvider.Instance);
        string str = "校园综合楼教学楼食堂电表开关水表，温度℃";
        byte[] cp936 = Encoding.GetEncoding(936).GetBytes(str);
        Assert.Equal(cp936, gb2312.GetBytes(str));
        Assert.Equal(str, gb2312.GetString(cp936));
    }

    [Fact]
    public void RsaSectionsSignAndKeyFiles()
    {
        string strDir = Path.Combine(fixture.strDir, "rsa-test");
        Directory.CreateDirectory(strDir);
        // The public file must have no private exponent D; the private file has it.
        SaveMyKey.RSAKey(Path.Combine(strDir, "private.xml"), Path.Combine(strDir, "public.xml"));
        string strPrivate = File.ReadAllText(Path.Combine(strDir, "private.xml"));
        string strPublic = File.ReadAllText(Path.Combine(strDir, "public.xml"));
        Assert.StartsWith("<RSAKeyValue>", strPublic);
        Assert.Contains("<D>", strPrivate);
        Assert.DoesNotContain("<D>", strPublic);

        // Each repeat is 4 Chinese characters × 3 UTF-8 bytes + 10 digits = 22 bytes, so 2200
        // bytes in all. That makes 9 blocks of up to 245 bytes and 9 × 256 = 2304 encrypted bytes.
        string str = string.Concat(Enumerable.Repeat("校园能耗0123456789", 100));
        byte[] plain = Encoding.UTF8.GetBytes(str);
        string strEnc = RSAEncryptAndDecrypt.RsaEncryptSection(strPublic, str);
        byte[] enc = Convert.FromBase64String(strEnc);
        // Every 245-byte block, the sixth and later too, becomes 256 encrypted bytes.
        Assert.Equal((plain.Length + 244) / 245 * 256, enc.Length);
        Assert.NotEqual(plain.Skip(5 * 245).Take(245), enc.Skip(5 * 256).Take(245));
        Assert.NotEqual(plain.Take(245), enc.Take(245));
        Assert.Equal(str, RSAEncryptAndDecrypt.RsaDecryptSection(strPrivate, strEnc));

        string strSign = RSAEncryptAndDecrypt.Sign(strPrivate, str);
        // A signature fails for changed text and for text that is not a signature.
        Assert.True(RSAEncryptAndDecrypt.SignCheck(strPublic, str, strSign));
        Assert.False(RSAEncryptAndDecrypt.SignCheck(strPublic, str + "x", strSign));
        Assert.False(RSAEncryptAndDecrypt.SignCheck(strPublic, str, "bad"));
    }

    [Fact]
    public void DialogsStackCloseAndCallBack()
    {
        Player.RunScene("SceneSerialNumber");
        DialogMgr mgr = DialogMgr.instance;
        Transform traRoot = GameObject.Find("UIRoot").transform;
        // Default texts are 提示, 确定 and 取消; each newly pushed dialog becomes the last child of
        // UIRoot.
        var single = (SingleBtnDialog)mgr.PushDialogImmediately(UIDialog.SingleBtnDialog, "内容一");
        bool? isOk = null;
        var dialog = (DoubleBtnDialog)mgr.PushDialogImmediately(UIDialog.DoubleBtnDialog, "删除吗", "", (Action<bool>)(b => isOk = b));
        Assert.Same(dialog.transform, traRoot.GetChild(traRoot.childCount - 1));
        string strShow = Player.Execute("show");
        Assert.Contains("txtContent | Text \"内容一\"", strShow);
        Assert.Equal(new[] { "提示", "确定" }, new[] { single.txtTitle.text, single.txtOk.text });
        Assert.Equal(new[] { "提示", "确定", "取消" }, new[] { dialog.txtTitle.text, dialog.txtOk.text, dialog.txtCancel.text });
        // Cancel calls back false and hides the dialog at once.
        Player.Execute("click UIRoot/DoubleBtnDialog(Clone)/traRoot/btnCancel");
        Assert.False(isOk);
        Assert.False(dialog.gameObject.activeSelf);

        bool? isOk2 = null;
        var single2 = (SingleBtnDialog)mgr.PushDialogImmediately(UIDialog.SingleBtnDialog, "内容二", "标题", (Action<bool>)(b => isOk2 = b), "好的");
        // A second single dialog pushed while the first is open is a new instance with the given
        // title and button text.
        Assert.NotSame(single, single2);
        Assert.Same(single2.transform, traRoot.GetChild(traRoot.childCount - 1));
        Assert.Equal(new[] { "标题", "好的" }, new[] { single2.txtTitle.text, single2.txtOk.text });
        // OK calls back true, and the dialog is hidden within 0.4 s.
        single2.btnOk.onClick.Invoke();
        Assert.True(isOk2);
        Player.Execute("wait 0.4");
        Assert.False(single2.gameObject.activeSelf);
        Player.Execute("click UIRoot/SingleBtnDialog(Clone)/traRoot/btnOk");
        Player.Execute("wait 0.4");
        Assert.False(single.gameObject.activeSelf);

        isOk = null;
        // The hidden double dialog is reused. btnClose hides it with no callback, and a null title
        // falls back to 提示.
        Assert.Same(dialog, mgr.PushDialogImmediately(UIDialog.DoubleBtnDialog, "再次", "标题二", (Action<bool>)(b => isOk = b), "是", "否"));
        Assert.Equal(new[] { "标题二", "是", "否" }, new[] { dialog.txtTitle.text, dialog.txtOk.text, dialog.txtCancel.text });
        Player.Execute("click UIRoot/DoubleBtnDialog(Clone)/traRoot/btnClose");
        Assert.Null(isOk);
        Assert.False(dialog.gameObject.activeSelf);
        mgr.PushDialogImmediately(UIDialog.DoubleBtnDialog, "无标题", null, (Action<bool>)(b => isOk = b));
        Assert.Equal("提示", dialog.txtTitle.text);
        Player.Execute("click UIRoot/DoubleBtnDialog(Clone)/traRoot/btnOk");
        Assert.True(isOk);

        // With 0.3 s of show time, the tip is gone after 0.6 s.
        FlyTipsMgr.instance.timeShow = 0.3f;
        FlyTipsMgr.instance.Show("飘字提示");
        Assert.Contains("FlyTips | Text \"飘字提示\"", Player.Execute("show"));
        Player.Execute("wait 0.6");
        Assert.DoesNotContain("飘字提示", Player.Execute("show"));
    }

    [Fact]
    public void AvatarsDownloadOnceCacheAndCallBack()
    {
        Player.RunScene("SceneSerialNumber");
        byte[] png = new Texture2D(3, 2).EncodeToPNG();
        // Binding to port 0 picks a free port, which is released for the HttpListener.
        var tcp = new TcpListener(IPAddress.Loopback, 0);
        tcp.Start();
        int port = ((IPEndPoint)tcp.LocalEndpoint).Port;
        tcp.Stop();
        var listener = new HttpListener();
        listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        listener.Start();
        int requests = 0;
        Task.Run(async () =>
        {
            while (listener.IsListening)
            {
                HttpListenerContext ctx = await listener.GetContextAsync();
                Interlocked.Increment(ref requests);
                ctx.Response.OutputStream.Write(png, 0, png.Length);
                ctx.Response.Close();
            }
        });
        try
        {
            string strUrl = "http://127.0.0.1:" + port + "/face.png";
            // SetFace shows the default face at once and calls back once when the download
            // finishes, saving the file under getStrHeadSavaPath.
            Sprite sprDefault = IconManager.GetFaceDefault();
            Assert.Equal("head_default_man", sprDefault.name);
            Image img1 = new GameObject("face1").AddComponent<Image>();
            int done = 0;
            IconManager.Instance.SetFace(img1, strUrl, 7, () => done++);
            Assert.Same(sprDefault, img1.sprite);
            for (int i = 0; i < 100 && done == 0; i++)
                Player.Execute("wait 0.1");
            Assert.Equal(1, done);
            Assert.Equal(3, img1.sprite.texture.width);
            Assert.True(File.Exists(IconManager.getStrHeadSavaPath(7, strUrl)));

            Image img2 = new GameObject("face2").AddComponent<Image>();
            // A second SetFace for the cached URL calls back at once and makes no request.
            IconManager.Instance.SetFace(img2, strUrl, 7, () => done++);
            Assert.Equal(2, done);
            Assert.Equal(3, img2.sprite.texture.width);
            Assert.Equal(1, requests);

            // A URL without http gives the default face and an immediate callback; setImageWithURL
            // calls back false at once.
            IconManager.Instance.SetFace(img2, "face.png", 7, () => done++);
            Assert.Equal(3, done);
            Assert.Same(sprDefault, img2.sprite);
            bool? isOk = null;
            IconManager.Instance.setImageWithURL(img2, "face.png", b => isOk = b);
            Assert.False(isOk);
            // The query string makes this a different URL, so it is downloaded again (the second
            // request).
            IconManager.Instance.setImageWithURL(img2, strUrl + "?2", b => isOk = b);
            for (int i = 0; i < 100 && img2.sprite == sprDefault; i++)
                Player.Execute("wait 0.1");
            Assert.Equal(3, img2.sprite.texture.width);
            Assert.True(isOk);
            Assert.Equal(2, requests);
            // A failed download (404 from the server stand-in) keeps the face and calls back false.
            Sprite sprSet = img2.sprite;
            isOk = null;
            IconManager.Instance.setImageWithURL(img2, Environment.GetEnvironmentVariable("CAMPUS_OUTSIDE_HOST") + "/missing.png", b => isOk = b);
            for (int i = 0; i < 100 && isOk == null; i++)
                Player.Execute("wait 0.1");
            Assert.False(isOk);
            Assert.Same(sprSet, img2.sprite);
        }
        finally
        {
            // Stopping the listener ends its serving loop.
            listener.Stop();
            listener.Close();
        }
    }
}
