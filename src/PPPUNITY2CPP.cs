/*
 * Bridges Unity scripts to the native iOS and Android layers by flattening string dictionaries
 * into one separator-joined message and parsing replies back into dictionaries. The outgoing path
 * is sendMessage: it serializes the map, reads the numeric type field via getType, stores an
 * optional callback in _dicAction under that type, then calls the iOS extern or the Android
 * CommonUtils bridge and returns any synchronous reply. Native code calls back into recieveMessage
 * or the named *CallBack methods, which look up the callback stored for the matching type and
 * invoke it. Most callbacks are cleared after firing, so a callback normally has to be registered
 * again before each request. The same class also has platform queries (battery, network, install
 * checks), clipboard copy, screenshot capture and share helpers, each with a fixed fallback for
 * platforms that are neither iPhone nor Android.
 */
using System.Runtime.InteropServices;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Assets.Scripts.Common.Android;

public class PPPUNITY2CPP : SingletonBase<PPPUNITY2CPP> {
    public const string UNITY2CPP_TYPE_KEY = "UNITY2CPP_TYPE_KEY";
    /// <summary>
    /// Separator between alternating keys and values in a serialized map; getMapWithString splits
    /// on only its first character, so keys and values must not contain it.
    /// </summary>
    public const string SEPARATE_MAP = "\a";
    /// <summary>
    /// Separator between list items for getStringWithVector and getVectorWithString; it is a
    /// different character from SEPARATE_MAP, so a joined list can be stored as a single map value.
    /// </summary>
    public const string SEPARATE_LIST = "\b";
    public CommonUtils commonUtils;

    // 单例唤醒时创建原生桥接对象，回调发往本对象；没有Java端时各方法走默认值
    protected override void Awake() {
        base.Awake();
        commonUtils = new CommonUtils(gameObject);
    }

    /// <summary>
    /// With the "__Internal" library name, the native symbol is resolved from code linked into the
    /// iOS app binary itself; sendMessage calls this only when ZENDENIA.isIPhone() is true.
    /// </summary>
    [DllImport("__Internal")]
    public static extern string unityToCpp(string str);

    /// <summary>
    /// Holds at most one pending callback per message type: each registration overwrites the
    /// previous one for that type, and the callback paths below set the entry to null after firing.
    /// </summary>
    public Dictionary<UNITY2CPP_TYPE, Action<string>> _dicAction = new Dictionary<UNITY2CPP_TYPE, Action<string>>();//交互事件的回调

    #region string转map 参数防止 当做分割符
    /// <summary>
    /// 原生的数据还原为map结构 注：参数是拼接时的分隔符
    /// </summary>
    public static Dictionary<string, string> getMapWithString(string str,
        string strSeparate = SEPARATE_MAP) {
        Dictionary<string, string> map = new Dictionary<string, string>();
        if (str == null)
            return map;
        if (strSeparate.Length == 0) {
            ZENDENIA.zendeniaShow(true, null); //不能为0
            return map;
        }
        // Only strSeparate[0] is used for splitting, so any characters after the first in a longer
        // separator are ignored.
        string[] strs = str.Split(strSeparate[0]);
        // Input must split into key/value pairs: "" splits into one empty piece (odd count) and
        // gives an empty map, and "a\a1\ab" (three pieces) is rejected as a whole rather than
        // partly parsed.
        if (strs.Length % 2 != 0)
            return map;
        for (int i = 0; i < strs.Length; i += 2) {
            // The indexer assigns rather than adds, so a repeated key keeps its last value instead
            // of throwing.
            map[strs[i]] = strs[i + 1];
        }
        return map;
    }

