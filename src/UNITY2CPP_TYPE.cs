/// <summary>
/// Members after NULL are numbered implicitly; inserting or removing one shifts every later value
/// that native code relies on.
/// </summary>
public enum UNITY2CPP_TYPE
{
    UNITY2CPP_TYPE_NULL = 0,

    UNITY2CPP_TYPE_WX_LOGIN,
    UNITY2CPP_TYPE_WX_SHARE,

    UNITY2CPP_TYPE_SHOW_WEB_VIEW,// 显示WEB VIEW

    /// <summary>
    /// Placeholder entries keep the numbering of later members fixed.
    /// </summary>
    UNITY2CPP_TYPE_PLACEHOLDER_2,

    UNITY2CPP_TYPE_GET_GPS, // 获取GPS信息
    UNITY2CPP_TYPE_GET_ADDRESS, //获取地址信息

    UNITY2CPP_TYPE_WX_IS_INSTALL, // 微信是否安装


    UNITY2CPP_TYPE_GET_APP_VERSION,
    UNITY2CPP_TYPE_GET_BATTERY, // 获取电量
    UNITY2CPP_TYPE_GET_NET_TYPE, //获取网络类型
    UNITY2CPP_TYPE_JOIN_ROOM, // 是否加入房间

    UNITY2CPP_TYPE_PLACEHOLDER_1,

    UNITY2CPP_TYPE_COPY_STR, // 复制字符串

    UNITY2CPP_TYPE_WAV_TO_ARM, //wav 转 arm

    UNITY2CPP_TYPE_ARM_TO_WAV, //arm 转 wav

    UNITY2CPP_TYPE_OPEN_OTHER_APP, // 打开其他的应用详情

    UNITY2CPP_TYPE_PLAY_SOUND_EFFECT, // 播放音效

    UNITY2CPP_TYPE_JUMPAPP, // 跳转至指定应用





    UNITY2CPP_TYPE_WX_OPEN, // 打开微信

    UNITY2CPP_TYPE_XL_SHARE, // sina share
    UNITY2CPP_TYPE_XL_LOGIN, // sina login
    UNITY2CPP_TYPE_XL_IS_INSTALL, // is sina install

    UNITY2CPP_TYPE_REGISTER_XL, // register sina

    UNITY2CPP_TYPE_REGISTER_THIRD_APP, // 注册第三方应用程序



    UNITY2CPP_TYPE_MW_SHARE, // 微博分享
    UNITY2CPP_TYPE_CX_SHARE,

    UNITY2CPP_TYPE_MW_IS_APP_INSTALLED, // 微博是否安装

    UNITY2CPP_TYPE_QUIT, // 退出unity

    UNITY2CPP_TYPE_APPLE_PAY, // 苹果的支付

    UNITY2CPP_TYPE_IS_GPS_OPEN, // 是否开启gps

    UNITY2CPP_TYPE_OPEN_SCENE, // 拉起某个游戏场景

    UNITY2CPP_TYPE_LOCAL_NOTIFICATION, // 发送本地通知

    UNITY2CPP_TYPE_GET_SPEECH_RECOGNITION, // 开始语音识别
    UNITY2CPP_TYPE_STOP_SPEECH_RECOGNITION, // 停止语音识别

    UNITY2CPP_TYPE_SPEAK_WORD, // 播报文字

    /// <summary>
    /// Marks one past the last real type; new types go before it.
    /// </summary>
    UNITY2CPP_TYPE_END
}
