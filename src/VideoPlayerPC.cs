/*
 * Plays one camera stream inside the MonitorGridVideo grid and holds the shared camera config.
 * initData parses the config text into dicMonitorID and the URL root, then shows each scene icon
 * whose name is a configured ID and attaches a MonitorItemTip to it. Each player resizes the grid
 * cell when maximized and swaps "sub" for "main" in its path. It can also save its camera as a
 * preset, capped at MAX_VIDEO entries. Closing a player restores the cell size and, once no
 * players remain, hides the grid and brings back the Model and Windows views.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 视频播放组件
/// </summary>
public class VideoPlayerPC : PPPUIBase
{
    #region 存储视频服务器地址，以及ip和uuid的对应关系
    /// <summary>
    /// key是监控的编号
    /// </summary>
    public static Dictionary<string, CMD_VIDEO> dicMonitorID = new Dictionary<string, CMD_VIDEO>();

    /// <summary>
    /// Default root, used until initData reads a first line that starts with http or rtsp.
    /// </summary>
    public static string strVideoUrlRoot = "http://video-server.example:9020";
    /// <summary>
    /// Replaced by the list handed to initData and used there to show or hide icons.
    /// </summary>
    public static List<GameObject> listMonitorIcon = new List<GameObject>();
    #endregion

    /// <summary>
    /// 监控设备信息
    /// </summary>
    public static string strMonitorSet = "";

    /// <summary>
    /// 专门用来存储起始的图片大小
    /// </summary>
    public Vector2 startImageSize = Vector2.zero;
    /// <summary>
    /// 最大化的按钮
    /// </summary>
    public Button btnMax;
    /// <summary>
    /// 关闭按钮
    /// </summary>
    public Button btnClose;

    /// <summary>
    /// 预设按钮
    /// </summary>
    public Button btnYuShe;

    /// <summary>
    /// 显示视频的纹理
    /// </summary>
    public RawImage rawImage;
    /// <summary>
    /// 媒体播放器
    /// </summary>
    public UniversalMediaPlayer player;
    /// <summary>
    /// 加载动画
    /// </summary>
    public GameObject objLoading;

    /// <summary>
    /// 视频播放路径
    /// </summary>
    public string strPath;

    /// <summary>
    /// true表示当前界面已经放大
    /// </summary>
    public bool isCurrentMax;
    /// <summary>
    /// 预设按钮的文本
    /// </summary>
    public Text txtBtnYuShe;
    /// <summary>
    /// 监控的id
    /// </summary>
    public string strCameraID;

    public override void Init()
    {
        base.Init();
        // Hides the loading object once the player starts, covering a Play that was not yet
        // playing when play returned.
        player.AddPlayingEvent(delegate ()
        {
            objLoading.SetActive(false);
        });

        // The first grid cell size seen is kept as the normal size that closing and restoring set
        // back.
        if (startImageSize.Equals(Vector2.zero))
        {
            startImageSize = MonitorGridVideo.Instance.getGrid().cellSize;
        }
    }

    public override void OnClick(Button btn)
    {
        base.OnClick(btn);

        if (btn.Equals(btnClose))
        {
            // A maximized player is restored first, so its hidden siblings are reactivated before
            // it is recycled.
            if (isCurrentMax)
            {
                OnClick(btnMax);
            }
            ZENDENIAPool.Recycle(gameObject, true);
            //复原
            MonitorGridVideo.Instance.getGrid().cellSize = startImageSize;
            MonitorGridVideo.Instance.setBtnAdd();
            //当隐藏关闭按钮时，摄像机可以被操作
            if (MonitorGridVideo.Instance.transform.childCount == 1)
            {
                // Only the add button is left, so the grid is hidden and the views hidden by
                // openCamera are shown again.
                MonitorGridVideo.Instance.gameObject.SetActive(false);
                ZENDENIA.showModel(true, "Model");
                ZENDENIA.showModel(true, "Windows");
            }
        }
        else if (btn.Equals(btnMax))
        {
            if (isCurrentMax)
            {
                //是已经最大化的图片
                isCurrentMax = false;
                MonitorGridVideo.Instance.getGrid().cellSize = startImageSize;
                btnMax.GetComponent<Image>().sprite = Resources.Load<Sprite>("Monitor/imgvideomax");

                //设置链接地址为小的
                strPath = strPath.Replace("main", "sub");
                //把此外别的都显示出来
                for (int i = 0; i < this.transform.parent.childCount; i++)
                {
                    Transform trans = this.transform.parent.GetChild(i);
                    if (trans != null)
                    {
                        // Every sibling is reactivated, the add button included; setBtnAdd below
                        // then decides the button again.
                        trans.gameObject.SetActive(true);
                        VideoPlayerPC pc = trans.GetComponent<VideoPlayerPC>();
                        if (pc != null && trans.gameObject.activeInHierarchy)
                        {
                            // Each active player, this one included, restarts so it picks up its
                            // current path, which for this one is now the "sub" stream.
                            pc.play();
                        }
                    }
                }

                MonitorGridVideo.Instance.setBtnAdd();
            }
            else
            {
                //当前图片要被放大
                isCurrentMax = true;
                // The cell grows to three widths by two heights, e.g. 200x150 becomes 600x300, and
                // every other child is hidden below.
                MonitorGridVideo.Instance.getGrid().cellSize = new Vector2(startImageSize.x * 3, startImageSize.y * 2);
                btnMax.GetComponent<Image>().sprite = Resources.Load<Sprite>("Monitor/imgvideomin");
                //设置链接地址为大的
                strPath = strPath.Replace("sub", "main");
                // Play runs before the siblings are hidden, using the path that now names the
                // "main" stream.
                play();
                //把此外别的都隐藏起来
                for (int i = 0; i < this.transform.parent.childCount; i++)
                {
                    Transform trans = this.transform.parent.GetChild(i);
                    if (!trans.Equals(this.transform))
                    {
                        trans.gameObject.SetActive(false);
                    }
                }

                

            }
        }
        else if (btn.Equals(btnYuShe))
        {
            //点击了预设按钮
            if (txtBtnYuShe.text.Equals("预设"))
            {
                    // The caption text is the preset state; an empty camera ID is ignored.
                    if (!string.IsNullOrEmpty(strCameraID))
                    {
                        // The oldest preset is dropped before a new one is added, so at most six are kept.
                        if (SaveDataLocal.Instance.saveData.listCameraIDYuShe.Count >= MonitorGridVideo.MAX_VIDEO
                            && SaveDataLocal.Instance.saveData.listCameraIDYuShe.Contains(strCameraID) == false)
                        {
                            SaveDataLocal.Instance.saveData.listCameraIDYuShe.RemoveAt(0);
                        }

                        // Adding fails only when the ID is already saved, since the removal above
                        // skips that case.
                        if (SaveDataLocal.Instance.saveData.listCameraIDYuShe.Contains(strCameraID) == false)
                        {
                            SaveDataLocal.Instance.saveData.listCameraIDYuShe.Add(strCameraID);
                            txtBtnYuShe.text = "取消预设";
                            SaveDataLocal.Instance.save();
                        }
                        else
                        {
                            DialogMgr.instance.PushDialogImmediately(UIDialog.SingleBtnDialog, "已存在相同的预设监控");
                        }
                    }
            }
            else
            {
                    // Cancelling always resets the caption, and saves only if the ID was actually
                    // in the list.
                    if (SaveDataLocal.Instance.saveData.listCameraIDYuShe.Contains(strCameraID))
                    {
                        SaveDataLocal.Instance.saveData.listCameraIDYuShe.Remove(strCameraID);
                        SaveDataLocal.Instance.save();
                    }
                    txtBtnYuShe.text = "预设";
            }
        }
    }

    /// <summary>
    /// 开始播放视频
    /// </summary>
    public void play()
    {
        // Logs the path and its bytes as JSON before playing.
        Debug.Log(strPath);
        Debug.Log(LitJson.JsonMapper.ToJson(ZENDENIA.getByteWithStr(strPath)));
        objLoading.SetActive(true);
        player.Path = strPath;
        player.Play();
        // If the player already reports playing, the loading object is hidden at once; otherwise
        // the event added in Init hides it.
        if (player.IsPlaying)
        {
            objLoading.SetActive(false);
        }
    }

    public static void initData(string str, List<GameObject> listTip)
    {
        MonitorInfoPanel.Instance.gameObject.SetActive(false);
        listMonitorIcon = listTip;
        //物理层的数据编码全部存储为UTF8，包含BOM，BOM不可见，预制服务器上传的视频配置文件的BOM导致解析失败，解析之前去除BOM头
        byte[] byteInfo = ZENDENIA.getByteWithStr(str);
        // The check needs more than three bytes, so text that is exactly a BOM is left as it is;
        // text without a BOM keeps its original string.
        if (byteInfo.Length > 3 && byteInfo[0] == 0xef && byteInfo[1] == 0xbb && byteInfo[2] == 0xbf)
        {
            byte[] tempByteInfo = new byte[byteInfo.Length - 3];
            ZENDENIA.memcpy(tempByteInfo, byteInfo, byteInfo.Length - 3, 0, 3);
            str = ZENDENIA.getStringWithByte(tempByteInfo, false);
        }

        // Line endings are folded to "\n" so Windows, old Mac and Unix files split the same way.
        str = str.Replace("\r\n", "\n");
        str = str.Replace("\r", "\n");
        string[] strArr = str.Split(new string[] { "\n" }, System.StringSplitOptions.None);

        dicMonitorID.Clear();

        // The root is replaced only when the first line starts with http or rtsp; otherwise the
        // previous root stays.
        if (strArr.Length >= 1)
        {
            if (strArr[0].StartsWith("http") || strArr[0].StartsWith("rtsp"))
            {
                strVideoUrlRoot = strArr[0];
            }
        }

        for (int i = 1; i < strArr.Length; i++)
        {
            // Each later line reads id_uuid_description_ip. Missing or empty parts keep "", and
            // parts after the fourth are dropped. For example "A1_u1_Gate" gives key A1, UUID u1
            // and description Gate, with an empty IP.
            string[] info = strArr[i].Split('_');
            CMD_VIDEO cam = new CMD_VIDEO();
            string strUID = "";

            if (info.Length >= 1 && !string.IsNullOrEmpty(info[0]))
            {
                strUID = info[0];
            }

            if (info.Length >= 2 && !string.IsNullOrEmpty(info[1]))
            {
                cam.strUUID = info[1];
            }

            if (info.Length >= 3 && !string.IsNullOrEmpty(info[2]))
            {
                cam.strDescription = info[2];
            }

            if (info.Length >= 4 && !string.IsNullOrEmpty(info[3]))
            {
                cam.strIP = info[3];
            }

            // Lines without a UUID, blank lines included, are skipped; a repeated ID keeps its
            // last line.
            if (!string.IsNullOrEmpty(cam.strUUID))
            {
                dicMonitorID[strUID] = cam;
            }
        }

        for (int i = 0; i < listMonitorIcon.Count; i++)
        {
            GameObject gTemp = listMonitorIcon[i];
            // Icons are matched by GameObject name against the config IDs; unmatched icons are
            // hidden.
            if (!dicMonitorID.ContainsKey(gTemp.name))
            {
                gTemp.SetActive(false);
            }
            else
            {
                gTemp.SetActive(true);

                // A Billboard is added next to the tip, and setValue is then called with the
                // icon's entry.
                ZENDENIA.addComponent<Billboard>(gTemp);

                MonitorItemTip tip = ZENDENIA.addComponent<MonitorItemTip>(gTemp);
                tip.setValue(gTemp.name, dicMonitorID[gTemp.name]);
            }
        }
    }

    /// <summary>
    /// Holds one camera's config fields; every field starts as "", so a new instance stands for a
    /// camera with no details.
    /// </summary>
    public class CMD_VIDEO
    {
        /// <summary>
        /// UUID
        /// </summary>
        public string strUUID = "";
        /// <summary>
        /// 描述
        /// </summary>
        public string strDescription = "";
        /// <summary>
        /// IP地址
        /// </summary>
        public string strIP = "";
    }
}
