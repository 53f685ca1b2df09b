/*
 * Binds a camera icon in the scene to its config entry and opens that camera's stream in the
 * MonitorGridVideo grid. VideoPlayerPC.initData adds this component to each known icon and calls
 * setValue. setValue wires the icon's 3D pointer events: a click calls openCamera, while hovering
 * or pressing shows the shared MonitorInfoPanel. openCamera builds the stream URL from
 * VideoPlayerPC.strVideoUrlRoot, adds a pooled player to the grid when there is room, hides the
 * Model and Windows views, and stops the main camera's auto-rotation.
 */
using UnityEngine;

/// <summary>
/// 监控头顶上tip管理类
/// </summary>
public class MonitorItemTip : PPPUIBase
{
    /// <summary>
    /// 监控的编号
    /// </summary>
    public string monitorId;
    public TextMesh label;
    public VideoPlayerPC.CMD_VIDEO info;

    /// <summary>
    /// 设置头顶的值
    /// </summary>
    /// <param name="monitorName"></param>
    /// <param name="info"></param>
    public void setValue(string monitorName, VideoPlayerPC.CMD_VIDEO info)
    {
        this.monitorId = monitorName;
        this.info = info;

        // The click callback captures the name and info passed here, not the fields, so it keeps
        // opening the camera given at this call.
        Event3D event3D = Event3D.addEvent(gameObject, () =>
        {
            //点击打开视频连接
            openCamera(monitorName, info);
        });

        // Enter and down fill the panel the same way; the name comes from the monitorId field when
        // the event fires, while the other texts come from the captured info.
        event3D.actionOnEnter = () => 
        {
            MonitorInfoPanel.Instance.gameObject.SetActive(true);
            if (info != null)
            {
                MonitorInfoPanel.Instance.txtName.text = monitorId;
                MonitorInfoPanel.Instance.txtDetail.text = info.strDescription;
                MonitorInfoPanel.Instance.txtUUID.text = info.strUUID;
                MonitorInfoPanel.Instance.txtIP.text = info.strIP;
            }
            else
            {
                MonitorInfoPanel.Instance.txtName.text = "";
                MonitorInfoPanel.Instance.txtDetail.text = "";
                MonitorInfoPanel.Instance.txtUUID.text = "";
                MonitorInfoPanel.Instance.txtIP.text = "";
            }
        };

        event3D.actionOnDown = () =>
        {
            MonitorInfoPanel.Instance.gameObject.SetActive(true);
            if (info != null)
            {
                MonitorInfoPanel.Instance.txtName.text = monitorId;
                MonitorInfoPanel.Instance.txtDetail.text = info.strDescription;
                MonitorInfoPanel.Instance.txtUUID.text = info.strUUID;
                MonitorInfoPanel.Instance.txtIP.text = info.strIP;
            }
            else
            {
                MonitorInfoPanel.Instance.txtName.text = "";
                MonitorInfoPanel.Instance.txtDetail.text = "";
                MonitorInfoPanel.Instance.txtUUID.text = "";
                MonitorInfoPanel.Instance.txtIP.text = "";
            }
        };

        // Leaving the icon or releasing the pointer hides the panel again.
        event3D.actionOnExit = () =>
        {
            MonitorInfoPanel.Instance.gameObject.SetActive(false);
        };


        event3D.actionOnUp = () =>
        {
            MonitorInfoPanel.Instance.gameObject.SetActive(false);
        };

        
        // The label is looked up when none is assigned; a null info leaves it empty, as the panel.
        if (label == null)
        {
            label = transform.Find("txtBianHao").GetComponent<TextMesh>();
        }
        label.text = info != null ? info.strDescription : "";


        // Outside the editor, the label is hidden when the bundle ID starts with the given prefix;
        // otherwise it is shown.
        if (ZENDENIAGameConfig.strIOSBundleID.StartsWith("veldaria") && !ZENDENIA.isEditor())
        {
            label.gameObject.SetActive(false);
        }
        else
        {
            label.gameObject.SetActive(true);
        }
    }
    /// <summary>
    /// 打开监控的页面
    /// </summary>
    public static void openCamera(string strID, VideoPlayerPC.CMD_VIDEO info)
    {
        // A camera whose ID is already playing in the grid is not opened twice; the dialog is
        // shown and nothing else changes.
        for (int i = 0; i < MonitorGridVideo.Instance.transform.childCount; i++)
        {
            VideoPlayerPC videoPlayerPC = MonitorGridVideo.Instance.transform.GetChild(i).GetComponent<VideoPlayerPC>();
            if (videoPlayerPC)
            {
                if (strID.Equals(videoPlayerPC.strCameraID))
                {
                    DialogMgr.instance.PushDialogImmediately(UIDialog.SingleBtnDialog, "该监控画面已打开");
                    return;
                }
            }
        }

        

        // A camera without info opens with empty fields, as its panel shows them.
        if (info == null)
        {
            info = new VideoPlayerPC.CMD_VIDEO();
        }

        //打开监控视频
        string strUrl = VideoPlayerPC.strVideoUrlRoot;
        if (strUrl.StartsWith("http"))
        {
            strUrl = strUrl + "/mag/hls/" + info.strUUID + "/1/live.m3u8";
        }
        else if (strUrl.StartsWith("rtsp"))
        {
            strUrl = strUrl.Replace("IP", info.strIP);
        }
        

        // The grid is reactivated and set back to full scale, undoing the zero scale set by the
        // add button.
        MonitorGridVideo.Instance.gameObject.SetActive(true);
        MonitorGridVideo.Instance.transform.localScale = Vector3.one;
        // The count includes the add button, so a player is created only while six or fewer
        // players are open, e.g. five players plus the button give six children and a sixth player
        // is added.
        if (MonitorGridVideo.Instance.transform.childCount <= MonitorGridVideo.MAX_VIDEO)
        {
            GameObject go = ZENDENIAPool.CreateNoCache("Monitor/VideoPlayerPC", MonitorGridVideo.Instance.transform, true);
            // Moving the button last keeps it after the new player in the grid's layout order.
            MonitorGridVideo.Instance.btnAddVideo.transform.SetAsLastSibling();
            VideoPlayerPC vPlayer = PPPUIBase.addScript(go, "VideoPlayerPC") as VideoPlayerPC;
            vPlayer.strPath = strUrl;
            vPlayer.strCameraID = strID;

            // The preset button caption doubles as the preset state that VideoPlayerPC.OnClick
            // reads.
            if (SaveDataLocal.Instance.saveData.listCameraIDYuShe.Contains(strID))
            {
                vPlayer.txtBtnYuShe.text = "取消预设";
            }
            else
            {
                vPlayer.txtBtnYuShe.text = "预设";
            }

            vPlayer.play();
        }

        MonitorGridVideo.Instance.setBtnAdd();

        ZENDENIA.showModel(false, "Model");
        ZENDENIA.showModel(false, "Windows");

        //屏蔽摄像机自动旋转
        ZENDENIACameraControl zendeniaCameraControl = Camera.main.GetComponent<ZENDENIACameraControl>();
        // Auto-rotation is switched off whenever a camera opens; nothing here turns it back on.
        if (zendeniaCameraControl.isAutoRotate)
        {
            zendeniaCameraControl.isAutoRotate = false;
        }
    }
}
