/*
 * Integration tests that drive the running player frame by frame through Player.Execute and check
 * the socket client, its listener dispatch, and the HTTP helpers against the test servers. Tests
 * that wait for network answers poll through waitFor, which pumps 0.1 s of frames per round and
 * collects the printed output. Later asserts then read that output for the order of log lines.
 * Each test reloads SceneSerialNumber before it starts, so singletons like SocketNetTools.Instance
 * are used in a freshly loaded scene.
 */
using System;
using System.Collections.Generic;
using System.IO;
using GARRANIA.Models;
using LitJson;
using UnityEngine;
using Xunit;

[Collection("app")]
public class NetTests
{
    /// <summary>
    /// Only strDir is used here, as the folder holding the RSA key XML files under "keys".
    /// </summary>
    readonly AppFixture fixture;

    public NetTests(AppFixture fixture)
    {
        this.fixture = fixture;
    }

    // Runs frames until the condition holds (or the time is up); returns what was printed meanwhile.
    static string waitFor(Func<bool> cond, double seconds = 15)
    {
        // The condition is checked before each wait, so an already true condition returns "" at
        // once. A time-out returns normally, and the caller's asserts then report the failure.
        string strOut = "";
        DateTime end = DateTime.Now.AddSeconds(seconds);
        while (!cond() && DateTime.Now < end)
            strOut += Player.Execute("wait 0.1");
        return strOut;
    }

    [Fact]
    public void WebSocketLoginQueuedSendAndHeartbeat()
    {
        Player.RunScene("SceneSerialNumber");
        // The saved credentials are swapped for the test account and put back in the finally
        // block, so later tests see the original save data.
        SAVE_DATA_LOCAL save = SaveDataLocal.Instance.saveData;
        string strAccount = save.strAccount, strPassword = save.strPassword;
        save.strAccount = "test";
        save.strPassword = "abcdef";
        try
        {
            SocketNetTools net = SocketNetTools.Instance;
            // Both callers waiting for the login are answered.
            Account account = null, account2 = null;
            // Both logins are requested before either is answered, and the test expects both
            // callbacks to get the same account, ID 2.
            net.login(acc => account = acc);
            net.login(acc => account2 = acc);
            waitFor(() => account != null && account2 != null);
            Assert.Equal(2, account.ID);
            Assert.Equal(2, account2.ID);
            Assert.True(net.Connected);
            // The login answer stamps the heartbeat with the wall clock's seconds since 1970.
            Assert.InRange(ZENDENIA.getTimeSecondSince1970() - net.timeLastHeartbeat, 0, 5);

            // With the client stopped, the send below finds no connection, so it must be held
            // until a reconnect.
            net.StopClient();
            string strEcho = null;
            net.AddEventOnceListener(new ZENDENIA.TCP_Command(3, 4), data => strEcho = ZENDENIA.getStringWithByte(data));
            net.wsSendMsg(HttpHelper.strWebSocketUrl, new ZENDENIA.TCP_Command(3, 4), new Account { strAccount = "queued" });
            Assert.False(net.Connected);
            string strOut = waitFor(() => strEcho != null);
            Assert.Contains("\"strAccount\":\"queued\"", strEcho);
            // Both indexes come from the collected frame output. The login command main 1/sub 2
            // must be logged before the queued main 3/sub 4, which shows the reconnect logs in
            // first and only then sends what was waiting.
            int iLogin = strOut.IndexOf("send :main:1,sub:2"), iSend = strOut.IndexOf("send :main:3,sub:4");
            Assert.True(iLogin >= 0 && iSend > iLogin, strOut);

            // The echo stamped it again; aged past 120 s of silence, the time-out closes once.
            int closed = 0;
            net.client.onClose = () => closed++;
            Player.Execute("wait 0.2");
            Assert.Equal(0, closed);
            Assert.InRange(ZENDENIA.getTimeSecondSince1970() - net.timeLastHeartbeat, 0, 5);
            // Moving the stamp back 130 s puts it past the 120 s limit without waiting in real
            // time.
            net.timeLastHeartbeat -= 130;
            Player.Execute("wait 0.2");
            Assert.Equal(1, closed);
            // After the time-out the close handler is cleared and the stamp reset to 0, which is
            // why it fired exactly once.
            Assert.Null(net.client.onClose);
            Assert.Equal(0, net.timeLastHeartbeat);
        }
        finally
        {
            save.strAccount = strAccount;
            save.strPassword = strPassword;
            Player.RunScene("SceneSerialNumber");
        }
    }