    /// <summary>
    /// map转换成字符串 参数是拼接时的分隔符
    /// </summary>
    public static string getStringWithMap(Dictionary<string, string> dicSend,
        string strSeparate = SEPARATE_MAP,
        bool checkNull = false) {
        string strContent = "";
        if (dicSend == null)
            return strContent;
        // Output follows the dictionary's enumeration order; for example {"a":"1","b":"2"} becomes
        // "a" SEP "1" SEP "b" SEP "2". With checkNull set, any pair with an empty or null key or
        // value is skipped entirely, so the key/value count stays even.
        foreach (var obj in dicSend) {
            if (checkNull) {
                if (string.IsNullOrEmpty(obj.Key) || string.IsNullOrEmpty(obj.Value)) {
                    ZENDENIA.zendeniaShow(true, null);
                    continue;
                }
            }

            // The first key is written without a leading separator; every later key is prefixed by
            // one, and every value by one.
            if (strContent.Length == 0) {
                strContent = obj.Key;
            } else {
                strContent = strContent + strSeparate + obj.Key;
            }
            strContent = strContent + strSeparate + obj.Value;
        }
        return strContent;
    }


    public static byte[] getArrBDataWithMap(Dictionary<string, string> dicSend) {
        // Serializes with the default map separator only, then hands the text to
        // ZENDENIA.getByteWithStr for the byte conversion.
        return ZENDENIA.getByteWithStr(getStringWithMap(dicSend));

    }
    #endregion
    #region 用于tcp
    /// <summary>
    /// tcp 
    /// </summary>
    public static Dictionary<string, string> getMapWithTCPData(byte[] datas,
        string strSeparate = SEPARATE_MAP) {
        Dictionary<string, string> map = new Dictionary<string, string>();
        if (datas == null)
            return map;
        // The bytes are turned back into text by ZENDENIA.getStringWithByte and then parsed with
        // the same pair rules as getMapWithString, so malformed data also gives an empty map.
        map = getMapWithString(ZENDENIA.getStringWithByte(datas, false), strSeparate);
        return map;
    }
    #endregion
    #region vector转化为string
    /// <summary>
    /// Joins items with no leading or trailing separator, for example ["x","y","z"] becomes "x" SEP
    /// "y" SEP "z". An empty list gives "".
    /// </summary>
    public static string getStringWithVector(List<string> _vector,
        string strSeparate = SEPARATE_LIST) {
        string strResult = "";
        for (int i = 0; i < _vector.Count(); ++i) {
            if (i == 0) {
                strResult = _vector[0];
                continue;
            }
            strResult = strResult + strSeparate + _vector[i];
        }
        return strResult;
    }

    public static List<string> getVectorWithString(string str,
        string strSeparate = SEPARATE_LIST) {
        List<string> _vector = new List<string>();
        if (strSeparate.Length == 0) {
            ZENDENIA.zendeniaShow(true, null); //不能为0
            return _vector;
        }
        // Splitting "" yields one empty element, so an empty list sent through getStringWithVector
        // comes back as a list holding a single "" rather than an empty list.
        string[] strs = str.Split(strSeparate[0]);
        for (int i = 0; i < strs.Count(); ++i) {
            _vector.Add(strs[i]);
        }
        return _vector;

    }

    #endregion

    /// <summary>
    /// Reads the message type from the UNITY2CPP_TYPE_KEY entry and returns UNITY2CPP_TYPE_NULL
    /// when the key is absent, the value is null, or the number is out of range. Callers treat
    /// UNITY2CPP_TYPE_NULL as "no valid type".
    /// </summary>
    public static UNITY2CPP_TYPE getType(Dictionary<string,string> dicMsg) {
        //为0时不存在这个字段
        UNITY2CPP_TYPE type = UNITY2CPP_TYPE.UNITY2CPP_TYPE_NULL;
        if (dicMsg.ContainsKey(UNITY2CPP_TYPE_KEY) == false) {
            ZENDENIA.zendeniaShow(true, null);
            return type;
        }
        int nT = 0;
        string str = dicMsg[UNITY2CPP_TYPE_KEY];
        if (str == null) {
            ZENDENIA.zendeniaShow(true, null);
            return type;
        }
        // The TryParse result is ignored: unparsable text leaves nT at 0, and that 0 then passes
        // through the range check below.
        int.TryParse(str, out nT);
        // Only values from 0 up to, not including, UNITY2CPP_TYPE_END are accepted.
        if (nT < 0 ||
            nT >= (int)UNITY2CPP_TYPE.UNITY2CPP_TYPE_END) {
            //0表示有问题
            ZENDENIA.zendeniaShow(true, null);
            return type;
        }
        return (UNITY2CPP_TYPE)nT;
    }

