/*
 * Meter page with a realtime tab and an info tab, fixed readings chosen by
 * ShuiDianbiaoAni.BiaoType, a button to the statistics page and a button back to SceneMain.
 */
using UnityEngine;
using UnityEngine.UI;

public class DianBiaoPage : MonoBehaviour
{
    public Toggle togYunxing;
    public Toggle togBiaojuxingxi;
    public Button btnChaKan;
    public Button btnBack;
    public GameObject objShishiyunxinPage;
    public GameObject objBiaojuxinxiPage;
    public DianBiaoTongJiPage objTongjiPage;
    public Text txtDushu;
    public Text txtbiaojudushu;
    // Use this for initialization
    public void Start()
    {
        btnChaKan.onClick.AddListener(OnClickbtnChaKan);
        btnBack.onClick.AddListener(OnClickbtnBack);
        // Each listener ignores isOn and shows the page for its own index, 0 for realtime and 1
        // for info.
        togYunxing.onValueChanged.AddListener((isOn) =>
        {
            OnValueChangeTog(0);
        });
        togBiaojuxingxi.onValueChanged.AddListener((isOn) =>
        {
            OnValueChangeTog(1);
        });
        objShishiyunxinPage.gameObject.SetActive(true);
        objBiaojuxinxiPage.gameObject.SetActive(false);

		// BiaoType 0 shows the electricity texts in kWh; any other value shows the water texts.
		if (ShuiDianbiaoAni.BiaoType == 0) {
			txtDushu.text = "电表读数 4032.4 kWh";
		}
		else
		
		{
			txtDushu.text = "水表读数 3248.4 t";
		}

		if (ShuiDianbiaoAni.BiaoType == 0)
		{
			txtbiaojudushu.text = "4032.4 KWh";
		}
		else
		{
			txtbiaojudushu.text =  "3248.4 t";
		}
    }

    public void OnValueChangeTog(int index)
    {
        if (index == 0)
        {
            objShishiyunxinPage.gameObject.SetActive(true);
            objBiaojuxinxiPage.gameObject.SetActive(false);
        }
        else
        {
            objShishiyunxinPage.gameObject.SetActive(false);
            objBiaojuxinxiPage.gameObject.SetActive(true);
        }
    }

    public void OnClickbtnChaKan()
    {
        // Hides this page after showing the statistics page, so only one of the two is active.
        objTongjiPage.gameObject.SetActive(true);
        this.gameObject.SetActive(false);
    }

    public void OnClickbtnBack()
    {
        SceneLoading.OpenScene("SceneMain");
    }
}
