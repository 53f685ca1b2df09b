/*
 * Builds a randomly filled four-level usage tree and draws it as a bar chart on a Unity UI page.
 * Start first fills the static dianBiaoTotelData. Init then sets the selected date fields, the
 * unit string and the close button, and the chart is drawn at the RI level. The three toggles
 * later redraw it at the NIAN, YUE or RI level. SetUpDianbiaoUI takes the tree and the labels as
 * arguments. It scales every bar and every axis label against a maximum value that it rounds up.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class DianBiaoTongJiPage : MonoBehaviour
{

    /// <summary>
    /// Root of the tree: a display title plus one DianBiaoNian per string key.
    /// </summary>
    public class DianBiaoTotel
    {
        public string                           dianbiaoName;
        /// <summary>
        /// SetDianbiaoData creates the keys with (2020 - i).ToString(), so lookups must use the
        /// same plain decimal form, as intNian.ToString() does.
        /// </summary>
        public Dictionary<string, DianBiaoNian> dicDianbiaoDataNian;
        public DianBiaoTotel()
        {
            dianbiaoName        = "";
            dicDianbiaoDataNian = new Dictionary<string, DianBiaoNian>();
        }
    }
    /// <summary>
    /// Static, so every instance shares one tree, and each SetDianbiaoData call replaces it for all
    /// of them.
    /// </summary>
    public static DianBiaoTotel dianBiaoTotelData;

    /// <summary>
    /// Holds 12 DianBiaoYue entries once filled; unlike the lower levels it keeps no running sum of
    /// its children.
    /// </summary>
    public class DianBiaoNian
    {
        public int                  intListYueCount;
        public List<DianBiaoYue>    listDianbiaoYue;

        public DianBiaoNian()
        {
            listDianbiaoYue = new List<DianBiaoYue>();
        }
    }

    /// <summary>
    /// Holds 30 DianBiaoRi; dianbiaoYueTotel is the sum of their dianbiaoRiTotel values,
    /// accumulated as each one is added.
    /// </summary>
    public class DianBiaoYue
    {
        public int                  dianbiaoYueTotel;
        public int                  intListRiCount;
        public List<DianBiaoRi>     listDianbiaoRi;

        public DianBiaoYue()
        {
            dianbiaoYueTotel = 0;
            listDianbiaoRi = new List<DianBiaoRi>();
        }
    }

    /// <summary>
    /// Holds 24 DianBiaoShi; dianbiaoRiTotel sums their values, so it ranges from 0 to 24 * 499 =
    /// 11976.
    /// </summary>
    public class DianBiaoRi
    {
        public int                  dianbiaoRiTotel;
        public int                  intListShiCount;
        public List<DianBiaoShi>    listDianbiaoShi;

        public DianBiaoRi()
        {
            dianbiaoRiTotel = 0;
            listDianbiaoShi = new List<DianBiaoShi>();
        }
    }

    /// <summary>
    /// Leaf value, drawn from 0 to 499 inclusive by SetDianbiaoData.
    /// </summary>
    public class DianBiaoShi
    {
        public int  dianbiaoShiTotel;
    }


    /// <summary>
    /// Parent of the generated bars; its RectTransform width is divided evenly among them.
    /// </summary>
    public GameObject   objHengzhou;
    /// <summary>
    /// Its children are the axis labels, filled from the last child back to the first.
    /// </summary>
    public GameObject   objZongzhou;
    public Text         txtBiaoming;
    public Text         txtDanwei;
    public Text         txtHengzhouDanwei;
    public Text         txtNianFen;
    public Toggle       togNian;
    public Toggle       togYue;
    public Toggle       togRi;
    public Button       btnClose;

    public DianBiaoPage objdianbiaoPage;


    /// <summary>
    /// intNian becomes the dictionary key; intYue and intRi are used as zero-based list indexes.
    /// </summary>
    public int intNian;
    public int intYue;
    public int intRi;

    /// <summary>
    /// Unit text chosen in Init from ShuiDianbiaoAni.BiaoType; it is null until Init runs.
    /// </summary>
    string              strDanwei;
    /// <summary>
    /// NIAN charts the 12 entries of one DianBiaoNian, YUE the 30 of one DianBiaoYue, and RI the 24
    /// of one DianBiaoRi.
    /// </summary>
    public enum RIQITOGENUM
    {
        NIAN,
        YUE,
        RI
    }

    /// <summary>
    /// Rebuilds the static tree with 10 * 12 * 30 * 24 = 86400 random leaves, adding each finished
    /// child's sum into its parent.
    /// </summary>
    public void SetDianbiaoData()
    {
        dianBiaoTotelData = new DianBiaoTotel();
        // BiaoType 0 selects the first title and any other value the second, the same split Init
        // uses for the unit.
        if (ShuiDianbiaoAni.BiaoType == 0)
        {
            dianBiaoTotelData.dianbiaoName = "9楼用电量统计表-9JAL2";
        }
        else
        {
            dianBiaoTotelData.dianbiaoName = "9楼用水量统计表-7GOS2";
        }
        // For i = 0..9 the keys run from "2020" down to "2011"; Dictionary.Add throws on a
        // duplicate key, so each i must give a distinct key.
        for (int i = 0; i < 10; i++)
        {
            //年份
            DianBiaoNian dianbiaoNian = new DianBiaoNian();
            for (int j = 0; j < 12; j++)
            {
                DianBiaoYue dianbiaoYue = new DianBiaoYue();
                for (int k = 0; k < 30; k++)
                {
                    DianBiaoRi dianbiaoRi = new DianBiaoRi();
                    for (int m = 0; m < 24; m++)
                    {
                        DianBiaoShi dianbiaoShi = new DianBiaoShi();
                        dianbiaoShi.dianbiaoShiTotel = Random.Range(0, 500);
                        dianbiaoRi.listDianbiaoShi.Add(dianbiaoShi);
                        // The sum grows with each Add, so once the loop ends it equals the total
                        // of listDianbiaoShi.
                        dianbiaoRi.dianbiaoRiTotel += dianbiaoShi.dianbiaoShiTotel;
                    }
                    dianbiaoYue.listDianbiaoRi.Add(dianbiaoRi);
                    // Added only after all 24 leaves are summed, so the month total includes the
                    // whole day.
                    dianbiaoYue.dianbiaoYueTotel += dianbiaoRi.dianbiaoRiTotel;
                }

                dianbiaoNian.listDianbiaoYue.Add(dianbiaoYue);
            }

            dianBiaoTotelData.dicDianbiaoDataNian.Add((2020 - i).ToString(), dianbiaoNian);
        }
    }

    /// <summary>
    /// The order matters: the tree and strDanwei must exist before the first draw, which uses the
    /// date that Init sets.
    /// </summary>
    void Start()
    {
        SetDianbiaoData();
        Init();
        SetUpDianbiaoUI(dianBiaoTotelData, strDanwei, "时", intNian.ToString(), intYue, intRi, dianBiaoTotelData.dianbiaoName, RIQITOGENUM.RI);

        // Only the switch to on redraws, so turning a toggle off triggers no draw.
        togNian.onValueChanged.AddListener(delegate
        {
            if (togNian.isOn)
            {
                OnValueChangetoRiqi(RIQITOGENUM.NIAN);
            }
        });

        togYue.onValueChanged.AddListener(delegate
        {
            if (togYue.isOn)
            {
                OnValueChangetoRiqi(RIQITOGENUM.YUE);
            }
        });

        togRi.onValueChanged.AddListener(delegate
        {
            if (togRi.isOn)
            {
                OnValueChangetoRiqi(RIQITOGENUM.RI);
            }
        });
    }

    /// <summary>
    /// Sets the default selection (key "2020", indexes 5 and 8), hooks the close button and picks
    /// the unit.
    /// </summary>
    public void Init()
    {
        intNian = 2020;
        intYue  = 5;
        intRi   = 8;

        // Hides this page and shows objdianbiaoPage; each Init call adds one more listener.
        btnClose.onClick.AddListener(delegate
        {
            gameObject.SetActive(false);
            objdianbiaoPage.gameObject.SetActive(true);
        });

        if (ShuiDianbiaoAni.BiaoType == 0)
        {
            strDanwei = "kWh";
        }
        else
        {
            strDanwei = "吨";
        }
    }

    /// <summary>
    /// 切换日期
    /// </summary>
    /// <param name="RIQIENUM"></param>
    public void OnValueChangetoRiqi(RIQITOGENUM RIQIENUM)
    {
        // Each case passes the axis label for its level and the current intNian, intYue and intRi;
        // the default case draws nothing.
        switch (RIQIENUM)
        {
            case RIQITOGENUM.NIAN:
                SetUpDianbiaoUI(dianBiaoTotelData, strDanwei, "月", intNian.ToString(), intYue, intRi, dianBiaoTotelData.dianbiaoName, RIQITOGENUM.NIAN);
                break;
            case RIQITOGENUM.YUE:
                SetUpDianbiaoUI(dianBiaoTotelData, strDanwei, "日", intNian.ToString(), intYue, intRi, dianBiaoTotelData.dianbiaoName, RIQITOGENUM.YUE);
                break;
            case RIQITOGENUM.RI:
                SetUpDianbiaoUI(dianBiaoTotelData, strDanwei, "时", intNian.ToString(), intYue, intRi, dianBiaoTotelData.dianbiaoName, RIQITOGENUM.RI);
                break;
            default:
                break;
        }
    }

    /// <param name="dianBiaoTotelData">数据源</param>
    public void SetUpDianbiaoUI(DianBiaoTotel dianBiaoTotelData, string danwei, string danweihengzhou, string nianfen, int yuefen, int tian, string biaoming, RIQITOGENUM riqiEnum)
    {
        // The header texts come from the arguments, not the fields, so the caller decides the
        // title, the unit and the year label.
        txtBiaoming.text = biaoming;
        txtDanwei.text = danwei;
        txtHengzhouDanwei.text = danweihengzhou;
        txtNianFen.text = nianfen;

        ZENDENIAPool.RecycleChilds(objHengzhou);

        // listYueFen holds only the indexes 0..n-1, and its Count sets how many bars are made;
        // listShuJu holds the matching values.
        List<int> listYueFen = new List<int>();
        List<int> listShuJu = new List<int>();

        // Tracks the largest value and is then rounded up to become the chart's top.
        float fltTotel = 0;

        if (riqiEnum == RIQITOGENUM.NIAN)
        {
            // The indexer throws KeyNotFoundException if nianfen is not one of the generated keys.
            DianBiaoNian dianBiaoNian = dianBiaoTotelData.dicDianbiaoDataNian[nianfen];

            for (int j = 0; j < dianBiaoNian.listDianbiaoYue.Count; j++)
            {
                listYueFen.Add(j);
                listShuJu.Add(dianBiaoNian.listDianbiaoYue[j].dianbiaoYueTotel);
                fltTotel = fltTotel > dianBiaoNian.listDianbiaoYue[j].dianbiaoYueTotel ? fltTotel : dianBiaoNian.listDianbiaoYue[j].dianbiaoYueTotel;
            }
            // The rounding step is the largest power of ten below the maximum, from 100 up to
            // 100000; a maximum of 8423 gives a margin of 1000 and a top of 9000.
            int margin = 0;
            if (fltTotel > 100000)
            {
                margin = 100000;
            }
            else if (fltTotel > 10000)
            {
                margin = 10000;
            }
            else if (fltTotel > 1000)
            {
                margin = 1000;
            }
            else if (fltTotel > 100)
            {
                margin = 100;
            }
            fltTotel = Mathf.Ceil(fltTotel / margin) * margin;
        }
        else if (riqiEnum == RIQITOGENUM.YUE)
        {
            DianBiaoNian dianBiaoNian   = dianBiaoTotelData.dicDianbiaoDataNian[nianfen];
            // yuefen is a zero-based index into 12 entries, so valid values are 0 to 11.
            DianBiaoYue dianbiaoYue     = dianBiaoNian.listDianbiaoYue[yuefen];

            for (int j = 0; j < dianbiaoYue.listDianbiaoRi.Count; j++)
            {
                listYueFen.Add(j);
                listShuJu.Add(dianbiaoYue.listDianbiaoRi[j].dianbiaoRiTotel);
                fltTotel = fltTotel > dianbiaoYue.listDianbiaoRi[j].dianbiaoRiTotel ? fltTotel : dianbiaoYue.listDianbiaoRi[j].dianbiaoRiTotel;
            }

            int margin = 0;
            if (fltTotel > 100000)
            {
                margin = 100000;
            }
            else if (fltTotel > 10000)
            {
                margin = 10000;
            }
            else if (fltTotel > 1000)
            {
                margin = 1000;
            }
            else if (fltTotel > 100)
            {
                margin = 100;
            }
            fltTotel = Mathf.Ceil(fltTotel / margin) * margin;
        }
        else if (riqiEnum == RIQITOGENUM.RI)
        {
            DianBiaoNian dianBiaoNian   = dianBiaoTotelData.dicDianbiaoDataNian[nianfen];
            DianBiaoYue dianbiaoyue     = dianBiaoNian.listDianbiaoYue[yuefen];

            // tian indexes the 30 DianBiaoRi, so valid values are 0 to 29; a maximum of 437 here
            // rounds with a margin of 100 to a top of 500.
            DianBiaoRi dianbiaoShi      = dianbiaoyue.listDianbiaoRi[tian];
            for (int j = 0; j < dianbiaoShi.listDianbiaoShi.Count; j++)
            {
                listYueFen.Add(j);
                listShuJu.Add(dianbiaoShi.listDianbiaoShi[j].dianbiaoShiTotel);
                fltTotel = fltTotel > dianbiaoShi.listDianbiaoShi[j].dianbiaoShiTotel ? fltTotel : dianbiaoShi.listDianbiaoShi[j].dianbiaoShiTotel;
            }
            int margin = 0;
            if (fltTotel > 100000)
            {
                margin = 100000;
            }
            else if (fltTotel > 10000)
            {
                margin = 10000;
            }
            else if (fltTotel > 1000)
            {
                margin = 1000;
            }
            else if (fltTotel > 100)
            {
                margin = 100;
            }
            fltTotel = Mathf.Ceil(fltTotel / margin) * margin;
        }

        for (int i = 0; i < listYueFen.Count; i++)
        {
            // Each bar is created from the ZhuZhuangMapItem prefab under objHengzhou, and its Text
            // shows the zero-based index.
            GameObject item = ZENDENIAPool.Create("Prefabs/ZhuZhuangMapItem", objHengzhou.transform, true);
            item.GetComponent<Text>().text = i.ToString();

            // changdu is half of each slot's width: the item fills the slot and the inner bar half
            // of it, so a width of 600 with 12 bars gives slots of 50 and bars 25 wide.
            float changdu = (objHengzhou.GetComponent<RectTransform>().sizeDelta.x / listYueFen.Count) / 2;
            // The int is divided by a float, so nothing is truncated; a value of 4500 against a
            // top of 9000 gives a height of 145.
            float gaodu = (listShuJu[i] / fltTotel) * 290.0f;

            item.GetComponent<RectTransform>().sizeDelta = new Vector2(changdu * 2, 53.2f);
            item.transform.GetChild(0).GetComponent<RectTransform>().sizeDelta = new Vector2(changdu, gaodu);
            // The raw value string goes to the ZhuZhuangMapItem on the child named Image.
            item.transform.Find("Image").GetComponent<ZhuZhuangMapItem>().strTxtData = listShuJu[i].ToString();
        }

        // The last child shows 0 and each earlier child adds fltTotel / 5; with six children and a
        // top of 9000 they read 0, 1800, up to 9000.
        for (int i = 0; i < objZongzhou.transform.childCount; i++)
        {
            objZongzhou.transform.GetChild(objZongzhou.transform.childCount - 1 - i).GetComponent<Text>().text = (i * (fltTotel / 5)).ToString();
        }

    }

    // Update is called once per frame
    void Update()
    {

    }

    private void OnDestroy()
    {
        
    }
}
