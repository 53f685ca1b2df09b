// Stand-in for the servers around the app (not the real ones): the company server (sign-in, monitor
// settings, WebSocket), the licence server (always refuses), the weather API, and with --pty the
// breaker bus device (BreakerDevice.cs). One port serves every host: the app sends every outside
// host to http://127.0.0.1:N, keeping path and query.
// Usage: Servers --port N --data DIR [--pty PATH]. Keys are made in DIR/keys at first start. Prints
// `ready` on standard output once listening; a line per request goes to standard error.
using System;
using System.IO;
using System.Net;
using System.Net.WebSockets;
using System.Runtime.InteropServices;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using GARRANIA.Models;
using LitJson;

public static class Servers
{
    static string strDataDir = Path.Combine(AppContext.BaseDirectory, "data");

    public static void Main(string[] args)
    {
        int port = 18080;
        string strKeysRoot = ".";
        string strPty = null;
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            if (args[i] == "--port") port = int.Parse(args[i + 1]);
            else if (args[i] == "--data") strKeysRoot = args[i + 1];
            else if (args[i] == "--pty") strPty = args[i + 1];
        }

        // The server holds its own private key and the app's public key; the app holds the other halves.
        string strKeys = Path.Combine(strKeysRoot, "keys");
        Directory.CreateDirectory(strKeys);
        if (!File.Exists(Path.Combine(strKeys, "app_private.xml")))
            SaveMyKey.RSAKey(Path.Combine(strKeys, "app_private.xml"), Path.Combine(strKeys, "app_public.xml"));
        if (!File.Exists(Path.Combine(strKeys, "server_private.xml")))
            SaveMyKey.RSAKey(Path.Combine(strKeys, "server_private.xml"), Path.Combine(strKeys, "server_public.xml"));
        HttpHelper.setPrivateKey(File.ReadAllText(Path.Combine(strKeys, "server_private.xml")).Trim());
        HttpHelper.setPublicKey(File.ReadAllText(Path.Combine(strKeys, "app_public.xml")).Trim());

        if (strPty != null)
            BreakerDevice.Start(strPty);

