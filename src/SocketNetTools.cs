/*
 * Keeps one network client as a singleton component, sends commands over a WebSocket and routes
 * replies to registered handlers from Update. OnReceive only queues incoming packages in pools.
 * Update dequeues one package per frame, records the heartbeat time, and offers the package first
 * to a one-shot handler and then to a persistent one. wsSendMsg encrypts and frames a payload and
 * sends it at once when connected. Otherwise it queues the login send in _onConnectZENDENIA and
 * opens a connection, or logs in first and resends other commands from the login callback. Update
 * also closes a client whose heartbeat is stale, runs queued actions and acts on the connect
 * result in strConnectFinish.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.Runtime.InteropServices;
using GARRANIA.Models;

public class SocketNetTools : SingletonBase<SocketNetTools>
{
    /// <summary>
    /// Filled by DispatchEvent with the main id, the sub id, the exception message and the stack
    /// trace.
    /// </summary>
    private static readonly string szErrorMessage = "Action Error, Main:{0},Sub:{1} Error:{2}, {3}";
    public NetClient client;
    /// <summary>
    /// Seconds since 1970 when the last package was dequeued. 0 means none has arrived yet, and
    /// that value turns off the timeout check in Update.
    /// </summary>
    public double timeLastHeartbeat = 0;
    //允许的心跳包时长
    public double MAX_HEART_BEAT_TIME
    {
        // Update compares this against the seconds since the last package. The limit is 15
        // whenever client is null or not a WebSocket.
        get
        {
            if (client != null && client.isWebSocket)
                return 120;//webSocket  2分钟
            else
                return 15;
        }
    }


    //NetClient成功登录的回调
    private Action<Account> _onLogin;
    /// <summary>
    /// Replaces any current client with a new one for this address and port. Removing each handler
    /// before adding it keeps it attached only once. strConnectFinish is cleared so that Update
    /// waits for the new connect result.
    /// </summary>
    public void StartClient(string address, int port, Action onClose = null)
    {
        StopClient();
        client = new NetClient();
        client.address = address;
        client.port = port;
        client.receiveCallBack -= OnReceive;
        client.receiveCallBack += OnReceive;
        client.connectCallBack -= connectCallBack;
        client.connectCallBack += connectCallBack;
        strConnectFinish = "";
        client.StartClient(false, onClose);
    }

    /// <summary>
    /// 断开连接
    /// </summary>
    public void StopClient()
    {
        // Resetting the heartbeat turns off the timeout check until the next package is dequeued.
        timeLastHeartbeat = 0;
        if (client != null)
        {
            client.receiveCallBack -= OnReceive;
            client.connectCallBack -= connectCallBack;
            client.StopClient();
            client = null;
        }
    }


    public bool Connected
    {
        get
        {
            return client != null && client.Connected;
        }
    }


    /// <summary>
    /// 实例化监听列表
    /// 注册登录事件
    /// </summary>
    void Start()
    {
        // Registers the persistent reply handler for command (1, 2), which is the same command
        // login sends.
        AddEventListener(new ZENDENIA.TCP_Command(1, 2), onSUB_GP_LOGON_ACCOUNTS);
    }



    /// <summary>
    /// 发送登录信息给服务器
    /// </summary>
    /// <param name="onLogin"></param>
    public void login(Action<Account> onLogin)
    {
        // Every callback waiting for the login reply is kept until that reply arrives.
        _onLogin += onLogin;
        // Credentials come from the locally saved data, and the request always goes to
        // HttpHelper.strWebSocketUrl.
        Account account = new Account();
        account.strAccount = SaveDataLocal.Instance.saveData.strAccount;
        account.strPassword = SaveDataLocal.Instance.saveData.strPassword;
        // When there is no connection, command (1, 2) takes the path in wsSendMsg that queues this
        // send until the connection is ready.
        wsSendMsg(HttpHelper.strWebSocketUrl, new ZENDENIA.TCP_Command(1, 2), account);
    }

    void connectCallBack(string str)
    {
        // Update reads this value on its next run and then clears it.
        strConnectFinish = str;
    }
    /// <summary>
    /// Update runs these in the order they were added.
    /// </summary>
    public List<Action> actionInMainThread = new List<Action>();
    void Update()
    {
        try
        {
            if (client != null && client.onClose != null)
            {
                // Example: for a WebSocket client whose last package came at time 1000, a check at
                // 1121 exceeds 120 seconds. onClose then runs and is cleared so it cannot fire
                // again.
                if (timeLastHeartbeat > 0 && ZENDENIA.getTimeSecondSince1970() - timeLastHeartbeat > MAX_HEART_BEAT_TIME)
                {//超时了，要去掉这次连接
                    client.onClose();
                    client.onClose = null;
                    timeLastHeartbeat = 0;
                }
            }
       

            //跑主线程的 协程
            if (actionInMainThread != null && actionInMainThread.Count > 0)
            {
                // The count is taken first, so actions added while the loop runs wait for the next
                // frame. The finally removes the whole counted batch even when one action throws,
                // and the exception then reaches the outer catch.
                int numMaxDoOneFrame = actionInMainThread.Count;
                try
                {
                    for (int i = 0; i < numMaxDoOneFrame; i++)
                    {
                        actionInMainThread[i]();
                    }
                }
                finally
                {
                    actionInMainThread.RemoveRange(0, numMaxDoOneFrame);
                }
            }

            // An empty value means no connect result is pending. The value is cleared below once
            // it has been handled.
            if (!string.IsNullOrEmpty(strConnectFinish))//连接中
            {
                // Success needs the text "ok" and a live client; a non-WebSocket client must also
                // have a socket.
                if (strConnectFinish.Equals("ok") && client != null && ((!client.isWebSocket && client.socket != null) || client.isWebSocket))
                {
                    // Runs each send queued by wsSendMsg once, then removes them.
                    int count = _onConnectZENDENIA.Count;
                    if (count > 0)
                    {
                        for (int i = 0; i < count; i++)
                        {
                            _onConnectZENDENIA[i].action();
                        }
                        _onConnectZENDENIA.RemoveRange(0, count);
                    }
                }
                else
                {
                    // A single space skips the tip but still schedules the reconnect through
                    // ZENDENIA.DelayLoop.
                    if (strConnectFinish != " ")
                    {
                        FlyTipsMgr.instance.Show(strConnectFinish);
                    }
                    ZENDENIA.DelayLoop(1, 3, (uint index)=> {
                        if (client != null)
                        {
                            // Reconnects with the same mode and close callback. client is checked
                            // again because it may have been stopped before this runs.
                            client.StartClient(client.isWebSocket, client.onClose);
                        }
                    });
                }
                strConnectFinish = "";
            }
          
            // Only one package is handled per frame, so a burst of N packages takes N frames.
            if (pools.Count > 0)
            {
                //收到消息池有消息  
                //处理事件
                ZENDENIA.TCP_Package dataEvent = pools.Dequeue();
                if (dataEvent != null)
                {
                    // Any dequeued package counts as a heartbeat, whether or not a handler exists
                    // for it.
                    timeLastHeartbeat = ZENDENIA.getTimeSecondSince1970();
                    string szEvent = ZENDENIA.strMainSub(dataEvent.head.CommandInfo.wMainCmdID, dataEvent.head.CommandInfo.wSubCmdID);
                    bool isExitCallBack = false;
                    // The persistent handler is tried only when DispatchOnceEvent returns false.
                    if (DispatchOnceEvent(dataEvent.head.CommandInfo, dataEvent.data))
                    {
                        ZENDENIA.zendeniaShow(false, "rec Once :" + szEvent);
                        isExitCallBack = true;
                    }
                    else if (DispatchEvent(dataEvent.head.CommandInfo, dataEvent.data))
                    {
                        ZENDENIA.zendeniaShow(false, "rec :" + szEvent);
                        isExitCallBack = true;
                    }
                    if (!isExitCallBack)
                    {
                        ZENDENIA.zendeniaShow(false, "rec no callback!" + szEvent);
                    }
                }
            }
        }
        catch (Exception e)
        {
            ZENDENIA.zendeniaShow(true, e);
        }
    }



  
    /// <summary>
    /// Written by connectCallBack. Empty means no result is pending, "ok" means success, and any
    /// other text is shown as a tip before a reconnect.
    /// </summary>
    public string strConnectFinish = "";
    public DateTime LastHeartBeat = DateTime.Now;

    /// <summary>
    /// Pairs a command with the send action waiting for a connection. wsSendMsg checks cmd so that
    /// the same command is not queued twice.
    /// </summary>
    public class ZENDENIA_CMD_ACTION
    {
        public ZENDENIA.TCP_Command cmd;
        public Action action;
        public ZENDENIA_CMD_ACTION(ZENDENIA.TCP_Command cmd, Action action)
        {
            this.cmd = cmd;
            this.action = action;
        }
    }
    /// <summary>
    /// Update drains this list when the connect result is "ok".
    /// </summary>
    public List<ZENDENIA_CMD_ACTION> _onConnectZENDENIA = new List<ZENDENIA_CMD_ACTION>();

        /// <summary>
        /// ws发送消息
        /// 如果url和目前ws地址不一样，则会停止目前ws然后进行连接新的ws
        /// 如果ws还在连接中，则只执行一次消息
        /// </summary>
        /// <param name="cmdSend"></param>
        /// <param name="objData"></param>
        public unsafe void wsSendMsg(string strUrl, ZENDENIA.TCP_Command cmdSend, object objData)
        {
            try
            {
                // The loading object is hidden again only after an early check fails or a send
                // completes.
                ZENDENIA.getObjLoading().SetActive(true);
                //加密，一定要放到线程之前
                CMD_HTTP cmd_http = new CMD_HTTP();
                HttpHelper.encryptAndSign(cmd_http, objData);

                string jsonData = LitJson.JsonMapper.ToJson(cmd_http);
                byte[] dataSend = ZENDENIA.getByteWithStr(jsonData);
                // Rejects any payload whose framed size, the JSON bytes plus the header, exceeds
                // ZENDENIA.SOCKET_TCP_BUFFER.
                if (dataSend.Length + sizeof(ZENDENIA.TCP_Head) > ZENDENIA.SOCKET_TCP_BUFFER)
                {
                    ZENDENIA.zendeniaShow(true, null);
                    ZENDENIA.getObjLoading().SetActive(false);
                    return;
                }
                if (string.IsNullOrEmpty(strUrl))
                {
                    ZENDENIA.zendeniaShow(true, null);
                    ZENDENIA.getObjLoading().SetActive(false);
                    return;
                }

                // Framing and sending are wrapped in an action so the same code can run now, or
                // later from Update after the connection opens. The action reuses the captured,
                // already encrypted dataSend.
                Action sendMethod = () =>
                {
                    if (client == null)
                    {
                        ZENDENIA.zendeniaShow(true, null);
                        return;
                    }
                    try
                    {
                        int result = 0;
                        // The frame is the header followed by the JSON bytes. Example: a 100-byte
                        // payload gives a buffer, and a wPacketSize, of 100 plus sizeof(TCP_Head).
                        byte[] data = new byte[dataSend.Length + sizeof(ZENDENIA.TCP_Head)];
                        fixed (byte* buffer = data)
                        {
                            ZENDENIA.TCP_Head* pHead = (ZENDENIA.TCP_Head*)buffer;
                            //数据长度，以机制头大小
                            pHead->TCPInfo.wPacketSize = (ushort)(sizeof(ZENDENIA.TCP_Head) + dataSend.Length);

                            pHead->TCPInfo.cbDataKind = ZENDENIA.DK_ENCRYPT;//加密    

                            //命令
                            pHead->CommandInfo.wMainCmdID = cmdSend.wMainCmdID;
                            pHead->CommandInfo.wSubCmdID = cmdSend.wSubCmdID;
                            //内容拷贝
                            if (dataSend.Length != 0)
                                ZENDENIA.memcpy(data, dataSend, dataSend.Length, sizeof(ZENDENIA.TCP_Head), 0);

                            // Command (0, 1) is the only one sent without a log line.
                            if (cmdSend.wMainCmdID != 0 || cmdSend.wSubCmdID != 1)
                            {
                                string szEvent = ZENDENIA.strMainSub(cmdSend.wMainCmdID, cmdSend.wSubCmdID);
                                ZENDENIA.zendeniaShow(false, "send :" + szEvent);
                            }

                            client.wsSocket.Send(data);
                        }
                        if (result != 0)
                        {
                            ZENDENIA.zendeniaShow(false, "数据发送失败:");
                            StopClient();
                            ZENDENIA.DelayLoop(1, 3, (uint index) => {
                                wsSendMsg(strUrl, cmdSend, objData);
                            });
                        }
                        else
                        {
                            ZENDENIA.getObjLoading().SetActive(false);
                        }
                    }
                    catch (Exception e)
                    {
                        // On an exception the client is stopped, and the whole wsSendMsg call,
                        // encryption included, is scheduled again through DelayLoop.
                        ZENDENIA.zendeniaShow(false, "数据发送失败:" + e.ToString());
                        StopClient();
                        ZENDENIA.DelayLoop(1, 3, (uint index) => {
                            wsSendMsg(strUrl, cmdSend, objData);
                        });
                    }
                };
            // A connection to a different URL is stopped first. The second Connected check then
            // fails, and the send takes the reconnect path.
            if (Connected)
            {
                if (client != null && !client.strUrlWebSocket.Equals(strUrl))
                    StopClient();//如果连接的地址不一样，需要停止，然后新的地址进行链接
            }
            if (Connected)//已经连接
            {
                sendMethod();
            }
            else
            {
                //链接不存在的时候,并且如果是连接的pppCMD请求的命令，进入登录事件回调了，就调用
                if (cmdSend.wMainCmdID == 1
                    && cmdSend.wSubCmdID == 2)//登录请求 特殊处理一下
                {
                    // Only one pending login send is queued, even when login is called repeatedly
                    // before the connection opens.
                    bool isExitSameCmd = false;
                    for (int i = 0; i < _onConnectZENDENIA.Count; ++i)
                    {
                        if (_onConnectZENDENIA[i].cmd.wMainCmdID == cmdSend.wMainCmdID
                            && _onConnectZENDENIA[i].cmd.wSubCmdID == cmdSend.wSubCmdID)
                        {
                            isExitSameCmd = true;
                            break;
                        }
                    }
                    if (!isExitSameCmd)
                    {
                        _onConnectZENDENIA.Add(new ZENDENIA_CMD_ACTION(cmdSend, sendMethod));
                    }
                    // A new connection is opened only when no connect result is waiting, and it
                    // replaces any old client. Its close callback calls login(null).
                    if (string.IsNullOrEmpty(strConnectFinish))
                    {
                        StopClient();
                        client = new NetClient();
                        client.strUrlWebSocket = strUrl;
                        client.receiveCallBack -= OnReceive;
                        client.receiveCallBack += OnReceive;
                        client.connectCallBack -= connectCallBack;
                        client.connectCallBack += connectCallBack;
                        strConnectFinish = "";
                        client.StartClient(true, () => {
                            login(null);
                        });
                    }
                }
                else 
                {
                    // Any other command logs in first, which comes back through this method to
                    // open the connection. When the login reply arrives, the callback calls
                    // wsSendMsg again with the same arguments.
                    login((Account account) => {
                        wsSendMsg(strUrl, cmdSend, objData);
                    });
                }

            } 
        }
        catch (Exception e)
        {
               ZENDENIA.zendeniaShow(true, e.ToString());
          }
    }

    private void OnDestroy()
    {
        StopClient();
    }

    /// <summary>
    /// Only queues the package; handlers run later from Update.
    /// </summary>
    private void OnReceive(ZENDENIA.TCP_Package msg)
    {
        //将消息加入缓冲池
        pools.Enqueue(msg);
    }
    public Queue<ZENDENIA.TCP_Package> pools = new Queue<ZENDENIA.TCP_Package>();
    /// <summary>
    /// 事件列表
    /// </summary>
    public Dictionary<ZENDENIA.TCP_Command, Action<byte[]>> listeners = new Dictionary<ZENDENIA.TCP_Command, Action<byte[]>>();

    /// <summary>
    /// 单次事件列表
    /// </summary>
    public Dictionary<ZENDENIA.TCP_Command, Action<byte[]>> onceListeners = new Dictionary<ZENDENIA.TCP_Command, Action<byte[]>>();


    /// <summary>
    /// 添加一个事件注册
    /// </summary>
    /// <param name="type">事件名</param>
    /// <param name="handler">响应函数</param>
    public void AddEventListener(ZENDENIA.TCP_Command type, Action<byte[]> handler)
    {
        if (handler == null) {
            return;
        }

        if (listeners.ContainsKey(type))
        {
            ZENDENIA.zendeniaShow(true, "不允许顶替已经注册的常驻回调方法" + handler.ToString());
            return;
        }
        listeners.Add(type, handler);
    }


    /// <summary>
    /// 添加一个单次事件注册
    /// </summary>
    /// <param name="type">事件名</param>
    /// <param name="handler">响应函数</param>
    public void AddEventOnceListener(ZENDENIA.TCP_Command type, Action<byte[]> handler)
    {
        if (handler == null)
        {
            return;
        }

        if (onceListeners.ContainsKey(type))
        {
            ZENDENIA.zendeniaShow(true, "不允许顶替已经注册的单次回调方法" + handler.ToString());
            return;
        }
        onceListeners.Add(type, handler);
    }


    /// <summary>
    /// 移除一个事件监听
    /// </summary>
    /// <param name="type"></param>
    /// <param name="handler"></param>
    public void RemoveEventListener(ZENDENIA.TCP_Command type, Action<byte[]> handler)
    {
        if (handler == null)
        {
            return;
        }
        // The whole entry for type is removed whatever handler is passed, as long as that handler
        // is not null.
        if (listeners.ContainsKey(type))
        {
            listeners.Remove(type);
        }
    }

    /// <summary>
    /// 移除一个单次事件监听
    /// </summary>
    /// <param name="type"></param>
    /// <param name="handler"></param>
    private void RemoveEventOnceListener(ZENDENIA.TCP_Command type, Action<byte[]> handler)
    {
        if (handler == null)
        {
            return;
        }
        if (onceListeners.ContainsKey(type))
        {
            // Delegate subtraction takes handler out of the entry, and the key is dropped once
            // nothing is left.
            onceListeners[type] -= handler;
            if (onceListeners[type] == null)
                onceListeners.Remove(type);
        }
    }

    /// <summary>
    /// 分发常驻事件
    /// </summary>
    /// <param name="evt"></param>
    /// <param name="data"></param>
    public bool DispatchEvent(ZENDENIA.TCP_Command evt, byte[] msg)
    {
        try
        {
            // Returns true only when a handler exists and finishes without throwing. An exception
            // is reported with szErrorMessage and yields false.
            if (listeners.ContainsKey(evt))
            {
                Action<byte[]> handler = listeners[evt];
                if (handler != null)
                {
                    handler(msg);
                    return true;
                }
            }
        }
        catch (Exception e)
        {
            ZENDENIA.zendeniaShow(true, string.Format(szErrorMessage, evt.wMainCmdID, evt.wSubCmdID, e.Message,e.StackTrace));
            return false;
        }
        return false;
    }

    /// <summary>
    /// 分发一个单次事件
    /// </summary>
    /// <param name="evt"></param>
    /// <param name="data"></param>
    private bool DispatchOnceEvent(ZENDENIA.TCP_Command evt, byte[] msg)
    {
        try
        {
            if (onceListeners.ContainsKey(evt))
            {
                Action<byte[]> handler = onceListeners[evt];
                // The entry is removed before the handler runs, so that handler can register a new
                // one-shot listener for the same command.
                RemoveEventOnceListener(evt, handler);
                if (handler != null)
                {
                    handler(msg);
                    return true;
                }
            }
        }
        catch (Exception e)
        {
            ZENDENIA.zendeniaShow(true, "main:" + evt.wMainCmdID + ",sub:" + evt.wSubCmdID);
            return false;
        }
        return false;
    }

    /// <summary>
    /// 传入事件名
    /// 移除事件中事件名对应的数据 
    /// （事件触发如果数据不存在，函数将不会触发）
    /// </summary>
    /// <param name="type"></param>
    public void ClearEvents(ZENDENIA.TCP_Command key)
    {
        // Has the same effect as RemoveEventListener without needing a handler; one-shot listeners
        // are left untouched.
        if (listeners.ContainsKey(key))
        {
            listeners.Remove(key);
        }
    }

    /// <summary>
    /// 清空所有事件
    /// </summary>
    public void ClearAll()
    {
        // Only persistent listeners are cleared; onceListeners and any queued packages remain.
        listeners.Clear();
    }


    /// <summary>
    /// 登录的回调，赋值给用户信息，空目前
    /// </summary>
    /// <param name="datas"></param>
    public  void onSUB_GP_LOGON_ACCOUNTS(byte[] datas)
    {
        // The reply bytes are read as a JSON Account.
        Account account = LitJson.JsonMapper.ToObject<Account>(ZENDENIA.getStringWithByte(datas));
        // The callback chain is taken and cleared before it is invoked, so every waiting caller is
        // called once. A caller that logs in again from its callback starts a fresh chain.
        Action<Account> onLogin = _onLogin;
        _onLogin = null;
        if (onLogin != null)
        {
            onLogin(account);
        }
    }
}
