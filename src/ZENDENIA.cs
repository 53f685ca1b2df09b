/*
 * Static helpers shared by the other code: logging, network packet structs, byte copying, little-
 * or big-endian reads, UTF-8 or GB2312 strings, hex text, timed callbacks and renderer changes.
 * NetClient reads the packed TCP_Head from the wire. getStringWithByte and getByteWithStr choose
 * between UTF-8 and Gb2312Encoding. DelayLoop queues callbacks on a DelayLoopRunner that advances
 * them each frame. Several helpers keep static dictionaries that remember objects between calls:
 * original member values, renderer colors and models found by name.
 */
using System;
using System.IO;
using System.Text;
using System.Reflection;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using UnityEngine;

/// <summary>
/// 公共工具：日志、网络包头、内存拷贝、读二进制、字符串/十六进制转换、延时循环、材质切换等
/// </summary>
public static class ZENDENIA
{
    #region 日志
    /// <summary>
    /// 项目日志；isError走LogError。msg为空时输出调用位置
    /// </summary>
    public static void zendeniaShow(bool isError = true, object msg = null,
        [CallerMemberName] string strMember = "", [CallerFilePath] string strFile = "", [CallerLineNumber] int iLine = 0)
    {
        string strPlace = Path.GetFileName(strFile) + ":" + iLine + " " + strMember;
        string strLog = msg == null ? strPlace : msg.ToString();
        if (isError)
        {
            Debug.LogError(strLog);
        }
        else
        {
            Debug.Log(strLog);
        }
    }
    #endregion

    #region 记录属性原始值
    /// <summary>
    /// Keyed by reference identity rather than Equals, so each instance keeps its own remembered
    /// values.
    /// </summary>
    private static Dictionary<object, Dictionary<string, object>> _dicObj_PropertyOriginal = new Dictionary<object, Dictionary<string, object>>(ReferenceEqualityComparer.Instance);

