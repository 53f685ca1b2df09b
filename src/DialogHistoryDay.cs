/*
 * Charts one switch address's daily electricity use over a month, with a flat average line beside
 * it. OnSceneActivated takes the address from its scene data, labels the month toggles and draws
 * the current month. Each month toggle redraws the chart through onTogMonth, and togMonth swaps to
 * the monthly dialog with the same address.
 */
using System;
using UnityEngine.UI;
using UnityEngine;
using XCharts;

public class DialogHistoryDay : UIDialogBase
{
    public LineChart chart;
    public Button btnClose;
    public Toggle[] arrTog;
    public byte bAddress;
    public Toggle togMonth;

    public override void InitializeScene()
    {
        base.InitializeScene();
        DateTime timeNow = DateTime.Now;
        for (int i = 0; i < arrTog.Length; i++)
        {
            // With twelve toggles, index 11 is the current month and index 0 is eleven months
            // back. timeTemp is declared inside the loop, so each listener keeps its own month
            // rather than the last one.
            DateTime timeTemp = timeNow.AddMonths(i - 11);
            // isOn is not checked, so the chart is redrawn when a toggle turns off as well as when
            // it turns on.
            arrTog[i].onValueChanged.AddListener((bool isOn) =>
            {
                onTogMonth(timeTemp);
            });
        }

        // 点击切换到月图表
        togMonth.onValueChanged.AddListener((bool isOn) =>
        {
            if (isOn)
            {
                OnBackPressed();
                // bAddress goes in boxed as a byte, which the monthly dialog needs because it
                // unboxes sceneData[0] with a byte cast.
                DialogMgr.instance.PushDialogImmediately("Prefabs/DialogHistoryMonth", bAddress);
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
        uint dwDianLiang = LocalSaveKaiGuanData.Instance.getAverageDay(bAddress);
        int iTotayDay = DateTime.DaysInMonth(time.Year, time.Month);

        // 添加x轴
        for (int i = 0; i < iTotayDay; i++)
        {
            chart.AddXAxisData((i + 1).ToString() + "日");
        }

        // Series 0 gets each day's use, summed over every address in dicAddress_KaiGuanInfo when
        // bAddress is 0, and series 1 repeats the one average each day. A stored 123 is plotted as
        // 12.3, and a 30-day month gets 30 points per series under 30 x labels.
        for (int i = 1; i <= iTotayDay; i++)
        {
            DateTime timeTemp = new DateTime(time.Year, time.Month, i);
            uint dwTempDianLiang = 0;
            if (bAddress == 0)
            {
                foreach (var pair in ZhiNengKaiGuan.Instance.dicAddress_KaiGuanInfo)
                {
                    dwTempDianLiang += LocalSaveKaiGuanData.Instance.getHistoryDianLiangByDay(pair.Key, timeTemp);
                }
            }
            else
            {
                dwTempDianLiang = LocalSaveKaiGuanData.Instance.getHistoryDianLiangByDay(bAddress, timeTemp);
            }
            chart.AddData(0, i, dwTempDianLiang / 10.0f, i + "日");

            chart.AddData(1, i, dwDianLiang / 10.0f, i + "日");
        }

        chart.title.text = time.Year + "年" + time.Month + "月每日用电量统计(kWh)";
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

        bAddress = (byte)sceneData[0];

        for (int i = 0; i < arrTog.Length; i++)
        {
            DateTime time = DateTime.Now.AddMonths(-arrTog.Length + 1 + i);
            arrTog[i].GetComponentInChildren<Text>().text = time.Year + "年" + time.Month + "月";
        }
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