    [Fact]
    public void SocketDispatchesOnceBeforePersistentAndRejectsDuplicates()
    {
        Player.RunScene("SceneSerialNumber");
        SocketNetTools net = SocketNetTools.Instance;
        // Four listeners go on one command: two persistent and two once. The expected list o1, p1,
        // p1 shows that the first package goes only to the first once-listener and the next two go
        // to the first persistent one. The second registration of each kind (p2, o2) never runs.
        var cmd = new ZENDENIA.TCP_Command(7, 8);
        var listGot = new List<string>();
        net.AddEventListener(cmd, d => listGot.Add("p1"));
        net.AddEventListener(cmd, d => listGot.Add("p2"));
        net.AddEventOnceListener(cmd, d => listGot.Add("o1"));
        net.AddEventOnceListener(cmd, d => listGot.Add("o2"));
        for (int i = 0; i < 3; i++)
            net.pools.Enqueue(new ZENDENIA.TCP_Package { head = new ZENDENIA.TCP_Head { CommandInfo = cmd }, data = new byte[0] });
        Player.Execute("wait 0.3");
        Assert.Equal(new[] { "o1", "p1", "p1" }, listGot);
    }

    [Fact]
    public void HttpGetPostAndPlainGetAgainstTheServer()
    {
        Player.RunScene("SceneSerialNumber");
        CMD_HTTP info = null, infoWrong = null, infoPosted = null;
        Account accountOut = null;
        string strPlain = null, strMissing = null;
        // All six requests are in flight at once. The wrong password and the missing path are
        // expected to leave their callbacks null and show the error in the UI instead.
        ZENDENIAHttp.get(HttpHelper.strUrlCompanyLogin, new Account { strAccount = "test", strPassword = "abcdef" }, i => info = i);
        ZENDENIAHttp.get(HttpHelper.strUrlCompanyLogin, new Account { strAccount = "test", strPassword = "wrong" }, i => infoWrong = i);
        ZENDENIAHttp.post<CMD_HTTP>(HttpHelper.strUrlCompanyLogin, "{}", i => infoPosted = i);
        ZENDENIAHttp.getNoEncrypt(HttpHelper.strUrlCompany + "/ac/test.png", s => strPlain = s);
        ZENDENIAHttp.getNoEncrypt(HttpHelper.strUrlCompany + "/nothing", s => strMissing = s);
        HttpHelper.accountLogout("admin", "123456", acc => accountOut = acc);
        // The child count on UIRoot also waits for the UI that the failed requests add. Its text
        // is then checked in the show dump.
        waitFor(() => info != null && infoPosted != null && strPlain != null && accountOut != null
            && GameObject.Find("UIRoot").transform.childCount >= 5);
        string strShow = Player.Execute("show");

        Assert.Equal(0, info.iErrCode);
        Assert.Equal("test", JsonMapper.ToObject<Account>(info.strJsonContent).strAccount);
        Assert.Equal("admin", accountOut.strAccount);
        Assert.Equal(HttpHelper.ERR_CODE_FORM_ERR, infoPosted.iErrCode);
        Assert.Equal("表单格式错误", infoPosted.strMsg);
        Assert.StartsWith("http://", strPlain);
        Assert.Contains("1001_", strPlain);
        Assert.Null(infoWrong);
        Assert.Null(strMissing);
        Assert.Contains("Text \"密码错误\"", strShow);
        Assert.Contains("404", strShow);
    }

    [Fact]
    public void HttpHelperReadsAFormAndRefusesABadSignOrAMissingField()
    {
        string strKeys = Path.Combine(fixture.strDir, "keys");
        string strAppPublic = File.ReadAllText(Path.Combine(strKeys, "app_public.xml"));
        string strServerPrivate = File.ReadAllText(Path.Combine(strKeys, "server_private.xml"));
        string strJson = "{\"strAccount\":\"test\"}";
        // The content is encrypted with the app's public key and signed with the server's private
        // key. The signature covers the JSON followed by "123", which is the value given as the
        // first argument below. Passing "124" therefore breaks the sign check, and a null sign is
        // refused as a form error before any check.
        string strContent = RSAEncryptAndDecrypt.RsaEncryptSection(strAppPublic, strJson);
        string strSign = RSAEncryptAndDecrypt.Sign(strServerPrivate, strJson + 123);

        CMD_HTTP info = HttpHelper.getCMD_HTTP("123", strSign, strContent);
        Assert.Equal(0, info.iErrCode);
        Assert.Equal(strJson, info.strJsonContent);
        info = HttpHelper.getCMD_HTTP("124", strSign, strContent);
        Assert.Equal(HttpHelper.ERR_CODE_CHECK_SIGN_FAIL, info.iErrCode);
        Assert.Equal("验签失败", info.strMsg);
        info = HttpHelper.getCMD_HTTP("123", null, strContent);
        Assert.Equal(HttpHelper.ERR_CODE_FORM_ERR, info.iErrCode);
        Assert.Equal("表单格式错误", info.strMsg);
    }
}
