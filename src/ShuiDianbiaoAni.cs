/*
 * On enable, turns its local Y rotation between 0 and 105 and hides its parent. With BiaoType 0
 * the parent named SB is hidden; with any other value the parent named DB is hidden.
 */
using UnityEngine;
using DG.Tweening;

public class ShuiDianbiaoAni : MonoBehaviour
{

    public static int BiaoType;

    void OnEnable()
    {
        ShuidianbiaomenMove();
        if(BiaoType == 0)
        {
            if(transform.parent.name == "SB")
            {
                transform.parent.gameObject.SetActive(false);
            }
        }
        else
        {
            if (transform.parent.name == "DB")
            {
                transform.parent.gameObject.SetActive(false);
            }
        }
    }

    /// <summary>
    /// 水电表动画
    /// </summary>
    public void ShuidianbiaomenMove()
    {

        // eulerAngles.y lies in 0..360, so any nonzero angle tweens to 0 and an angle of 0 tweens
        // to 105, over 1.5 seconds.
        float StratRoy = transform.localRotation.eulerAngles.y > 0 ? 0 : 105;
        transform.DOLocalRotate(new Vector3(transform.localRotation.eulerAngles.x, StratRoy, transform.localRotation.eulerAngles.z), 1.5f);
    }

}
