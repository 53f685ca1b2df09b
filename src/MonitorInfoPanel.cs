/*
 * Holds the hover panel that shows a camera's name, description, UUID and IP; Init publishes the
 * instance so MonitorItemTip can fill and toggle it.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 监控信息面板
/// </summary>
public class MonitorInfoPanel : PPPUIBase
{
    /// <summary>
    /// 文本信息
    /// </summary>
    public Text txtName;
    public Text txtDetail;
    public Text txtUUID;
    public Text txtIP;
    public static MonitorInfoPanel Instance;

    public override void Init()
    {
        base.Init();
        Instance = this;
    }
}