    /// <summary>
    /// Expects exactly three parts separated by the literal "myKey": description, then weiDu, then
    /// jingDu. For "HomemyKey30.5myKey120.1" it sets strDescription "Home", weiDu 30.5 and jingDu
    /// 120.1. With any other part count, the whole string becomes the description and the method
    /// returns false.
    /// </summary>
    public static  bool parseGPSString(string str, ref double jingDu, 
        ref double weiDu, ref string strDescription) {
        string[] strs = str.Split(new string[] { "myKey" },
            StringSplitOptions.None);
        if (strs.Length != 3) {
            
            strDescription = str;
            return false;
        }

        // Unparsable numbers are set to 0 by TryParse, yet the method still returns true because
        // only the part count is checked.
        double.TryParse(strs[2], out jingDu);
        double.TryParse(strs[1], out weiDu);

        strDescription = strs[0];
        return true;
    }
    // 给原生发送数据 对方可能会返回数据 可以调用closureFinish回调  同步返回应该可以
    public string sendMessage(Dictionary<string, string> dicMsg, 
        Action<string> actionFinish = null) {
        // Stays "" on non-mobile platforms, on an invalid type and when the serialization or
        // native call throws, so callers comparing with "0" treat those cases as "not 0".
        string str = ""; //同步返回
        try {
            //序列化 转换成字符串
            string strSend = getStringWithMap(dicMsg,
                strSeparate: SEPARATE_MAP, checkNull: true);
            UNITY2CPP_TYPE type = getType(dicMsg);
            if (type == UNITY2CPP_TYPE.UNITY2CPP_TYPE_NULL) {
                ZENDENIA.zendeniaShow(true, null);
                return "";
            }
            // The callback is stored before the native call, so a reply that arrives during the
            // call still finds it. Passing null clears any earlier callback for this type.
            _dicAction[type] = actionFinish;
            if (ZENDENIA.isIPhone()) {
                str = unityToCpp(strSend);
            } else if (ZENDENIA.isAndroid()) {
                str = commonUtils.unityToCpp(strSend);
            }

        } catch (Exception) {
            ZENDENIA.zendeniaShow(true, null);
        }
        return str;
    }
    // 接口都在这里
    // 原生给cs发送数据
    public void recieveMessage(string str) {
        // recieveMessage handles messages from native code; the full message is handed to
        // ZENDENIA.zendeniaShow before parsing.
        ZENDENIA.zendeniaShow(false, str);
        Dictionary<string, string> dicGet = getMapWithString(str,
            strSeparate:SEPARATE_MAP);
        UNITY2CPP_TYPE type = getType(dicGet);
        // A registered non-null callback for the type gets the raw unparsed string and ends
        // handling, so the switch below runs only when no callback is set for this type.
        if (_dicAction.ContainsKey(type)) {
            if (_dicAction[type] != null) {
                _dicAction[type](str);
                return;
            }
        }

        switch (type) {
            case UNITY2CPP_TYPE.UNITY2CPP_TYPE_JOIN_ROOM: {
                    // The dictionary indexer throws when "roomNum" is missing, so a JOIN_ROOM
                    // message must carry that field.
                    string strRoomNum = dicGet["roomNum"];
                    JoinRoom(strRoomNum);
                    break;
                }
            case UNITY2CPP_TYPE.UNITY2CPP_TYPE_PLACEHOLDER_2: {
                    if (_dicAction.ContainsKey(type)) {
                        if (_dicAction[type] != null) {
                            _dicAction[type](dicGet["result"]);
                        }
                    }
                    // Clears this type's entry, so any later reply of this type also reaches this
                    // switch unless a new callback is registered.
                    _dicAction[type] = null;
                    break;
                }
            case UNITY2CPP_TYPE.UNITY2CPP_TYPE_OPEN_SCENE: {  //跳转到场景
                    // A "scene" field is required here, in the same way as "roomNum" above.
                    SceneLoading.OpenScene(dicGet["scene"]);
                    break;
                }
            case UNITY2CPP_TYPE.UNITY2CPP_TYPE_LOCAL_NOTIFICATION: {  //点击了通知
                    if (dicGet.ContainsKey("msg")) {
                        // Unlike the cases above, a missing "msg" is simply ignored.
                        DialogMgr.instance.PushDialogImmediately(dicGet["msg"]);
                    }
                    break;
                }
            case UNITY2CPP_TYPE.UNITY2CPP_TYPE_NULL: {
                    break;
                }
            default:
                break;

        }
    }