    /// <summary>
    /// 第一次调用时记住对象该属性(或字段)的当前值，以后每次都返回记住的值
    /// </summary>
    public static object getPropertyOriginal(object obj, string name)
    {
        Dictionary<string, object> dicValue;
        if (!_dicObj_PropertyOriginal.TryGetValue(obj, out dicValue))
        {
            dicValue = new Dictionary<string, object>();
            _dicObj_PropertyOriginal[obj] = dicValue;
        }
        object value;
        // A stored value is returned even if it is null. A name that is neither a property nor a
        // field logs an error and returns null without storing anything, so it is looked up again
        // on each call.
        if (!dicValue.TryGetValue(name, out value))
        {
            // A property wins over a field of the same name, and non-public members are included.
            PropertyInfo propertyInfo = obj.GetType().GetProperty(name, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
            if (propertyInfo != null)
            {
                value = propertyInfo.GetValue(obj);
            }
            else
            {
                FieldInfo fieldInfo = obj.GetType().GetField(name, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
                if (fieldInfo == null)
                {
                    zendeniaShow(true, "no property " + name);
                    return null;
                }
                value = fieldInfo.GetValue(obj);
            }
            dicValue[name] = value;
        }
        return value;
    }
    #endregion

    #region 网络包结构
    public const int SOCKET_TCP_BUFFER = 16384;    // 一个包的最大长度(包头+数据)
    public const byte DK_ENCRYPT = 0x02;           // 数据类型：加密

    /// <summary>
    /// Pack = 1 removes padding so the struct's bytes follow the wire order; TCP_Info takes 4
    /// bytes.
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct TCP_Info
    {
        public byte cbDataKind;     // 数据类型
        public byte cbCheckCode;    // 校验码
        public ushort wPacketSize;  // 包大小(含包头)
    }

    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct TCP_Command
    {
        public ushort wMainCmdID;   // 主命令
        public ushort wSubCmdID;    // 子命令

        public TCP_Command(ushort wMainCmdID, ushort wSubCmdID)
        {
            this.wMainCmdID = wMainCmdID;
            this.wSubCmdID = wSubCmdID;
        }
    }

    /// <summary>
    /// 包头 8字节：cbDataKind, cbCheckCode, wPacketSize, wMainCmdID, wSubCmdID (小端)
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct TCP_Head
    {
        /// <summary>
        /// MemoryMarshal.Read copies these fields in the host's byte order, so the little-endian
        /// layout holds on little-endian machines.
        /// </summary>
        public TCP_Info TCPInfo;
        public TCP_Command CommandInfo;
    }

    public class TCP_Package
    {
        public TCP_Head head;
        public byte[] data;
    }

    public static string strMainSub(ushort wMainCmdID, ushort wSubCmdID)
    {
        return "main:" + wMainCmdID + ",sub:" + wSubCmdID;
    }
    #endregion

    #region 内存
    public static void memcpy(byte[] dst, byte[] src, int len, int dstOffset = 0, int srcOffset = 0)
    {
        // The arguments put the destination first, as C memcpy does, while Buffer.BlockCopy takes
        // the source first. Both offsets default to the start of their array.
        Buffer.BlockCopy(src, srcOffset, dst, dstOffset, len);
    }

    public static unsafe void memcpy(IntPtr dst, IntPtr src, int len)
    {
        // The caller must ensure both pointers cover len bytes; passing len as the destination
        // size leaves no extra bound to check.
        Buffer.MemoryCopy((void*)src, (void*)dst, len, len);
    }

    public static void memset(byte[] dst, byte value, int len)
    {
        // Fills from index 0; a len larger than the array throws IndexOutOfRangeException.
        for (int i = 0; i < len; i++)
        {
            dst[i] = value;
        }
    }

    /// <summary>
    /// 区域重叠时也正确
    /// </summary>
    public static void memmove(byte[] dst, byte[] src, int len, int dstOffset, int srcOffset)
    {
        // Array.Copy copies correctly when the source and destination ranges of the same array
        // overlap.
        Array.Copy(src, srcOffset, dst, dstOffset, len);
    }
    #endregion

    #region 平台
    public static bool isIPhone()
    {
        return Application.platform == RuntimePlatform.IPhonePlayer;
    }

    public static bool isAndroid()
    {
        return Application.platform == RuntimePlatform.Android;
    }

    public static bool isMac()
    {
        return Application.platform == RuntimePlatform.OSXPlayer || Application.platform == RuntimePlatform.OSXEditor;
    }

    public static bool isWindows()
    {
        return Application.platform == RuntimePlatform.WindowsPlayer || Application.platform == RuntimePlatform.WindowsEditor;
    }

    public static bool isEditor()
    {
        return Application.isEditor;
    }
    #endregion

    #region 解析
    public static int parseInt(string str)
    {
        int value;
        // Unparsable, empty, null or out-of-range input all give 0, the same as a real 0.
        return int.TryParse(str, out value) ? value : 0;
    }

    public static uint parseUint(string str)
    {
        uint value;
        return uint.TryParse(str, out value) ? value : 0;
    }

    public static byte parseByte(string str)
    {
        byte value;
        return byte.TryParse(str, out value) ? value : (byte)0;
    }
    #endregion

    #region 读二进制 isGaoWeiZaiQian:高位在前
    public static byte readerReadByte(BinaryReader reader)
    {
        return reader.ReadByte();
    }

    public static bool readerReadBoolean(BinaryReader reader)
    {
        return reader.ReadBoolean();
    }

    public static sbyte readerReadSByte(BinaryReader reader)
    {
        return reader.ReadSByte();
    }

    public static ushort readerReadUInt16(BinaryReader reader, bool isGaoWeiZaiQian = false)
    {
        // ReadBytes returns fewer bytes at the end of the stream, so a short read throws
        // IndexOutOfRangeException here instead of EndOfStreamException.
        byte[] arrB = reader.ReadBytes(2);
        if (isGaoWeiZaiQian)
        {
            return (ushort)((arrB[0] << 8) | arrB[1]);
        }
        // The default order is little-endian: bytes 0x34, 0x12 give 0x1234, and with
        // isGaoWeiZaiQian they give 0x3412.
        return (ushort)(arrB[0] | (arrB[1] << 8));
    }

    public static int readerReadInt32(BinaryReader reader)
    {
        return reader.ReadInt32();
    }

    public static uint readerReadUInt32(BinaryReader reader, bool isGaoWeiZaiQian = false)
    {
        byte[] arrB = reader.ReadBytes(4);
        if (isGaoWeiZaiQian)
        {
            // Bytes 01 02 03 04 give 0x01020304 here; the default branch gives 0x04030201.
            return ((uint)arrB[0] << 24) | ((uint)arrB[1] << 16) | ((uint)arrB[2] << 8) | arrB[3];
        }
        return ((uint)arrB[3] << 24) | ((uint)arrB[2] << 16) | ((uint)arrB[1] << 8) | arrB[0];
    }

    public static long readerReadInt64(BinaryReader reader)
    {
        return reader.ReadInt64();
    }

    public static float readerReadFloat(BinaryReader reader)
    {
        return reader.ReadSingle();
    }

    public static double readerReadDouble(BinaryReader reader)
    {
        return reader.ReadDouble();
    }

    public static byte[] readerReadBytes(BinaryReader reader, int count)
    {
        return reader.ReadBytes(count);
    }
    #endregion

    #region 字符串
    private static Gb2312Encoding _gb2312 = new Gb2312Encoding();

    /// <summary>
    /// 取到第一个0字节为止的文字，UTF-8或GB2312
    /// </summary>
    public static string getStringWithByte(byte[] data, bool isGbk = false)
    {
        if (data == null)
        {
            return "";
        }
        // Decoding stops at the first zero byte, as for fixed-size text fields in packets; a
        // buffer with no zero is read whole.
        int len = Array.IndexOf(data, (byte)0);
        if (len < 0)
        {
            len = data.Length;
        }
        // Only the bytes before the terminator are decoded, so zero padding never appears in the
        // string.
        return isGbk ? _gb2312.GetString(data, 0, len) : Encoding.UTF8.GetString(data, 0, len);
    }

    public static byte[] getByteWithStr(string str, bool isGbk = false)
    {
        // No terminating zero byte is appended.
        return isGbk ? _gb2312.GetBytes(str) : Encoding.UTF8.GetBytes(str);
    }

    /// <summary>
    /// 每字节两位大写十六进制，默认不加分隔，如 {1,3} -> "0103"
    /// </summary>
    public static string getHexStringWithArrByte(byte[] data, string separator = "")
    {
        if (data == null)
        {
            return "";
        }
        StringBuilder sb = new StringBuilder();
        for (int i = 0; i < data.Length; i++)
        {
            if (i > 0)
            {
                sb.Append(separator);
            }
            sb.Append(data[i].ToString("X2"));
        }
        return sb.ToString();
    }

    public static byte[] getArrByteWithHexStr(string str)
    {
        // Convert.FromHexString accepts upper or lower case but no separators, so it reverses
        // getHexStringWithArrByte only when that used the empty separator. Odd-length input throws
        // FormatException.
        return Convert.FromHexString(str);
    }
    #endregion

    #region 时间、延时循环
    public static double getTimeSecondSince1970()
    {
        // Unix time in seconds, with a fractional part, taken from the UTC clock.
        return (DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalSeconds;
    }

    /// <summary>
    /// 跨场景存在的延时循环执行器
    /// </summary>
    public class DelayLoopRunner : SingletonBase<DelayLoopRunner>
    {
        private class Loop
        {
            public uint count;
            public float seconds;
            public Action<uint> action;
            public uint index;
            public float elapsed;
        }
        private List<Loop> listLoop = new List<Loop>();

        public void add(uint count, float seconds, Action<uint> action)
        {
            listLoop.Add(new Loop { count = count, seconds = seconds, action = action });
        }

        void Update()
        {
            // 回调里可能再加循环，所以遍历快照
            Loop[] arrLoop = listLoop.ToArray();
            foreach (Loop loop in arrLoop)
            {
                loop.elapsed += Time.deltaTime;
                // Repeats while a whole interval has elapsed, so a 0.5 s interval after a 1.2 s
                // frame calls twice and keeps 0.2 s. Contains ends the loop once its final call
                // has removed it.
                while (loop.elapsed >= loop.seconds && listLoop.Contains(loop))
                {
                    // An interval of 0 or less resets elapsed and, together with the break below,
                    // gives at most one call per frame instead of looping forever.
                    loop.elapsed = loop.seconds > 0 ? loop.elapsed - loop.seconds : 0;
                    uint index = loop.index++;
                    // The loop is removed before its last action runs, so a throwing callback
                    // cannot leave a finished loop in the list. A count of uint.MaxValue never
                    // ends.
                    if (loop.count != uint.MaxValue && loop.index >= loop.count)
                    {
                        listLoop.Remove(loop);
                    }
                    try
                    {
                        loop.action(index);
                    }
                    catch (Exception e)
                    {
                        // An exception is logged and stops neither the other loops nor later calls
                        // of this one.
                        zendeniaShow(true, e);
                    }
                    if (loop.seconds <= 0)
                    {
                        break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// 每隔seconds(游戏时间)调用一次action(序号)，共count次(uint.MaxValue:一直)，第一次在一个间隔之后
    /// </summary>
    public static void DelayLoop(uint count, float seconds, Action<uint> action)
    {
        // A zero count or a null action is ignored. seconds is not checked, so 0 means one call
        // per frame.
        if (count == 0 || action == null)
        {
            return;
        }
        DelayLoopRunner.Instance.add(count, seconds, action);
    }
    #endregion

    #region 对象
    private static GameObject _objLoading;

    /// <summary>
    /// 忙碌提示(转圈)，只创建一次
    /// </summary>
    public static GameObject getObjLoading()
    {
        if (_objLoading == null)
        {
            // DontDestroyOnLoad keeps the same object across scene loads. If it is destroyed
            // anyway, Unity's null check makes the next call create a new one.
            _objLoading = new GameObject("objLoading");
            _objLoading.AddComponent<Loading>();
            UnityEngine.Object.DontDestroyOnLoad(_objLoading);
        }
        return _objLoading;
    }

    public static Sprite getSprite(string path)
    {
        return Resources.Load<Sprite>(path);
    }

    /// <summary>
    /// 已有则返回已有的，否则新加
    /// </summary>
    public static T addComponent<T>(GameObject obj) where T : Component
    {
        // Returns the first existing T, so repeated calls never add a second component.
        T comp = obj.GetComponent<T>();
        if (comp == null)
        {
            comp = obj.AddComponent<T>();
        }
        return comp;
    }
    #endregion

    #region 材质
    /// <summary>
    /// 对象(含子对象)的渲染器换成Resources里名为name的材质
    /// </summary>
    public static void changeMaterial(GameObject obj, string name)
    {
        if (obj == null)
        {
            zendeniaShow(true);
            return;
        }
        Material mat = Resources.Load<Material>(name);
        if (mat == null)
        {
            zendeniaShow(true, "not found " + name);
            return;
        }
        // Includes inactive children, unlike changeMtColor and revertMtColor, which only visit
        // active renderers.
        foreach (Renderer renderer in obj.GetComponentsInChildren<Renderer>(true))
        {
            renderer.material = mat;
        }
    }

    private static Dictionary<Renderer, Color> _dicRenderer_ColorOriginal = new Dictionary<Renderer, Color>(ReferenceEqualityComparer.Instance);

    public static void changeMtColor(GameObject obj, Color color)
    {
        foreach (Renderer renderer in obj.GetComponentsInChildren<Renderer>())
        {
            // Only the first color is remembered, so after several changes revert still restores
            // the color from before the first change.
            if (!_dicRenderer_ColorOriginal.ContainsKey(renderer))
            {
                // Reading renderer.material gives the renderer its own material copy, so the color
                // change touches only this renderer.
                _dicRenderer_ColorOriginal[renderer] = renderer.material.color;
            }
            renderer.material.color = color;
        }
    }

    public static void revertMtColor(GameObject obj)
    {
        foreach (Renderer renderer in obj.GetComponentsInChildren<Renderer>())
        {
            Color color;
            if (_dicRenderer_ColorOriginal.TryGetValue(renderer, out color))
            {
                renderer.material.color = color;
                // The entry is removed after restoring, so the next changeMtColor records the
                // color afresh.
                _dicRenderer_ColorOriginal.Remove(renderer);
            }
        }
    }
    #endregion

    #region 模型显示
    private static Dictionary<string, GameObject> _dicName_Model = new Dictionary<string, GameObject>();

    /// <summary>
    /// 显示或隐藏顶层模型；隐藏后GameObject.Find找不到，所以记住找到过的对象
    /// </summary>
    public static void showModel(bool show, string name)
    {
        GameObject obj;
        _dicName_Model.TryGetValue(name, out obj);
        // Covers both a name never looked up and a cached object that Unity has since destroyed,
        // which compares equal to null.
        if (obj == null)
        {
            obj = GameObject.Find(name);
            if (obj == null)
            {
                return;
            }
            _dicName_Model[name] = obj;
        }
        obj.SetActive(show);
    }
    #endregion

    #region 编辑器工具
    private static readonly string[] arrTextExt = { ".cs", ".txt", ".json", ".xml", ".shader", ".md" };

    /// <summary>
    /// 把dir下文本文件的换行统一成LF或CRLF
    /// </summary>
    public static void changeAllTextNewLine(string dir, bool isLF)
    {
        foreach (string strFile in Directory.GetFiles(dir, "*", SearchOption.AllDirectories))
        {
            // The extension check ignores case through ToLower; files with other extensions are
            // skipped.
            if (Array.IndexOf(arrTextExt, Path.GetExtension(strFile).ToLower()) < 0)
            {
                continue;
            }
            // 按字节(Latin1一一对应)替换，不改动编码和BOM
            string strOld = Encoding.Latin1.GetString(File.ReadAllBytes(strFile));
            // Converting to LF first avoids doubling: an existing CRLF becomes LF and then CRLF
            // again, never CR CR LF.
            string strNew = strOld.Replace("\r\n", "\n");
            if (!isLF)
            {
                strNew = strNew.Replace("\n", "\r\n");
            }
            // Only changed files are rewritten, so the other files keep their timestamps.
            if (strNew != strOld)
            {
                File.WriteAllBytes(strFile, Encoding.Latin1.GetBytes(strNew));
            }
        }
    }
    #endregion
}
