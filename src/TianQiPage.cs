/*
 * Awake finds the text and image children under bg, and SetTianqiUp then writes formatted strings
 * into them.
 */
using UnityEngine;
using UnityEngine.UI;
public class TianQiPage : MonoBehaviour
{
    public Text  txtChengshi;
    public Text  txtWendu;
    public Text  txtKongqi;
    public Text  txtRiqi;
    public Text  txtFengli;
    public Text  txtFengxiang;
    public Image imgTianqi;
    public Text txtTianqi;

    /// <summary>
    /// These paths override any inspector references; Find returns null for a missing child, and
    /// calling GetComponent on that null throws, so the hierarchy must match.
    /// </summary>
    public void Awake()
    {
        txtChengshi =   transform.Find("bg/txtChengshi").           GetComponent<Text>();
        txtWendu =      transform.Find("bg/txtWendu").              GetComponent<Text>();
        txtKongqi =     transform.Find("bg/txtKongqi").             GetComponent<Text>();
        txtRiqi =       transform.Find("bg/txtRiqi").               GetComponent<Text>();
        txtFengli =     transform.Find("bg/txtFengli").             GetComponent<Text>();
        txtFengxiang =  transform.Find("bg/txtFengxiang").          GetComponent<Text>();
        imgTianqi =     transform.Find("bg/imgTianqi").             GetComponent<Image>();
        txtTianqi =     transform.Find("bg/imgTianqi/txtTianqi").   GetComponent<Text>();
    }

    /// <summary>
    /// Must run after Awake; imgTianqi's image itself is not changed here.
    /// </summary>
    public void SetTianqiUp(string chengshi, string wendu, string kongqi,string riqi, string fengli,string fengxiang,string tianqi)
    {
        txtChengshi.text = chengshi;
        txtWendu.text = wendu + "℃";
        txtKongqi.text = "空气质量 " + kongqi;
        // Keeps only the text before the first space, so "a b" gives "a"; a string without spaces
        // is kept whole.
        txtRiqi.text = riqi.Split(' ')[0];
        txtFengli.text = "风力 " + fengli;
        txtFengxiang.text = "风向 " + fengxiang;
        txtTianqi.text = tianqi;
    }
}
