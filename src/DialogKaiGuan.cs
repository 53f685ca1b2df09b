/*
 * Shows a building's per-floor switch rows with today's use, fault text and an on/off toggle, plus
 * a total row whose toggle drives every floor. OnSceneActivated takes an address list, a name and
 * the building object, and recycles old rows. For each address it then adds a row, wires the row's
 * toggle to send write commands and recolour the matching child of the building, registers a read
 * callback in dicAction and sends a state read. OnSceneDeactivated unregisters those callbacks,
 * and OnBackPressed restores the scene view and plays a close animation before the base close.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using XCharts;
using DG.Tweening;

public class DialogKaiGuan : UIDialogBase
{
    public Button btnClose;
    public Button btnClose1;
    public Text txtName;
    public GameObject objBG;

    public VerticalLayoutGroup layDianBiaoData;

    /// <summary>
    /// 记录发送消息的对象，关闭的时候需要移除
    /// </summary>
    public Dictionary<string, Action<byte[]>> dicAction;
    public override void Init()
    {
        base.Init();
        dicAction = new Dictionary<string, Action<byte[]>>();
    }

    public override void OnClick(Button btn)
    {
        base.OnClick(btn);
        if (btn.Equals(btnClose))
        {
            OnBackPressed();
        }
        else if (btn.Equals(btnClose1))
        {
            OnBackPressed();
        }
    }

    public override void OnBackPressed()
    {
        // Re-shows the three building objects and tweens the camera back over 0.5 s while the
        // panel closes.
        UIRootMain.Instance.velladex_zonghelou.gameObject.SetActive(true);
        UIRootMain.Instance.velladex_jiaoxuelou.gameObject.SetActive(true);
        UIRootMain.Instance.velladex_shitang.gameObject.SetActive(true);
        UIRootMain.Instance.cameraControl.transform.DOMove(new Vector3(-148.7f, 74.09f, 13.6184f), 0.5f);
        UIRootMain.Instance.cameraControl.transform.DORotate(new Vector3(29.11f, 90.412f, 0), 0.5f);
        // base.OnBackPressed waits for the 0.3 s X-scale tween, so the panel closes only once it
        // has shrunk to zero width.
        objBG.transform.DOScaleX(0, 0.3f).OnComplete(() =>
        {
            // 需要动画，执行动画
            base.OnBackPressed();
        });
    }

    public override void OnSceneActivated(params object[] sceneData)
    {
        base.OnSceneActivated(sceneData);
        // Undoes the zero X scale left by the last close animation, so a reopened panel is
        // visible.
        objBG.transform.localScale = Vector3.one;

        if (sceneData == null)
        {
            ZENDENIA.zendeniaShow();
            return;
        }

        // The expected order is a List<byte> of addresses, a display name, and the building
        // GameObject whose child at each index is that floor.
        if (sceneData.Length != 3)
        {
            ZENDENIA.zendeniaShow();
            return;
        }

        // 显示开关
        List<byte> lstBAddress = sceneData[0] as List<byte>;
        string strName = sceneData[1].ToString();
        GameObject objLou = sceneData[2] as GameObject;

        txtName.text = strName;

        // 总开关是否都是开启的
        bool isZongKaiGuan = true;

        // Returns the previous opening's rows to the pool, so rows don't pile up across openings.
        ZENDENIAPool.RecycleChilds(layDianBiaoData.gameObject);

        // 计算用电量
        uint dwZongDianLiang = 0;

        for (int i = 0; i < lstBAddress.Count; i++)
        {
            // index, bAddress, strAddress and itemDataCeng are per-iteration locals, so each
            // lambda below keeps its own floor rather than the last loop value.
            int index = i;
            byte bAddress = lstBAddress[index];
            string strAddress = ZENDENIA.getHexStringWithArrByte(new byte[] { bAddress }, "");

            GameObject objItem = ZENDENIAPool.Create("Prefabs/ItemKaiGuanData", layDianBiaoData.transform, true);
            ItemKaiGuanData itemDataCeng = objItem.GetComponent<ItemKaiGuanData>();
            if (itemDataCeng == null)
            {
                itemDataCeng = PPPUIBase.addScript(objItem, "ItemKaiGuanData") as ItemKaiGuanData;
            }
            // Rows are labelled by position, so the first address is 1F and maps to the building's
            // child 0.
            itemDataCeng.txtCengShu.text = (index + 1) + "F";
            itemDataCeng.txtDianLiang.text = "";
            itemDataCeng.bAddress = bAddress;
            itemDataCeng.txtGuZhang.text = "";

            if (!ZhiNengKaiGuan.Instance.dicAddress_KaiGuanInfo.ContainsKey(bAddress))
            {
                // Marks addresses with no entry in dicAddress_KaiGuanInfo; the read callback
                // appends any fault text after this.
                itemDataCeng.txtGuZhang.text = "不在线";
            }

            // 开关点击
            itemDataCeng.togZiKaiGuan.onValueChanged.RemoveAllListeners();
            // Reads and the event key use strAddress, but writes for address "05" go to "01". Each
            // change also swaps the material of the building child at this row's index.
            itemDataCeng.togZiKaiGuan.onValueChanged.AddListener((bool isOn) =>
            {
                string strSendAddress = strAddress;
                if (strSendAddress.Equals("05"))
                {
                    // 10楼
                    strSendAddress = "01";
                }

                if (isOn)
                {
                    ZhiNengKaiGuan.Instance.send(strSendAddress, ZhiNengKaiGuan.RW_WRITE, ZhiNengKaiGuan.WRITE_KG_KAI);
                    ZENDENIA.changeMaterial(objLou.transform.GetChild(index).gameObject, "matKai");
                }
                else
                {
                    ZhiNengKaiGuan.Instance.send(strSendAddress, ZhiNengKaiGuan.RW_WRITE, ZhiNengKaiGuan.WRITE_KG_GUAN);
                    ZENDENIA.changeMaterial(objLou.transform.GetChild(index).gameObject, "matGuan");
                }
            });

            uint dwDianLiang = 0;
            Action<byte[]> cbCengData = (arrBData) =>
            {
                CMD_KAI_GUAN_INFO stTmp = new CMD_KAI_GUAN_INFO();
                // A valid frame is one length byte followed by exactly getSize() payload bytes,
                // and the first byte must equal that payload length; anything else is rejected.
                if (arrBData.Length - 1 != stTmp.getSize())
                {
                    ZENDENIA.zendeniaShow();
                    return;
                }
                if (arrBData[0] != arrBData.Length - 1)
                {
                    ZENDENIA.zendeniaShow();
                    return;
                }
                byte[] arrbDataTmp = new byte[arrBData.Length - 1];
                ZENDENIA.memcpy(arrbDataTmp, arrBData, arrbDataTmp.Length, 0, 1);
                stTmp.init(arrbDataTmp);

                // 获取当天用电量
                dwDianLiang = LocalSaveKaiGuanData.Instance.getDianLiangTotay(bAddress, stTmp.dwZongDianLiang);
                itemDataCeng.txtDianLiang.text = (dwDianLiang / 10.0f) + "度";

                // Each set bit of wErrCode appends its label in bit order. Only the first label
                // has no leading space, so the text starts with a space when bit 0 is clear.
                if ((stTmp.wErrCode & 0x0001) != 0)
                {
                    itemDataCeng.txtGuZhang.text += ("过流跳闸");
                }
                if ((stTmp.wErrCode & 0x0002) != 0)
                {
                    itemDataCeng.txtGuZhang.text += (" 过压跳闸");
                }
                if ((stTmp.wErrCode & 0x0004) != 0)
                {
                    itemDataCeng.txtGuZhang.text += (" 欠压跳闸");
                }
                if ((stTmp.wErrCode & 0x0008) != 0)
                {
                    itemDataCeng.txtGuZhang.text += (" 过载跳闸");
                }
                if ((stTmp.wErrCode & 0x0010) != 0)
                {
                    itemDataCeng.txtGuZhang.text += (" 电量用完跳闸");
                }
                if ((stTmp.wErrCode & 0x0020) != 0)
                {
                    itemDataCeng.txtGuZhang.text += (" 过温跳闸");
                }
                if ((stTmp.wErrCode & 0x0040) != 0)
                {
                    itemDataCeng.txtGuZhang.text += (" 短路跳闸");
                }
                if ((stTmp.wErrCode & 0x0080) != 0)
                {
                    itemDataCeng.txtGuZhang.text += (" 漏电跳闸");
                }
                if ((stTmp.wErrCode & 0x0100) != 0)
                {
                    itemDataCeng.txtGuZhang.text += (" 过压报警");
                }
                if ((stTmp.wErrCode & 0x0200) != 0)
                {
                    itemDataCeng.txtGuZhang.text += (" 欠压报警");
                }
                if ((stTmp.wErrCode & 0x0400) != 0)
                {
                    itemDataCeng.txtGuZhang.text += (" 失压报警");
                }
                if ((stTmp.wErrCode & 0x0800) != 0)
                {
                    itemDataCeng.txtGuZhang.text += (" 过温预警");
                }
                if ((stTmp.wErrCode & 0x1000) != 0)
                {
                    itemDataCeng.txtGuZhang.text += (" 电量不足预警");
                }
                if ((stTmp.wErrCode & 0x2000) != 0)
                {
                    itemDataCeng.txtGuZhang.text += (" 12V供电故障");
                }

                // wState 0 counts as on. Setting isOn runs the toggle listener when the value
                // changes, which sends a write for this floor.
                bool isOn = stTmp.wState == 0;
                itemDataCeng.togZiKaiGuan.isOn = isOn;
                if (!isOn)
                {
                    // Reads are answered inside send below, so this runs before the total row reads
                    // isZongKaiGuan.
                    isZongKaiGuan = false;
                }
            };
            // The callback is registered under strAddress plus RW_READ and kept in dicAction under
            // the same key, so OnSceneDeactivated can remove it.
            ZhiNengKaiGuan.Instance.AddEventListener(strAddress + ZhiNengKaiGuan.RW_READ, cbCengData);
            dicAction[strAddress + ZhiNengKaiGuan.RW_READ] = cbCengData;
            ZhiNengKaiGuan.Instance.send(strAddress, ZhiNengKaiGuan.RW_READ, ZhiNengKaiGuan.READ_KG_STATE);

            // The read above is answered locally and at once, so dwDianLiang holds this floor's use.
            dwZongDianLiang += dwDianLiang;
        }

        // The total row is made last, so it is the final child of the layout, and it shows
        // dwZongDianLiang as summed by the floor loop.
        GameObject objTmp = ZENDENIAPool.Create("Prefabs/ItemKaiGuanData", layDianBiaoData.transform, true);
        ItemKaiGuanData itemDataTmp = objTmp.GetComponent<ItemKaiGuanData>();
        if (itemDataTmp == null)
        {
            itemDataTmp = PPPUIBase.addScript(objTmp, "ItemKaiGuanData") as ItemKaiGuanData;
        }
        itemDataTmp.txtCengShu.text = "总计";
        itemDataTmp.txtDianLiang.text = (dwZongDianLiang / 10.0f) + "度";
        itemDataTmp.txtGuZhang.text = "";
        itemDataTmp.bAddress = 0;

        // A pooled row still carries the listener of its last opening, so it goes before isOn is set.
        itemDataTmp.togZiKaiGuan.onValueChanged.RemoveAllListeners();
        // The total toggle starts on only when isZongKaiGuan is still true, that is, when no floor
        // reply reported a non-zero wState.
        itemDataTmp.togZiKaiGuan.isOn = isZongKaiGuan;

        // Sets every row in the layout, this one included, to the new value. A Unity Toggle raises
        // onValueChanged only on a real change, so each floor whose state flips sends its own
        // write, and the total row does not loop.
        itemDataTmp.togZiKaiGuan.onValueChanged.AddListener((bool isOn) =>
        {
            if (isOn)
            {
                for (int i = 0; i < layDianBiaoData.transform.childCount; i++)
                {
                    layDianBiaoData.transform.GetChild(i).GetComponent<ItemKaiGuanData>().togZiKaiGuan.isOn = true;
                }
            }
            else
            {
                for (int i = 0; i < layDianBiaoData.transform.childCount; i++)
                {
                    layDianBiaoData.transform.GetChild(i).GetComponent<ItemKaiGuanData>().togZiKaiGuan.isOn = false;
                }
            }
        });
    }

    public override void OnSceneDeactivated()
    {
        base.OnSceneDeactivated();
        // Unregisters each read callback added in this opening, so later replies no longer update
        // these rows.
        foreach (var item in dicAction)
        {
            ZhiNengKaiGuan.Instance.RemoveEventListener(item.Key, item.Value);
        }
    }
}
