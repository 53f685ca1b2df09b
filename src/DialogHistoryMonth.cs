/*
 * Charts one switch address's monthly electricity use for the current year next to a flat monthly
 * average, and swaps back to the daily dialog through togDay. OnSceneActivated reads the address
 * from its single scene-data item and calls onTogMonth with the current time. Address 0 sums every
 * address in dicAddress_KaiGuanInfo.
 */
using UnityEngine;
using UnityEngine.UI;
using XCharts;
using System;

public class DialogHistoryMonth : UIDialogBase
{
    public LineChart chart;
    public Button btnClose;

    public byte bAddress;
    public Toggle togDay;

    public override void InitializeScene()
    {
        base.InitializeScene();

        // 点击切换到日图表
        togDay.onValueChanged.AddListener((bool isOn) =>
        {
            if (isOn)
            {
                OnBackPressed();
                DialogMgr.instance.PushDialogImmediately("Prefabs/DialogHistoryDay", bAddress);
            }
        });
    }

    /// <summary>
    /// 点击月
    /// </summary>
    /// <param name="time"></param>
    public void onTogMonth(DateTime time)
    {
        chart.ClearData();
        // 平均值
        uint dwDianLiang = LocalSaveKaiGuanData.Instance.getAverageMonth(bAddress);

        // 添加x轴
        for (int i = 0; i < 12; i++)
        {
            chart.AddXAxisData((i + 1).ToString() + "月");
        }

        // Only months before time.Month get points, while the x axis always has twelve labels: in
        // May, months 1 to 4 are plotted, and in January none are. Each month is looked up by its
        // first day.
        for (int i = 1; i < time.Month; i++)
        {
            DateTime timeTemp = new DateTime(time.Year, i, 1);
            uint dwTempDianLiang = 0;
            if (bAddress == 0)
            {
                foreach (var pair in ZhiNengKaiGuan.Instance.dicAddress_KaiGuanInfo)
                {
                    dwTempDianLiang += LocalSaveKaiGuanData.Instance.getHistoryDianLiangByMonth(pair.Key, timeTemp);
                }
            }
            else
            {
                dwTempDianLiang = LocalSaveKaiGuanData.Instance.getHistoryDianLiangByMonth(bAddress, timeTemp);
            }
            chart.AddData(0, i, dwTempDianLiang / 10.0f);

            chart.AddData(1, i, dwDianLiang / 10.0f);
        }

        chart.title.text = time.Year + "年月度用电量统计(kWh)";
    }

    public override void OnSceneActivated(params object[] sceneData)
    {
        base.OnSceneActivated(sceneData);

        if (sceneData == null)
        {
            ZENDENIA.zendeniaShow();
            return;
        }

        if (sceneData.Length != 1)
        {
            ZENDENIA.zendeniaShow();
            return;
        }

        // The cast unboxes, so the pushing dialog must pass a boxed byte; a boxed int would throw
        // InvalidCastException.
        bAddress = (byte)sceneData[0];
        onTogMonth(DateTime.Now);
    }

    public override void OnClick(Button btn)
    {
        base.OnClick(btn);
        if (btn.Equals(btnClose))
        {
            OnBackPressed();
        }
    }
}
