/*
 * Runs one connection at a time: a WebSocket to strUrlWebSocket, or TCP to address:port. Each
 * received binary message becomes a TCP_Package made of the header and the remaining bytes.
 * Library and socket threads never raise the events directly; post queues each callback through
 * Player.Post and drops it if iConnectIndex has changed since its connection started. The connect
 * result goes through connectCallBack once per connection, packets go through receiveCallBack, and
 * a drop after a successful open goes through onClose.
 */
using System;
using System.Net.Sockets;
using System.Threading;
using System.Runtime.InteropServices;
using UnityEngine;
using WebSocketSharp;

/// <summary>
/// SocketNetTools的连接：WebSocket(wsSocket)或TCP(socket)。收到的每个二进制包拆成TCP_Head和数据；
/// 回调都来自其它线程，经UnityEngine.Player.Post放到帧循环(主线程)里执行
/// </summary>
public class NetClient
{
    public string address;
    public int port;
    public bool isWebSocket;
    public Socket socket;
    public WebSocket wsSocket;
    public string strUrlWebSocket = "";

    /// <summary>
    /// 已建立的连接断开时调用(自己StopClient不调用)
    /// </summary>
    public Action onClose;

    /// <summary>
    /// 收到一个包
    /// </summary>
    public event Action<ZENDENIA.TCP_Package> receiveCallBack;

    /// <summary>
    /// 连接结果："ok"表示连上；否则是提示文字，" "表示不提示
    /// </summary>
    public event Action<string> connectCallBack;

    /// <summary>
    /// 每次StartClient/StopClient加一，旧连接的回调不再处理
    /// </summary>
    private int iConnectIndex = 0;

    /// <summary>
    /// Size in bytes of the packed header: with Pack = 1, two 4-byte structs give 8.
    /// </summary>
    private static readonly int HEAD_SIZE = Marshal.SizeOf<ZENDENIA.TCP_Head>();

    public bool Connected
    {
        get
        {
            if (isWebSocket)
            {
                return wsSocket != null && wsSocket.ReadyState == WebSocketState.Open;
            }
            return socket != null && socket.Connected;
        }
    }

    public void StartClient(bool isWebSocket, Action onClose)
    {
        // Closing first and then bumping the index makes post discard any callbacks of the
        // previous socket that are still queued.
        closeSocket();
        this.isWebSocket = isWebSocket;
        this.onClose = onClose;
        // Every callback of this connection captures this value; it is compared with the current
        // one when the posted action runs.
        int iIndex = ++iConnectIndex;
        if (isWebSocket)
        {
            startWebSocket(iIndex);
        }
        else
        {
            startTcp(iIndex);
        }
    }

    public void StopClient()
    {
        ++iConnectIndex;
        closeSocket();
    }

    private void closeSocket()
    {
        if (wsSocket != null)
        {
            WebSocket ws = wsSocket;
            // Clearing the field first makes Connected report false at once while the close runs
            // on a pool thread. The catch keeps an exception from that close away from the caller.
            wsSocket = null;
            // 库的CloseAsync/ConnectAsync用委托BeginInvoke，.NET上不支持，所以放到线程池里
            ThreadPool.QueueUserWorkItem((state) =>
            {
                try
                {
                    ws.Close();
                }
                catch (Exception)
                {
                }
            });
        }
        if (socket != null)
        {
            Socket s = socket;
            socket = null;
            s.Close();
        }
    }

    private void startWebSocket(int iIndex)
    {
        // isOpened separates a failure to connect from a drop after opening. isReported keeps
        // connectCallBack to one call even when OnError, OnClose and the Connect exception each
        // report.
        bool isOpened = false;
        bool isReported = false;
        WebSocket ws = new WebSocket(strUrlWebSocket);
        // 不让库往控制台打日志，错误由下面的回调报告
        ws.Log.Output = (data, path) => { };
        Action<string> reportConnect = (string str) =>
        {
            if (!isReported)
            {
                isReported = true;
                post(iIndex, () => { onConnect(str); });
            }
        };
        ws.OnOpen += (sender, e) =>
        {
            isOpened = true;
            reportConnect("ok");
        };
        ws.OnMessage += (sender, e) =>
        {
            if (e.IsBinary)
            {
                // Text frames are ignored. Binary frames shorter than a header give null and are
                // dropped.
                ZENDENIA.TCP_Package package = getPackage(e.RawData);
                if (package != null)
                {
                    post(iIndex, () => { onReceive(package); });
                }
            }
        };
        ws.OnError += (sender, e) =>
        {
            post(iIndex, () => { ZENDENIA.zendeniaShow(false, "ws error:" + e.Message); });
            if (!isOpened)
            {
                reportConnect("网络连接失败，正在重新连接");
            }
        };
        // A close before opening counts as a connect failure; a close after opening runs onClose.
        ws.OnClose += (sender, e) =>
        {
            if (!isOpened)
            {
                reportConnect("网络连接失败，正在重新连接");
            }
            else
            {
                post(iIndex, onClosed);
            }
        };
        wsSocket = ws;
        // The blocking Connect runs on a pool thread so the frame loop keeps going.
        ThreadPool.QueueUserWorkItem((state) =>
        {
            try
            {
                ws.Connect();
            }
            catch (Exception e)
            {
                post(iIndex, () => { ZENDENIA.zendeniaShow(false, "ws connect fail:" + e.Message); });
                reportConnect("网络连接失败，正在重新连接");
            }
        });
    }