    public void AuthorizeCallBack(string result) {

    }
    public void ShareCallBack(string shareTo) {
        // The three share callbacks behave the same way: each fires the callback stored under
        // WX_SHARE with "" (shareTo is only logged) and then clears it, so the callback fires
        // once.
        Debug.Log("LoginPage===>ShareCallBack::" + shareTo);
        if (_dicAction.ContainsKey(
            UNITY2CPP_TYPE.UNITY2CPP_TYPE_WX_SHARE)) {
            if (_dicAction[UNITY2CPP_TYPE.UNITY2CPP_TYPE_WX_SHARE] != 
                null) {
                _dicAction[
                    UNITY2CPP_TYPE.UNITY2CPP_TYPE_WX_SHARE](
                    "");
            }
        }
        _dicAction[UNITY2CPP_TYPE.UNITY2CPP_TYPE_WX_SHARE] = null;
    }
    public void ShareIMGCallBack(string shareTo)
    {
        Debug.Log("LoginPage===>ShareIMGCallBack::" + shareTo);
        if (_dicAction.ContainsKey(
            UNITY2CPP_TYPE.UNITY2CPP_TYPE_WX_SHARE))
        {
            if (_dicAction[UNITY2CPP_TYPE.UNITY2CPP_TYPE_WX_SHARE] !=
                null)
            {
                _dicAction[
                    UNITY2CPP_TYPE.UNITY2CPP_TYPE_WX_SHARE](
                    "");
            }
        }
        _dicAction[UNITY2CPP_TYPE.UNITY2CPP_TYPE_WX_SHARE] = null;
    }

    public void ShareScreenCallBack(string shareTo)
    {
        Debug.Log("LoginPage===>ShareScreenCallBack::" + shareTo);
        if (_dicAction.ContainsKey(
            UNITY2CPP_TYPE.UNITY2CPP_TYPE_WX_SHARE))
        {
            if (_dicAction[UNITY2CPP_TYPE.UNITY2CPP_TYPE_WX_SHARE] !=
                null)
            {
                _dicAction[
                    UNITY2CPP_TYPE.UNITY2CPP_TYPE_WX_SHARE](
                    "");
            }
        }
        _dicAction[UNITY2CPP_TYPE.UNITY2CPP_TYPE_WX_SHARE] = null;
    }

    public void GetAddressCallBack(string address) {
        // This callback is not cleared after use, so the same action also receives later address
        // updates.
        if (_dicAction.ContainsKey(
            UNITY2CPP_TYPE.UNITY2CPP_TYPE_GET_GPS)) {
            if (_dicAction[UNITY2CPP_TYPE.UNITY2CPP_TYPE_GET_GPS] !=
                null) {
                _dicAction[UNITY2CPP_TYPE.UNITY2CPP_TYPE_GET_GPS](
                    address);
            }
        }
    }

    public void JumpThirdAppCallBack(string result) {
        if (_dicAction.ContainsKey(
            UNITY2CPP_TYPE.UNITY2CPP_TYPE_JUMPAPP)) {
            if (_dicAction[UNITY2CPP_TYPE.UNITY2CPP_TYPE_JUMPAPP] !=
                null) {
                _dicAction[UNITY2CPP_TYPE.UNITY2CPP_TYPE_JUMPAPP](
                    result);
            }
        }
        // Cleared after firing; JumpThirdApp registers the callback again on each call.
        _dicAction[UNITY2CPP_TYPE.UNITY2CPP_TYPE_JUMPAPP] = null;
    }


