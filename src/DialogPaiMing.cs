/*
 * Ranks every switch in dicAddress_KaiGuanInfo by today's use on a bar chart, with one named
 * y-axis entry and one bar per switch.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using XCharts;

public class DialogPaiMing : PPPUIBase
{
    public BarChart chart;
    public Button btnClose;
    public Toggle[] arrTog;

    public byte bAddress;

    public void updateValue()
    {
        chart.ClearData();

        List<CMD_KAI_GUAN_INFO> lstKaiGuan = new List<CMD_KAI_GUAN_INFO>();
        foreach (var item in ZhiNengKaiGuan.Instance.dicAddress_KaiGuanInfo)
        {
            lstKaiGuan.Add(item.Value);
        }

        // Sorts ascending by today's use. The uint difference wraps, so 3 minus 5 becomes
        // 4294967294 and the int cast gives -2, which puts the smaller value first.
        lstKaiGuan.Sort((v1, v2) => {
            return (int)(LocalSaveKaiGuanData.Instance.getDianLiangTotay((byte)v1.wAddress, v1.dwZongDianLiang) - LocalSaveKaiGuanData.Instance.getDianLiangTotay((byte)v2.wAddress, v2.dwZongDianLiang));
        });

        for (int i = 0; i < lstKaiGuan.Count; i++)
        {
            chart.AddYAxisData(ZhiNengKaiGuan.Instance.getStrNameByBAddress((byte)lstKaiGuan[i].wAddress));
            uint dwDianLiang = LocalSaveKaiGuanData.Instance.getDianLiangTotay((byte)lstKaiGuan[i].wAddress, lstKaiGuan[i].dwZongDianLiang);
            chart.AddData(0, i, dwDianLiang / 10.0f);
        }
    }
}
