/*
 * Drives the main screen. Start locates scene objects under Model and builds one flat array of
 * switch objects plus an address list per building. It then wires click events on the 3D labels
 * and the toggle listeners, hands the camera players to VideoPlayerPC, and registers
 * onUpdateKaiGuanInfo with ZhiNengKaiGuan. Each switch update recolors that switch and recomputes
 * every electricity total from the shared address dictionary. Several toggle handlers close the
 * DialogKaiGuan kept from the last building click. Start must run before any toggle or callback
 * fires, because it assigns Instance and the references those handlers use.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections.Generic;
using LitJson;
using System.Linq;
using System.IO;
using DG.Tweening;
using UnityEngine.SceneManagement;

/// <summary>
/// UIRootMain
/// 作用，页面流程的封装例子，包括加载各种页面、设置页面及视频播放，相当于main函数的作用
/// </summary>
public class UIRootMain : UIRootBase
{
    /// <summary>
    /// Replaced in Start by a newly created controller, so any inspector assignment is discarded;
    /// building clicks tween its transform and switch off its auto-rotation.
    /// </summary>
    public ZENDENIACameraControl cameraControl;

    public Button btnBack;
    public Button btnHangPaiBack;
    public Button btnXQBack;
    public Button btnChaKan;
    public Button btnCloseFenYe;
    public Button btnOpenRight;
    public Button btnCloseRight;
    public Toggle togF1;
    public Text txtZongDianLiang;

    public Text txtZongShuiLiang;
    /// <summary>
    /// Overall daily electricity, summed over all switch addresses in onUpdateKaiGuanInfo and shown
    /// divided by 10, so a sum of 123 appears as 12.3.
    /// </summary>
    public uint uiZongDianLiang = 0;

    public Image imgSheBei;
    public Image imgGuanXian;
    public Image imgFenYeNengHao;
    public Image imgXiangQing;

    public Text txtTime;
    public GameObject obj3DUI;
    public GameObject Bottom;
    public GameObject hangpaiCamera;
    public GameObject objSheXiangTou;
    public GameObject objSHTChoose;
    public GameObject objJinGai;
    public GameObject objGuangBo;
    public GameObject objXiaoFangShuan;
    public GameObject objOhers;
    public GameObject objRightTogs;
    public GameObject objZhuYeTogs;
    public GameObject objModel;//模型：模型默认存在的节点
    public GameObject objguanxian;
    public GameObject objtoumingjianzhu;//隐藏模型时的模型
    /// <summary>
    /// Assigned in Start, so it is null until this component's Start has run.
    /// </summary>
    public static UIRootMain Instance;
    public Toggle togZhuYe;
    public Toggle togShiPing;
    public Toggle togSheBei;
    public Toggle togGuanXian;
    public Toggle togJiFang;
    public Toggle togYanLian;
    public Toggle togHangPai;
    public Toggle togQiangDian;
    public Toggle togRuoDian;
    public Toggle togShiPingXian;
    public Toggle togShuiGuan;
    public Toggle togNengHao;
    public Toggle togShuiNengHao;
    public Toggle togJianKong;
    public Toggle togJinGai;
    public Toggle togGuangBo;
    public Toggle togXiaoFangShuan;
    public MonitorInfoPanel MonitorInfoPanel;
    public Button btnYuShe;//一键预设按钮
    public static Dictionary<string, CMD_VIDEO> dicMonitorID = new Dictionary<string, CMD_VIDEO>();
    public class CMD_VIDEO
    {
        public string strUUID = "";
        public string strDescription = "";
        public string strIP = "";
    }

    public static string strVideoUrlRoot = "video.example:9020";
    public GameObject velladex_zonghelou;
    public GameObject velladex_jiaoxuelou;
    public GameObject velladex_shitang;
    public GameObject ZongHeLou;//综合楼
    public GameObject JiaoXueLou;//教学楼
    public GameObject ShiTang;//食堂
    //数据
    public List<byte> listZHLAddrss;//综合楼地址的list
    /// <summary>
    /// Like the other two address lists, it is appended to in Start without being created there, so
    /// it must already exist as a serialized list.
    /// </summary>
    public List<byte> listJXLAddrss;
    public List<byte> listSTAddrss;
    /// <summary>
    /// Laid out as all ZongHeLou children, then all JiaoXueLou children, then all ShiTang children,
    /// matching the offsets added to the address lists.
    /// </summary>
    public GameObject[] objAllKaiGuan;//所有开关的数组
    /// <summary>
    /// The dialog opened by the last building click; the energy, water and device toggles call
    /// OnBackPressed on it when switched off, and it is never reset to null.
    /// </summary>
    DialogKaiGuan dialogKaiGuan;
    /// <summary>
    /// Per-building sums are zeroed and rebuilt from the whole dictionary on every switch update
    /// rather than accumulated across calls.
    /// </summary>
    public uint ZongHongHeLouZongDianLiang = 0;
    public uint JiaoXueLouZongDianLiang = 0;
    public uint ShiTangZongDianLiang = 0;
    public GameObject objZonghe;
    public GameObject objJiaoxue;
    public GameObject objShitang;
    public MonitorGridVideo MonitorGridVideo;
    public DialogPaiMing dianPaiMing;
    public Image imgMSK;

    public void Start()
    {
        Instance = this;
        // The bounds are centred on the origin with size 400 by 1000 by 400; GameObject.Find skips
        // inactive objects, so Model must be active when Start runs.
        cameraControl = ZENDENIACameraControl.Create(Camera.main, GameObject.Find("Model").transform, new Bounds(new Vector3(0,0,0), new Vector3(400, 1000, 400)), 15f, 1f, 70f, 20f); //创建对模型克制相机的脚本
        obj3DUI = GameObject.Find("Model").transform.Find("3DUI").gameObject;
        objZonghe = obj3DUI.transform.Find("objZonghe").gameObject;
        objJiaoxue = obj3DUI.transform.Find("objJiaoxue").gameObject;
        objShitang = obj3DUI.transform.Find("objShitang").gameObject;
        objJinGai = GameObject.Find("Model").transform.Find("objJinGai").gameObject;
        objGuangBo = GameObject.Find("Model").transform.Find("objGuangBo").gameObject;
        objModel = GameObject.Find("Model");

        // guanxian must also be active at this point for Find to see it; the toggles hide it
        // later.
        objguanxian = GameObject.Find("guanxian");
        objtoumingjianzhu = objguanxian.transform.Find("toumingjianzhu").gameObject;
        objXiaoFangShuan = GameObject.Find("Model").transform.Find("objXiaoFangShuan").gameObject;//小方栓闵选项

        velladex_jiaoxuelou = GameObject.Find("Model/jianzhu").transform.Find("velladex_jiaoxuelou").gameObject;
        velladex_shitang = GameObject.Find("Model/jianzhu").transform.Find("velladex_shitang").gameObject;
        velladex_zonghelou = GameObject.Find("Model/jianzhu").transform.Find("velladex_zonghelou").gameObject;
        ZongHeLou = GameObject.Find("Model/jianzhu/velladex_zonghelou").transform.Find("ZongHeLou").gameObject;
        JiaoXueLou = GameObject.Find("Model/jianzhu/velladex_jiaoxuelou").transform.Find("JiaoXueLou").gameObject;
        ShiTang = GameObject.Find("Model/jianzhu/velladex_shitang").transform.Find("ShiTang").gameObject;

        // Sized to the total child count of the three switch parents so every switch gets one
        // slot.
        objAllKaiGuan = new GameObject[ZongHeLou.transform.childCount + JiaoXueLou.transform.childCount + ShiTang.transform.childCount];//获取所有开关的数组
        //综合楼
        for (int i = 0; i < ZongHeLou.transform.childCount; i++)
        {
            byte value;
            // A child named zonghelou3 yields address 3; if the rest of the name is not a byte
            // number, TryParse fails and leaves 0, which is still stored.
            byte.TryParse(ZongHeLou.transform.GetChild(i).name.Replace("zonghelou", ""), out value);
            objAllKaiGuan[i] = ZongHeLou.transform.GetChild(i).gameObject;
            //存放地址数据
            listZHLAddrss.Add(value);
        }

        for (int i = 0; i < JiaoXueLou.transform.childCount; i++)
        {
            byte value;
            // Addresses continue after the first building: with 6 ZongHeLou children, jiaoxuelou2
            // is stored as 8. The sum is computed as an int and cast back to byte, so results over
            // 255 wrap.
            byte.TryParse(JiaoXueLou.transform.GetChild(i).name.Replace("jiaoxuelou", ""), out value);
            objAllKaiGuan[i + ZongHeLou.transform.childCount] = JiaoXueLou.transform.GetChild(i).gameObject;
            //存放地址
            listJXLAddrss.Add((byte)(value + (byte)ZongHeLou.transform.childCount));
        }

        for (int i = 0; i < ShiTang.transform.childCount; i++)
        {
            byte value;
            // ShiTang switches come after both other groups in the array and in the address
            // numbering; with 6 and 4 earlier children, shitang1 becomes address 11 and child 0
            // sits at index 10.
            byte.TryParse(ShiTang.transform.GetChild(i).name.Replace("shitang", ""), out value);
            objAllKaiGuan[i + ZongHeLou.transform.childCount + JiaoXueLou.transform.childCount] = ShiTang.transform.GetChild(i).gameObject;
            //存放地址
            listSTAddrss.Add((byte)(value + (byte)ZongHeLou.transform.childCount + (byte)JiaoXueLou.transform.childCount));
        }

        if (obj3DUI != null)//加事件
        {
            for (int i = 0; i < obj3DUI.transform.childCount; i++)
            {
                // Only children 0, 1 and 2 get click handlers, mapped in that order to ZongHeLou,
                // JiaoXueLou and ShiTang; any further child gets none.
                if (i == 0)
                {
                    //添加点击事件3DUI
                    Event3D.addEvent(obj3DUI.transform.GetChild(0).gameObject, () => {
                        // A click hides the other two buildings, tweens the camera to a fixed pose
                        // over 0.5 seconds and stops auto-rotation, then opens the dialog with
                        // this building's addresses, label and switch parent; nothing here shows
                        // the hidden buildings again.
                        velladex_shitang.gameObject.SetActive(false);
                        velladex_jiaoxuelou.gameObject.SetActive(false);
                        cameraControl.transform.DOMove(new Vector3(-55.2f, 15.1f, 54.2f), 0.5f);
                        cameraControl.transform.DORotate(new Vector3(0, 47.8f, 0), 0.5f);
                        cameraControl.isAutoRotate = false;
                        // The as cast gives null if the pushed dialog is not a DialogKaiGuan, and
                        // every later use of dialogKaiGuan checks for null.
                        dialogKaiGuan = DialogMgr.instance.PushDialogImmediately("Prefabs/DialogKaiGuan", listZHLAddrss, "综合楼", ZongHeLou) as DialogKaiGuan;
                    });
                }
                else if (i == 1)
                {
                    Event3D.addEvent(obj3DUI.transform.GetChild(1).gameObject, () => {
                        velladex_shitang.gameObject.SetActive(false);
                        velladex_zonghelou.gameObject.SetActive(false);
                        cameraControl.transform.DOMove(new Vector3(-107.5f, 17.9f, 10), 0.5f);
                        cameraControl.transform.DORotate(new Vector3(0, 90f, 0), 0.5f);
                        cameraControl.isAutoRotate = false;
                        dialogKaiGuan = DialogMgr.instance.PushDialogImmediately("Prefabs/DialogKaiGuan", listJXLAddrss, "教学楼", JiaoXueLou) as DialogKaiGuan;
                    });
                }
                else if (i == 2)
                {
                    Event3D.addEvent(obj3DUI.transform.GetChild(2).gameObject, () => {
                        velladex_jiaoxuelou.gameObject.SetActive(false);
                        velladex_zonghelou.gameObject.SetActive(false);
                        cameraControl.transform.DOMove(new Vector3(-85.6f, 11.7f, -63f), 0.5f);
                        cameraControl.transform.DORotate(new Vector3(0, 90, 0), 0.5f);
                        cameraControl.isAutoRotate = false;
                        dialogKaiGuan = DialogMgr.instance.PushDialogImmediately("Prefabs/DialogKaiGuan", listSTAddrss, "食堂", ShiTang) as DialogKaiGuan;
                    });
                }
            }
        }

        //事件
        objSheXiangTou = GameObject.Find("Model/objSheXiangTou");
        // Each toggle under objSHTChoose drives the camera object named SHT plus the toggle name
        // without tog, so tog3 drives SHT3; a toggle with no matching child does nothing.
        Toggle[] togs = objSHTChoose.GetComponentsInChildren<Toggle>();
        if (togs != null && togs.Length > 0)
        {
            for (int i = 0; i < togs.Length; i++)
            {
                // Declared inside the loop, so each listener captures its own toggle rather than
                // the last one.
                Toggle tog = togs[i];
                tog.onValueChanged.AddListener((bool isTrue) =>
                {
                    if (objSheXiangTou != null)
                    {
                        Transform trans = objSheXiangTou.transform.Find("SHT" + tog.name.Replace("tog", ""));
                        if (trans != null)
                        {
                            if (isTrue)
                                trans.gameObject.SetActive(true);
                            else
                                trans.gameObject.SetActive(false);
                        }
                    }
                });
            }

        }
        // Only switching on opens the video dialog, sized to the current screen; switching off
        // does nothing here.
        togYanLian.onValueChanged.AddListener((isOn) =>
        {
            if (isOn)
            {
                DialogMgr.instance.PushDialogImmediately("Prefabs2D/VideoDialog", "yanxivideo",false, Screen.width, Screen.height);
            }
        });
        // The electricity view shows the labels with their electricity text and the total
        // electricity line, hiding the water text; switching off hides both panels and closes any
        // open building dialog.
        togNengHao.onValueChanged.AddListener((isOn) => {
            if (isOn)
            {
                obj3DUI.gameObject.SetActive(true);
                imgFenYeNengHao.gameObject.SetActive(true);
                txtZongDianLiang.gameObject.SetActive(true);
                txtZongShuiLiang.gameObject.SetActive(false);
                for (int i = 0; i < obj3DUI.transform.childCount; i++)
                {
                    obj3DUI.transform.GetChild(i).transform.Find("txtDayYongdian").gameObject.SetActive(true);
                    obj3DUI.transform.GetChild(i).transform.Find("txtDayYongshui").gameObject.SetActive(false);
                }
            }
            else
            {
                obj3DUI.gameObject.SetActive(false);
                imgFenYeNengHao.gameObject.SetActive(false);
                if (dialogKaiGuan != null)
                {
                    dialogKaiGuan.OnBackPressed();
                }
            }
        });
        togShuiNengHao.onValueChanged.AddListener((isOn) => {
            if (isOn)
            {
                // Water view hides the normal buildings (not the Model root, which holds the 3D
                // labels) and shows the transparent buildings plus the pipe network, with pipe
                // child 3 (the same child togShuiGuan controls) switched on.
                objModel.transform.Find("jianzhu").gameObject.SetActive(false);
                objtoumingjianzhu.gameObject.SetActive(true);
                objguanxian.gameObject.SetActive(true);
                objguanxian.transform.GetChild(3).gameObject.SetActive(true);
                obj3DUI.gameObject.SetActive(true);
                imgFenYeNengHao.gameObject.SetActive(true);
                txtZongDianLiang.gameObject.SetActive(false);
                txtZongShuiLiang.gameObject.SetActive(true);
                for (int i = 0; i < obj3DUI.transform.childCount; i++)
                {
                    obj3DUI.transform.GetChild(i).transform.Find("txtDayYongdian").gameObject.SetActive(false);
                    obj3DUI.transform.GetChild(i).transform.Find("txtDayYongshui").gameObject.SetActive(true);
                }
            }
            else
            {
                // Switching off undoes the on path by restoring Model and the normal buildings and
                // hiding the transparent buildings and the pipes.
                objModel.gameObject.SetActive(true);
                objModel.transform.Find("jianzhu").gameObject.SetActive(true);
                objtoumingjianzhu.gameObject.SetActive(false);
                objguanxian.gameObject.SetActive(false);
                obj3DUI.gameObject.SetActive(false);
                imgFenYeNengHao.gameObject.SetActive(false);
                if (dialogKaiGuan!=null)
                {
                    dialogKaiGuan.OnBackPressed();
                }
            }
        });
        togJianKong.onValueChanged.AddListener((isOn) => {
            if (isOn)
            {
                objSHTChoose.gameObject.SetActive(true);//显示选择行为
                // Setting togF1 fires its listener only if it was off, which shows the camera
                // object matching its name; the first camera child is also shown directly below.
                togF1.isOn = true;
                if (objSheXiangTou != null)
                {
                    if (objSheXiangTou.transform.childCount>0)
                    {
                        //打开精选监控第一个
                        objSheXiangTou.transform.GetChild(0).gameObject.SetActive(true);
                    }
                }
            }
            else
            {
                //隐藏摄像头
                objSHTChoose.gameObject.SetActive(false);
                if (objSheXiangTou != null)
                {
                    // Switching off hides every camera child, whichever toggles had shown them.
                    for (int i = 0; i < objSheXiangTou.transform.childCount; i++)
                    {
                        objSheXiangTou.transform.GetChild(i).gameObject.SetActive(false);
                    }
                }
            }
        });
        togJinGai.onValueChanged.AddListener((isOn) => {
            if (isOn)
            {
                objJinGai.gameObject.SetActive(true);
            }
            else
            {
                objJinGai.gameObject.SetActive(false);
            }
        });
        togGuangBo.onValueChanged.AddListener((isOn) => {
            if (isOn)
            {
                objGuangBo.gameObject.SetActive(true);
            }
            else
            {
                objGuangBo.gameObject.SetActive(false);
            }
        });
        togXiaoFangShuan.onValueChanged.AddListener((isOn) => {
            if (isOn)
            {
                objXiaoFangShuan.gameObject.SetActive(true);
            }
            else
            {
                objXiaoFangShuan.gameObject.SetActive(false);
            }
        });
        // The main page shows the labels but hides both the electricity and the water text on each
        // one.
        togZhuYe.onValueChanged.AddListener((isOn) => {
            if (isOn)
            {
                obj3DUI.gameObject.SetActive(true);
                for (int i = 0; i < obj3DUI.transform.childCount; i++)
                {
                    obj3DUI.transform.GetChild(i).transform.Find("txtDayYongdian").gameObject.SetActive(false);
                    obj3DUI.transform.GetChild(i).transform.Find("txtDayYongshui").gameObject.SetActive(false);
                }
            }
            else
            {
                obj3DUI.gameObject.SetActive(false);
            }
        });
        togSheBei.onValueChanged.AddListener((isOn) => {
            if (isOn)
            {
                CloseOther(true);
                // This runs togNengHao's listener only if it was off; the lines below repeat its
                // label and text setup, so the same result holds when it was already on.
                togNengHao.isOn = true;
                obj3DUI.gameObject.SetActive(true);
                for (int i = 0; i < obj3DUI.transform.childCount; i++)
                {
                    obj3DUI.transform.GetChild(i).transform.Find("txtDayYongdian").gameObject.SetActive(true);
                    obj3DUI.transform.GetChild(i).transform.Find("txtDayYongshui").gameObject.SetActive(false);
                }
                txtZongDianLiang.gameObject.SetActive(true);
                txtZongShuiLiang.gameObject.SetActive(false);
            }
            else
            {
                // Switching off restores the default model, hides every overlay layer, closes the
                // building dialog and hides the labels.
                CloseOther(false);
                objModel.gameObject.SetActive(true);
                objModel.transform.Find("jianzhu").gameObject.SetActive(true);
                objtoumingjianzhu.gameObject.SetActive(false);
                objguanxian.gameObject.SetActive(false);
                objSHTChoose.gameObject.SetActive(false);
                objJinGai.gameObject.SetActive(false);
                objGuangBo.gameObject.SetActive(false);
                objXiaoFangShuan.gameObject.SetActive(false);
                if (dialogKaiGuan != null)
                {
                    dialogKaiGuan.OnBackPressed();
                }
                obj3DUI.gameObject.SetActive(false);


            }
        });

        // Showing the aerial camera also hides the energy panel, and hiding the camera does not
        // bring the panel back.
        togHangPai.onValueChanged.AddListener((isOn) => {
            if (isOn)
            {
                hangpaiCamera.gameObject.SetActive(true);
                imgFenYeNengHao.gameObject.SetActive(false);
            }
            else
            {
                hangpaiCamera.gameObject.SetActive(false);
            }
        });

        // The four pipe toggles each drive one child of guanxian by index, 0 to 3 in this order,
        // so the child order under guanxian must match them.
        togQiangDian.onValueChanged.AddListener((isOn) => {
            if (isOn)
            {
                    objguanxian.transform.GetChild(0).gameObject.SetActive(true);
            }
            else
            {
                objguanxian.transform.GetChild(0).gameObject.SetActive(false);
            }
        });
        togRuoDian.onValueChanged.AddListener((isOn) => {
            if (isOn)
            {
                    objguanxian.transform.GetChild(1).gameObject.SetActive(true);
            }
            else
            {
                objguanxian.transform.GetChild(1).gameObject.SetActive(false);
            }
        });
        togShiPingXian.onValueChanged.AddListener((isOn) => {
            if (isOn)
            {
                    objguanxian.transform.GetChild(2).gameObject.SetActive(true);
            }
            else
            {
                objguanxian.transform.GetChild(2).gameObject.SetActive(false);
            }
        });
        togShuiGuan.onValueChanged.AddListener((isOn) => {
            if (isOn)
            {
                objguanxian.transform.GetChild(3).gameObject.SetActive(true);
            }
            else
            {
                objguanxian.transform.GetChild(3).gameObject.SetActive(false);
            }
        });

        //时间更新
        ZENDENIA.DelayLoop(uint.MaxValue, 60f, (index) => {
            // Writes the current local time in short format into the clock text.
            txtTime.text = System.DateTime.Now.ToShortTimeString();
        });
        // Hidden on entry; its reference comes from the inspector, not from Start.
        MonitorGridVideo.gameObject.SetActive(false);//刚进入时隐藏


        //实时监控给player赋值；
        string str = VideoPlayerPC.strMonitorSet;

        // Collects every grandchild of objSheXiangTou in child order into one list and passes it
        // with the saved monitor string; objSheXiangTou must be found here because it is read
        // without a null check.
        List<GameObject> listSHTPlayer = new List<GameObject>();
        for (int i = 0; i < objSheXiangTou.transform.childCount; i++)
        {
            Transform trans = objSheXiangTou.transform.GetChild(i);
            for (int j = 0; j < trans.childCount; j++)
            {
                listSHTPlayer.Add(trans.GetChild(j).gameObject);
            }
        }
        VideoPlayerPC.initData(str, listSHTPlayer);



        // Registered only after the switch array and address lists are filled.
        ZhiNengKaiGuan.Instance.initZhiNengKaiGuan(objAllKaiGuan, onUpdateKaiGuanInfo);

        // imgMSK is shown only in demo mode.
        if (ZENDENIAGameConfig.isDemo)
        {
            imgMSK.gameObject.SetActive(true);
        }else
        {
            imgMSK.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Handles one switch update: it recolors that switch, then rebuilds every total from
    /// ZhiNengKaiGuan's full address dictionary, so the result does not depend on the order of
    /// updates.
    /// </summary>
    public void onUpdateKaiGuanInfo(CMD_KAI_GUAN_INFO info)
    {
        //根据开关的状态来改变开关的状态(错误情况下消除状态)
        if (info.wState == 0)
        {
            // State 0 gives matKai and any other value gives matGuan; a nonzero error code then
            // replaces either one with matErr, because that call comes last.
            ZENDENIA.changeMaterial(info.obj_____IGNORE, "matKai");
        }
        else
        {
            ZENDENIA.changeMaterial(info.obj_____IGNORE, "matGuan");
        }
        //错误灯状态
        if (info.wErrCode != 0)
        {
            ZENDENIA.changeMaterial(info.obj_____IGNORE, "matErr");
        }


        uiZongDianLiang = 0;
        ZongHongHeLouZongDianLiang = 0;
        JiaoXueLouZongDianLiang = 0;
        ShiTangZongDianLiang = 0;
        //全局字典：总用电量服务

        foreach (var item in ZhiNengKaiGuan.Instance.dicAddress_KaiGuanInfo)
        {
            // Keys up to 6 count toward ZongHongHeLou, 7 to 10 toward JiaoXueLou and 11 to 14
            // toward ShiTang, and keys above 14 reach only the overall total; for example, key 9
            // with 50 adds 50 to JiaoXueLou and to the overall sum.
            uint dianLiang = LocalSaveKaiGuanData.Instance.getDianLiangTotay(item.Key, item.Value.dwZongDianLiang);
            if (item.Key <= 6)
                ZongHongHeLouZongDianLiang += dianLiang;
            else if (item.Key <= 10)
                JiaoXueLouZongDianLiang += dianLiang;
            else if (item.Key <= 14)
                ShiTangZongDianLiang += dianLiang;
            uiZongDianLiang += dianLiang;
        }

        // Values are divided by 10 for display, so 235 shows as 23.5 and 240 as 24.
        objZonghe.transform.Find("txtDayYongdian").GetComponent<TextMesh>().text = (ZongHongHeLouZongDianLiang / 10f).ToString();
        objJiaoxue.transform.Find("txtDayYongdian").GetComponent<TextMesh>().text = (JiaoXueLouZongDianLiang / 10f).ToString();
        objShitang.transform.Find("txtDayYongdian").GetComponent<TextMesh>().text = (ShiTangZongDianLiang / 10f).ToString();
        // The offline count is 14 minus the number of dictionary entries, so 11 entries show 3
        // offline.
        txtZongDianLiang.text = "今日总用电量      " + (uiZongDianLiang / 10f).ToString() + "      度\n在线设备: " + ZhiNengKaiGuan.Instance.dicAddress_KaiGuanInfo.Count.ToString() + "  离线设备: " + (14 - ZhiNengKaiGuan.Instance.dicAddress_KaiGuanInfo.Count).ToString();
        // The ranking dialog refreshes only after all totals are set.
        dianPaiMing.updateValue();
    }

    /// <summary>
    /// base.OnClick runs first for every button, and after that only the first matching branch
    /// acts.
    /// </summary>
    public override void OnClick(Button btn)  //
    {
        base.OnClick(btn);
        if (btn.Equals(btnBack))
        {
            obj3DUI.gameObject.SetActive(false);
            btnBack.gameObject.SetActive(false);
        }
        else if (btn.Equals(btnHangPaiBack))
        {
            btnHangPaiBack.gameObject.SetActive(false);
            hangpaiCamera.gameObject.SetActive(false);
        }
        else if (btn.Equals(btnChaKan))
        {
            imgXiangQing.gameObject.SetActive(true);
        }
        else if (btn.Equals(btnXQBack))
        {
            imgXiangQing.gameObject.SetActive(false);
        }
        else if (btn.Equals(btnYuShe))
        {
            // Walks the grid children from last to first, so that recycling a child cannot shift
            // the indices still to be visited; only children with a VideoPlayerPC are recycled.
            for (int i = MonitorGridVideo.Instance.transform.childCount - 1; i >= 0; i--)//服务
            {
                Transform trans = MonitorGridVideo.Instance.transform.GetChild(i);//子物体
                if(trans.GetComponent<VideoPlayerPC>())
                {
                    ZENDENIAPool.Recycle(trans.gameObject, true);
                }
            }
            //获取预设好的camerid进行加载一键预设视频
            foreach (var monitervid in SaveDataLocal.Instance.saveData.listCameraIDYuShe)//一键预设组播信息
            {
                // Saved preset ids missing from VideoPlayerPC.dicMonitorID are skipped without
                // notice.
                if (VideoPlayerPC.dicMonitorID.ContainsKey(monitervid))//根据组播信息打开视频
                {
                    MonitorItemTip.openCamera(monitervid, VideoPlayerPC.dicMonitorID[monitervid]);
                }
            }
        }
        else if (btn.Equals(btnCloseFenYe))
        {
            imgFenYeNengHao.gameObject.SetActive(false);
        }
        else if (btn.Equals(btnCloseRight))
        {
            CloseRitht();
        }
        else if (btn.Equals(btnOpenRight))
        {
            OpenRight();
        }
    }
    /// <summary>
    /// Shrinks the right menu to zero width over 0.3 seconds and swaps the buttons so that only the
    /// open button shows; OpenRight reverses both steps.
    /// </summary>
    public void CloseRitht()//关掉右侧面板
    {
        objZhuYeTogs.transform.DOScaleX(0, 0.3f);
        btnOpenRight.gameObject.SetActive(true);
        btnCloseRight.gameObject.SetActive(false);
    }
    public void OpenRight()//打开右侧菜单
    {
        objZhuYeTogs.transform.DOScaleX(1, 0.3f);
        btnOpenRight.gameObject.SetActive(false);
        btnCloseRight.gameObject.SetActive(true);
    }

    /// <summary>
    /// isOn shows or hides the right toggle group and the energy panel together, and the details
    /// image is hidden in either case.
    /// </summary>
    public void CloseOther(bool isOn)
    {
        objRightTogs.gameObject.SetActive(isOn);
        imgFenYeNengHao.gameObject.SetActive(isOn);
        imgXiangQing.gameObject.SetActive(false);
    }
}