    // Cs给原生的交互
    public enum SHARE_TYPE {
        SHARE_TYPE_URL_FRIEND          = 0,
        SHARE_TYPE_URL_MOMENTS         = 1,
        SHARE_TYPE_IMAGE_FRIEND        = 2,
        SHARE_TYPE_IMAGE_MOMENTS       = 3,
        SHARE_TYPE_SCREEN_FRIEND       = 4,//分享截屏
        SHARE_TYPE_SCREEN_MOMENTS       = 5,
    }
    #region 各种交互
    // 有登录相关需求的，单独走SDK
    //微信分享 title 标题 strDetail 详情 strUrl url地址， type 分享的类型
    public void WXShare(string strTitle,string strDetail,
        string strUrl,string strPathImage, SHARE_TYPE type,
        Action<string> action = null) {
    }

    // 获取当前手机系统时间
    public string getTimeString() {
        // Both parts are formatted with the current culture, so the text layout depends on device
        // locale.
        return DateTime.Now.ToShortDateString() + " " + DateTime.Now.ToShortTimeString();
    }

    // 获取手机电量 0 - 100
    public int getBattery() {
        // 100 is returned on platforms that are neither iPhone nor Android.
        int nReturn = 100;
        if (ZENDENIA.isIPhone()) {
            Dictionary<string, string> dic = new Dictionary<string, string>();
            dic[UNITY2CPP_TYPE_KEY] = ((int)UNITY2CPP_TYPE.UNITY2CPP_TYPE_GET_BATTERY).ToString();
            // On iPhone an empty or non-numeric reply makes TryParse store 0, so the result is
            // then 0 rather than 100.
            int.TryParse(Instance.sendMessage(dic), out nReturn);
        }
        else if (ZENDENIA.isAndroid()) {
            nReturn = commonUtils.getLeftPower();
        }

        return nReturn;
    }
    #endregion
    // 返回的是字符串类型

    public string getNetType() {
        //让apk直接返回字符串最方便
        string str = "wifi";
        // Other platforms always report "wifi". iPhone returns the native reply verbatim, which is
        // "" if sendMessage fails.
        if (ZENDENIA.isIPhone()) {
            Dictionary<string, string> dic = new Dictionary<string, string>();
            dic[UNITY2CPP_TYPE_KEY] = ((int)UNITY2CPP_TYPE.UNITY2CPP_TYPE_GET_NET_TYPE).ToString();
            str = Instance.sendMessage(dic);
        }
        else if (ZENDENIA.isAndroid()) {
            str = commonUtils.getNetworkType();
        }
        return str;
    }
    //获得经纬度信息
    public void updateGPS() {
    }

    //传入房间信息加入对战房间
    public void JoinRoom(string strRoomNum) {
    }

    /// <summary>
    /// CopyStr uses the native clipboard on iPhone and Android. Other platforms go through Unity's
    /// TextEditor, which copies its selected text into the system clipboard.
    /// </summary>
    public void CopyStr(string str) {
        if (ZENDENIA.isIPhone()) {
            Dictionary<string, string> dic = new Dictionary<string, string>();
            dic[UNITY2CPP_TYPE_KEY] = ((int)UNITY2CPP_TYPE.UNITY2CPP_TYPE_COPY_STR).ToString();
            dic["str"] = str;
            Instance.sendMessage(dic);
        }
        else if (ZENDENIA.isAndroid()) {
            commonUtils.copyStr(str);
        }
        else {
            TextEditor te = new TextEditor();
            te.text = str;
            // Focusing selects the editor's text so that Copy has something to copy.
            te.OnFocus();
            te.Copy();
        }

    }

    #region other jump
    public bool openOtherApp(string strUrl) {
        if (ZENDENIA.isIPhone()) {
            Dictionary<string, string> dic = new Dictionary<string, string>();
            dic["url"] = strUrl;
            dic[UNITY2CPP_TYPE_KEY] = ((int)UNITY2CPP_TYPE.UNITY2CPP_TYPE_OPEN_OTHER_APP).ToString();
            string str = sendMessage(dic); //阻塞等待
            // Only the exact reply "0" means failure. An empty reply from a failed sendMessage
            // therefore counts as success.
            if (str == "0") {
                return false;
            }
            return true;

        }
        else if (ZENDENIA.isAndroid()) {
            return commonUtils.JumpThirdApp(strUrl);
        }
        return false;
    }
    #endregion

