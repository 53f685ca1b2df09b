using UnityEngine;

/// <summary>
/// 监控图标预设脚本
/// </summary>
public class MonitorItem : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
