/*
 * Shows the open camera players in a grid, with the add button kept as the grid's last child. Init
 * publishes the instance so MonitorItemTip and VideoPlayerPC can reach it. Pressing the add button
 * shrinks the grid to zero scale and shows the Model and Windows views so a camera can be picked;
 * openCamera later restores the scale.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 监控视频管理类
/// </summary>
public class MonitorGridVideo : PPPUIBase
{
    /// <summary>
    /// 添加视频的按钮
    /// </summary>
    public Button btnAddVideo;
    public static MonitorGridVideo Instance;
    public const int MAX_VIDEO = 6;

    public GridLayoutGroup getGrid()
    {
        return GetComponent<GridLayoutGroup>();
    }

    public override void Init()
    {
        base.Init();
        Instance = this;
    }

    public override void OnClick(Button btn)
    {
        base.OnClick(btn);

        if (btn.Equals(btnAddVideo))
        { 
            //点击添加视频
            transform.localScale = Vector3.zero;
            ZENDENIA.showModel(true, "Model");
            ZENDENIA.showModel(true, "Windows");
        }
    }



    /// <summary>
    /// 设置添加按钮的显示或隐藏
    /// </summary>
    public void setBtnAdd()
    {
        // The add button is a child of the grid too, so it stays visible only while five or fewer
        // players sit beside it.
        btnAddVideo.gameObject.SetActive(Instance.transform.childCount <= MonitorGridVideo.MAX_VIDEO);
    }

    /// <summary>
    /// 预设监控
    /// </summary>
    public void onClickYuShe()
    {
        // Open players are recycled first, then each saved preset ID that the loaded config knows
        // is reopened; unknown IDs are skipped.
        for (int i = 0; i < Instance.transform.childCount; i++)
        {
            Transform transChildRen = Instance.transform.GetChild(i);
            if (transChildRen.GetComponent<VideoPlayerPC>())
            {
                ZENDENIAPool.Recycle(transChildRen.gameObject, true);
            }
        }

        foreach (var item in SaveDataLocal.Instance.saveData.listCameraIDYuShe)
        {
            if (VideoPlayerPC.dicMonitorID.ContainsKey(item))
            {
                MonitorItemTip.openCamera(item, VideoPlayerPC.dicMonitorID[item]);
            }
        }
    }
}