    #region is Install
    // 判断微信是否安装
    public bool isWXInstall() {
        if (ZENDENIA.isIPhone()) {
            Dictionary<string, string> dic = new Dictionary<string, string>();
            dic[UNITY2CPP_TYPE_KEY] = ((int)UNITY2CPP_TYPE.UNITY2CPP_TYPE_WX_IS_INSTALL).ToString();
            if (Instance.sendMessage(dic) == "0") {
                return false;
            }
            return true;
        }
        else if (ZENDENIA.isAndroid()) {
            if (commonUtils.isWeixinAvailible() == 0) {
                return false;
            }
            return true;
        }
        // Non-mobile platforms report the app as installed.
        return true;
    }

    public bool isXLInstall() {
        // This check and isMWInstall have no platform branch. Off mobile, sendMessage returns "",
        // which is not "0", so both report true.
        Dictionary<string, string> dic = new Dictionary<string, string>();
        dic[UNITY2CPP_TYPE_KEY] = ((int)UNITY2CPP_TYPE.UNITY2CPP_TYPE_XL_IS_INSTALL).ToString();
        if (Instance.sendMessage(dic) == "0") {
            return false;
        }
        return true;
    }
#endregion

    public void playEffect(string path, string gain) {
        commonUtils.playEffect(path, gain);
    }

    public void JumpThirdApp(string packname, Action<string> action = null) {
        // The callback is registered before the jump so JumpThirdAppCallBack can deliver the
        // result. The call goes straight to CommonUtils instead of through sendMessage.
        _dicAction[UNITY2CPP_TYPE.UNITY2CPP_TYPE_JUMPAPP] = action;
        commonUtils.JumpThirdApp(packname);
    }

    //把当前截屏 并存储到 path 上
    public Texture2D CaptureScreen(string strPath) {
        // Requires an object tagged "UICamera" with a Camera and an object named "UIRoot" with a
        // RectTransform. The capture size is taken from the UIRoot rect.
        GameObject goCamera = GameObject.FindGameObjectWithTag("UICamera");
        Camera c = goCamera.GetComponent<Camera>();

        GameObject goUIRoot = GameObject.Find("UIRoot");
        Rect rectOri = goUIRoot.GetComponent<RectTransform>().rect;
        Rect rect = rectOri;
        // The position is zeroed so that ReadPixels copies from the render texture's origin and
        // only the width and height of the UI rect are used.
        rect.x = 0;
        rect.y = 0;

        RenderTexture renderCurrent = new RenderTexture((int)rect.width,
            (int)rect.height, 0);
        // The camera renders once into the off-screen texture, which is then made active so that
        // ReadPixels reads from it instead of the screen.
        c.targetTexture = renderCurrent;
        c.Render();
        RenderTexture.active = renderCurrent;

        Texture2D t2d =
            new Texture2D((int)rect.width, (int)rect.height,
            TextureFormat.RGB24, false);
        t2d.ReadPixels(rect, 0, 0);
        t2d.Apply();
        // Both the camera target and the active texture are reset to null so the camera draws to
        // the screen again before the temporary texture is destroyed.
        c.targetTexture = null;
        RenderTexture.active = null;
        UnityEngine.Object.Destroy(renderCurrent);
        //对图片数据进行 压缩等 返回bytes
        byte[] bytes = t2d.EncodeToPNG();
        // The PNG file at strPath is overwritten. The returned Texture2D is not destroyed here, so
        // the caller is responsible for it.
        System.IO.File.WriteAllBytes(strPath, bytes);
        return t2d;
    }