        var listener = new HttpListener();
        listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        listener.Start();
        Console.WriteLine("ready");
        while (true)
        {
            HttpListenerContext ctx = listener.GetContext();
            Task.Run(() => Handle(ctx));
        }
    }

    static async Task Handle(HttpListenerContext ctx)
    {
        string path = ctx.Request.Url.AbsolutePath;
        var query = ctx.Request.QueryString;
        try
        {
            if (path == "/ws" && ctx.Request.IsWebSocketRequest)
            {
                await WebSocketSession((await ctx.AcceptWebSocketAsync(null)).WebSocket);
                return;
            }
            int status = 200;
            string body;
            if (path == "/Index" && (query["handler"] == "Login" || query["handler"] == "Logout"))
            {
                body = JsonMapper.ToJson(AccountAnswer(query["time"], query["sign"], query["content"]));
            }
            else if (path.StartsWith("/ac/") && path.EndsWith(".png")
                && File.Exists(Path.Combine(strDataDir, "ac", Path.GetFileName(path).Replace(".png", ".txt"))))
            {
                body = File.ReadAllText(Path.Combine(strDataDir, "ac", Path.GetFileName(path).Replace(".png", ".txt")));
            }
            else if (path == "/DiKuaiInfos")
            {
                body = JsonMapper.ToJson(LicenceAnswer(query["time"], query["sign"], query["content"]));
            }
            else if (path == "/v3/weather/weatherInfo")
            {
                body = WeatherAnswer(query["city"]);
            }
            else
            {
                status = 404;
                body = "not found";
            }
            Console.Error.WriteLine(ctx.Request.HttpMethod + " " + path + ctx.Request.Url.Query.Split("&time=")[0] + " -> " + status);
            byte[] bytes = Encoding.UTF8.GetBytes(body);
            ctx.Response.StatusCode = status;
            ctx.Response.ContentType = path.StartsWith("/ac/") || status != 200 ? "text/plain; charset=utf-8" : "application/json; charset=utf-8";
            ctx.Response.ContentLength64 = bytes.Length;
            ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
            ctx.Response.Close();
        }
        catch (Exception ex)
        {
            Console.Error.WriteLine(path + " ended: " + ex.Message);
            ctx.Response.Abort();
        }
    }

    /// <summary>
    /// Reads a signed, encrypted request with the project's own HttpHelper; a request it cannot
    /// decrypt counts as a failed sign check, as the app's own answer for it says.
    /// </summary>
    static CMD_HTTP ReadRequest(string time, string sign, string content)
    {
        try
        {
            return HttpHelper.getCMD_HTTP(time, sign, content);
        }
        catch (Exception)
        {
            return new CMD_HTTP { iErrCode = HttpHelper.ERR_CODE_CHECK_SIGN_FAIL, strMsg = "验签失败" };
        }
    }

    static CMD_HTTP Refuse(int iErrCode, string strMsg)
    {
        return new CMD_HTTP { iErrCode = iErrCode, strMsg = strMsg };
    }

    /// <summary>
    /// The account that the request names, when its password is right; otherwise null and the answer that refuses it.
    /// </summary>
    static Account CheckAccount(CMD_HTTP request, out CMD_HTTP refusal)
    {
        refusal = request;
        if (request.iErrCode != 0)
            return null;
        Account asked;
        try
        {
            asked = JsonMapper.ToObject<Account>(request.strJsonContent);
        }
        catch (Exception)
        {
            refusal = Refuse(HttpHelper.ERR_CODE_JSON_DESERIAL_FAIL, "json解析失败");
            return null;
        }
        var accounts = JsonMapper.ToObject(File.ReadAllText(Path.Combine(strDataDir, "accounts.json")))["accounts"];
        for (int i = 0; i < accounts.Count; i++)
        {
            Account account = JsonMapper.ToObject<Account>(accounts[i].ToJson());
            if (account.strAccount == asked.strAccount)
            {
                if (account.strPassword == asked.strPassword)
                    return account;
                refusal = Refuse(HttpHelper.ERR_CODE_MSG, "密码错误");
                return null;
            }
        }
        refusal = Refuse(HttpHelper.ERR_CODE_MSG, "账号不存在");
        return null;
    }

    static CMD_HTTP AccountAnswer(string time, string sign, string content)
    {
        Account account = CheckAccount(ReadRequest(time, sign, content), out CMD_HTTP refusal);
        if (account == null)
            return refusal;
        var answer = new CMD_HTTP();
        HttpHelper.encryptAndSign(answer, account);
        return answer;
    }

    /// <summary>
    /// The serial-number check: it always refuses, whatever the number.
    /// </summary>
    static CMD_HTTP LicenceAnswer(string time, string sign, string content)
    {
        CMD_HTTP request = ReadRequest(time, sign, content);
        if (request.iErrCode != 0)
            return request;
        string strNum = "";
        try
        {
            strNum = JsonMapper.ToObject<SerialNumberLoginRequest>(request.strJsonContent).strNum;
        }
        catch (Exception)
        {
        }
        return Refuse(HttpHelper.ERR_CODE_MSG, "序列号“" + strNum + "”无效：授权验证未通过");
    }

    static string WeatherAnswer(string city)
    {
        JsonData weather = JsonMapper.ToObject(File.ReadAllText(Path.Combine(strDataDir, "weather.json")));
        var answer = new JsonData();
        var lives = new JsonData();
        lives.SetJsonType(JsonType.Array);
        if (city != null && city != "about" && weather.ContainsKey(city))
        {
            lives.Add(weather[city]);
            answer["status"] = "1";
            answer["count"] = "1";
            answer["info"] = "OK";
            answer["infocode"] = "10000";
        }
        else
        {
            answer["status"] = "0";
            answer["count"] = "0";
            answer["info"] = "INVALID_PARAMS";
            answer["infocode"] = "20000";
        }
        answer["lives"] = lives;
        return answer.ToJson();
    }

    /// <summary>
    /// Binary frames of ZENDENIA.TCP_Head and a CMD_HTTP JSON. The login (1,2) is checked like the
    /// HTTP login and answered with a (1,2) frame holding the account's JSON; a wrong login gets no
    /// answer. Any other command that passes the sign check is answered with the same command
    /// holding its decrypted JSON, so a client can see that it arrived.
    /// </summary>
    static async Task WebSocketSession(WebSocket ws)
    {
        int sizeHead = Marshal.SizeOf<ZENDENIA.TCP_Head>();
        var buffer = new byte[ZENDENIA.SOCKET_TCP_BUFFER];
        while (ws.State == WebSocketState.Open)
        {
            int len = 0;
            WebSocketReceiveResult result;
            do
            {
                result = await ws.ReceiveAsync(new ArraySegment<byte>(buffer, len, buffer.Length - len), CancellationToken.None);
                len += result.Count;
            } while (!result.EndOfMessage && len < buffer.Length);
            if (result.MessageType == WebSocketMessageType.Close)
            {
                await ws.CloseAsync(WebSocketCloseStatus.NormalClosure, "", CancellationToken.None);
                return;
            }
            if (len < sizeHead)
                continue;
            ZENDENIA.TCP_Head head = MemoryMarshal.Read<ZENDENIA.TCP_Head>(buffer);
            int end = Math.Min(len, (int)head.TCPInfo.wPacketSize);
            ushort main = head.CommandInfo.wMainCmdID, sub = head.CommandInfo.wSubCmdID;
            CMD_HTTP request;
            try
            {
                request = JsonMapper.ToObject<CMD_HTTP>(Encoding.UTF8.GetString(buffer, sizeHead, Math.Max(0, end - sizeHead)));
                request = ReadRequest(request.dwTime.ToString(), request.strSign, request.strJsonContent);
            }
            catch (Exception)
            {
                request = Refuse(HttpHelper.ERR_CODE_JSON_DESERIAL_FAIL, "json解析失败");
            }
            string answer = null;
            if (main == 1 && sub == 2)
            {
                Account account = CheckAccount(request, out CMD_HTTP refusal);
                if (account != null)
                    answer = JsonMapper.ToJson(account);
                else
                    request = refusal;
            }
            else if (request.iErrCode == 0)
            {
                answer = request.strJsonContent;
            }
            Console.Error.WriteLine("ws " + main + "_" + sub + " -> " + (answer != null ? "answered" : request.iErrCode + " " + request.strMsg));
            if (answer == null)
                continue;
            byte[] data = Encoding.UTF8.GetBytes(answer);
            var frame = new byte[sizeHead + data.Length];
            var headAnswer = new ZENDENIA.TCP_Head();
            headAnswer.TCPInfo.cbDataKind = (byte)ZENDENIA.DK_ENCRYPT;
            headAnswer.TCPInfo.wPacketSize = (ushort)frame.Length;
            headAnswer.CommandInfo.wMainCmdID = main;
            headAnswer.CommandInfo.wSubCmdID = sub;
            MemoryMarshal.Write(frame, in headAnswer);
            data.CopyTo(frame, sizeHead);
            await ws.SendAsync(new ArraySegment<byte>(frame), WebSocketMessageType.Binary, true, CancellationToken.None);
        }
    }
}