    private void startTcp(int iIndex)
    {
        Socket s = new Socket(AddressFamily.InterNetwork, SocketType.Stream, ProtocolType.Tcp);
        // The socket is stored before the thread starts so StopClient can close it. Closing makes
        // the blocked Connect or Receive throw, which ends the thread.
        socket = s;
        // Local copies, so later changes to address or port do not affect this thread.
        string strAddress = address;
        int iPort = port;
        Thread thread = new Thread(() =>
        {
            try
            {
                s.Connect(strAddress, iPort);
            }
            catch (Exception e)
            {
                post(iIndex, () => { ZENDENIA.zendeniaShow(false, "tcp connect fail:" + e.Message); onConnect("网络连接失败，正在重新连接"); });
                return;
            }
            post(iIndex, () => { onConnect("ok"); });
            try
            {
                // 先读包头，再按wPacketSize读剩下的数据
                byte[] arrBHead = new byte[HEAD_SIZE];
                while (true)
                {
                    readAll(s, arrBHead);
                    ZENDENIA.TCP_Head head = MemoryMarshal.Read<ZENDENIA.TCP_Head>(arrBHead);
                    // wPacketSize includes the header: a value of 20 allocates 20 bytes and reads
                    // 12 more. Any value below 8 reads no body.
                    byte[] arrBPackage = new byte[Math.Max(HEAD_SIZE, (int)head.TCPInfo.wPacketSize)];
                    ZENDENIA.memcpy(arrBPackage, arrBHead, HEAD_SIZE);
                    byte[] arrBData = new byte[arrBPackage.Length - HEAD_SIZE];
                    readAll(s, arrBData);
                    ZENDENIA.memcpy(arrBPackage, arrBData, arrBData.Length, HEAD_SIZE);
                    ZENDENIA.TCP_Package package = getPackage(arrBPackage);
                    post(iIndex, () => { onReceive(package); });
                }
            }
            catch (Exception)
            {
                post(iIndex, onClosed);
            }
        });
        thread.IsBackground = true;
        thread.Start();
    }

    private static void readAll(Socket s, byte[] arrB)
    {
        int len = 0;
        while (len < arrB.Length)
        {
            int n = s.Receive(arrB, len, arrB.Length - len, SocketFlags.None);
            if (n <= 0)
            {
                // Receive returns 0 when the peer has closed. Throwing ends the read loop, which
                // then reports through onClose.
                throw new SocketException((int)SocketError.ConnectionReset);
            }
            len += n;
        }
    }

    /// <summary>
    /// 一个二进制包拆成包头和数据，不足一个包头时为null
    /// </summary>
    private static ZENDENIA.TCP_Package getPackage(byte[] arrBData)
    {
        if (arrBData == null || arrBData.Length < HEAD_SIZE)
        {
            return null;
        }
        ZENDENIA.TCP_Package package = new ZENDENIA.TCP_Package();
        package.head = MemoryMarshal.Read<ZENDENIA.TCP_Head>(arrBData);
        package.data = new byte[arrBData.Length - HEAD_SIZE];
        // Copies everything after the header: a 20-byte message gives a 12-byte data array.
        ZENDENIA.memcpy(package.data, arrBData, package.data.Length, 0, HEAD_SIZE);
        return package;
    }

    /// <summary>
    /// 放到主线程执行；执行时连接已换过(StartClient/StopClient)就不执行
    /// </summary>
    private void post(int iIndex, Action action)
    {
        Player.Post(() =>
        {
            // The index is compared when the queued action runs, not when it was queued. Actions
            // already waiting for a replaced connection are therefore dropped as well.
            if (iIndex == iConnectIndex)
            {
                action();
            }
        });
    }

    private void onConnect(string str)
    {
        if (connectCallBack != null)
        {
            connectCallBack(str);
        }
    }

    private void onReceive(ZENDENIA.TCP_Package package)
    {
        if (receiveCallBack != null)
        {
            receiveCallBack(package);
        }
    }

    private void onClosed()
    {
        if (onClose != null)
        {
            onClose();
        }
    }
}