    public byte[] CaptureScreenToData(ref byte[] arrBDataSmall) {
        GameObject goCamera = GameObject.FindGameObjectWithTag("UICamera");
        Camera c = goCamera.GetComponent<Camera>();

        GameObject goUIRoot = GameObject.Find("UIRoot");
        Rect rectOri = goUIRoot.GetComponent<RectTransform>().rect;
        Rect rect = rectOri;
        rect.x = 0;
        rect.y = 0;

        // The small image is a quarter of each side with integer division: a 1334x750 rect gives
        // 333x187, so a rect under 4 pixels in either dimension gives a zero size.
        RenderTexture renderCurrent = new RenderTexture((int)rect.width / 4,
            (int)rect.height / 4, 0);
        c.targetTexture = renderCurrent;
        c.Render();
        RenderTexture.active = renderCurrent;

        Texture2D t2d =
            new Texture2D((int)rect.width / 4, (int)rect.height / 4,
            TextureFormat.RGB24, false);
        // An explicit rect matching the small texture is used because the UI rect is four times
        // larger in each dimension.
        t2d.ReadPixels(new Rect(0, 0, t2d.width, t2d.height), 0, 0);
        t2d.Apply();
        c.targetTexture = null;
        RenderTexture.active = null;
        UnityEngine.Object.Destroy(renderCurrent);
        //对图片数据进行 压缩等 返回bytes
        arrBDataSmall = t2d.EncodeToJPG();
        UnityEngine.Object.Destroy(t2d);

        // A second full-size render is read into a PNG that is returned, while the quarter-size
        // JPG goes out through arrBDataSmall. Both textures are destroyed here, so only the byte
        // arrays are left.
        RenderTexture renderFull = new RenderTexture((int)rect.width,
            (int)rect.height, 0);
        c.targetTexture = renderFull;
        c.Render();
        RenderTexture.active = renderFull;

        Texture2D t2d1 =
            new Texture2D((int)rect.width, (int)rect.height,
            TextureFormat.RGB24, false);
        t2d1.ReadPixels(rect, 0, 0);
        t2d1.Apply();
        c.targetTexture = null;
        RenderTexture.active = null;
        UnityEngine.Object.Destroy(renderFull);
        byte[] bytes = t2d1.EncodeToPNG();
        UnityEngine.Object.Destroy(t2d1);
        return bytes;
    }

    public void XLShare(string strTitle, string strDetail, 
        string strUrl, string strPathImage, SHARE_TYPE type,
        Action<string> action = null) {
        ZENDENIA.zendeniaShow(false, strTitle + "+" + strDetail + "+" + strUrl + "+" + strPathImage + "+" + type);
        // For screen share types with no path, the current screen is first saved to Shot4Share.png
        // under persistentDataPath and that path is sent. For other share types on iPhone, the
        // given path is treated as relative to streamingAssetsPath.
        if (type == SHARE_TYPE.SHARE_TYPE_SCREEN_FRIEND ||
            type == SHARE_TYPE.SHARE_TYPE_SCREEN_MOMENTS) {
            if (strPathImage == null ||
                strPathImage == "") {//shareScreen
                strPathImage = Application.persistentDataPath + 
                    "/Shot4Share.png";
                //自动截屏
                CaptureScreen(strPathImage);
            }
        } else {//shareImg
            if (ZENDENIA.isIPhone()) {
                strPathImage = Application.streamingAssetsPath + "/" + strPathImage;
            }
        }
        Dictionary<string, string> dic = new Dictionary<string, string>();
        dic[UNITY2CPP_TYPE_KEY] = ((int)UNITY2CPP_TYPE.UNITY2CPP_TYPE_XL_SHARE).ToString();
        dic["strTitle"] = strTitle;
        dic["strDetail"] = strDetail;
        dic["strUrl"] = strUrl;
        dic["strPathImage"] = strPathImage;
        dic["SHARE_TYPE"] = ((int)type).ToString();
        Instance.sendMessage(dic, action);
        // Off mobile no native reply arrives, so the action is called at once with "" to let the
        // caller continue.
        if (ZENDENIA.isIPhone() == false && ZENDENIA.isAndroid() == false)
            if (action != null)
                action("");
    }

