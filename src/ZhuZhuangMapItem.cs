/*
 * Shows the child text label while the pointer is over this element and hides it on exit; the text
 * is copied from strTxtData on each enter, so a change appears on the next hover.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ZhuZhuangMapItem : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler
{
    public Text txtData;
    public string strTxtData;
    public void Awake()
    {
        txtData = transform.Find("txtData").GetComponent<Text>();
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        txtData.gameObject.SetActive(true);
        txtData.text = strTxtData;
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        txtData.gameObject.SetActive(false);
    }

}