    public void MWShare(string strTitle, string strDetail,
     string strUrl, string strPathImage, SHARE_TYPE type,
     Action<string> action = null) {
        ZENDENIA.zendeniaShow(false, strTitle + "+" + strDetail + "+" + strUrl + "+" + strPathImage + "+" + type);
        // If the app check fails, MWShare returns before any capture or send, and the action is
        // never called.
        if (isMWInstall() == false)
            return;
        if (type == SHARE_TYPE.SHARE_TYPE_SCREEN_FRIEND ||
         type == SHARE_TYPE.SHARE_TYPE_SCREEN_MOMENTS) {
            if (strPathImage == null ||
                strPathImage == "") {//shareScreen
                strPathImage = Application.persistentDataPath +
                    "/Shot4Share.png";
                //自动截屏
                CaptureScreen(strPathImage);
            }
        }
        else {//shareImg
            if (ZENDENIA.isIPhone()) {
                strPathImage = Application.streamingAssetsPath + "/" + strPathImage;
            }
        }
        Dictionary<string, string> dic = new Dictionary<string, string>();
        dic[UNITY2CPP_TYPE_KEY] = ((int)UNITY2CPP_TYPE.UNITY2CPP_TYPE_MW_SHARE).ToString();
        dic["strTitle"] = strTitle;
        dic["strDetail"] = strDetail;
        dic["strUrl"] = strUrl;
        dic["strPathImage"] = strPathImage;
        dic["SHARE_TYPE"] = ((int)type).ToString();
        Instance.sendMessage(dic, action);
        if (ZENDENIA.isIPhone() == false && ZENDENIA.isAndroid() == false)
            if (action != null)
                action("");
    }

    public void CXShare(string strTitle, string strDetail,
        string strUrl, string strPathImage, SHARE_TYPE type,
        Action<string> action = null) {
    }

    /// <summary>
    /// isMWInstall is also called by MWShare before sharing. Off mobile it reports true, because
    /// only the reply "0" counts as not installed.
    /// </summary>
    public bool isMWInstall() {

        Dictionary<string, string> dic = new Dictionary<string, string>();
        dic[UNITY2CPP_TYPE_KEY] = ((int)UNITY2CPP_TYPE.UNITY2CPP_TYPE_MW_IS_APP_INSTALLED).ToString();
        if (Instance.sendMessage(dic) == "0") {
            return false;
        }
        return true;

    }
    public void quit() {
        // On iPhone, quitting is requested from the native side. All other platforms use
        // Application.Quit.
        if (ZENDENIA.isIPhone()) {
            Dictionary<string, string> dic = new Dictionary<string, string>();
            dic[UNITY2CPP_TYPE_KEY] = ((int)UNITY2CPP_TYPE.UNITY2CPP_TYPE_QUIT).ToString();
            sendMessage(dic);
        }
        else {
            Application.Quit();
        }
    }

    public void WXP(string appid, string partnerid,
     string noncestr, string prepayid,
     string timestamp, string sign,
     Action<string> action = null) {
    }
    public void PayCallBack(string result) {
        if (_dicAction.ContainsKey(UNITY2CPP_TYPE.UNITY2CPP_TYPE_PLACEHOLDER_1)) {
            if (_dicAction[UNITY2CPP_TYPE.UNITY2CPP_TYPE_PLACEHOLDER_1] != null) {
                Dictionary<string, string> dic = new Dictionary<string, string>();
                // The raw result is wrapped as a one-entry map and serialized, so the
                // PLACEHOLDER_1 callback receives "result" SEP value and can parse it with
                // getMapWithString. The entry is cleared afterwards so the callback fires once.
                dic["result"] = result;
                _dicAction[UNITY2CPP_TYPE.UNITY2CPP_TYPE_PLACEHOLDER_1](
                    getStringWithMap(dic));
            }
        }
        _dicAction[UNITY2CPP_TYPE.UNITY2CPP_TYPE_PLACEHOLDER_1] = null;
    }
    public void WLShare() {
        
    }

    public bool isGPSOpen() {
        if (ZENDENIA.isAndroid()||
            ZENDENIA.isIPhone()) {
            Dictionary<string, string> dic = new Dictionary<string, string>();
            dic[UNITY2CPP_TYPE_KEY] = ((int)UNITY2CPP_TYPE.UNITY2CPP_TYPE_IS_GPS_OPEN).ToString();
            string strResult = sendMessage(dic);
            // Only the exact reply "1" means GPS is on; "", "0" or any other text gives false.
            // Non-mobile platforms return true.
            if (strResult != null &&
                strResult.Equals("1")) {
                return true;
            }
            return false;
        }

        return true;
    }
}
