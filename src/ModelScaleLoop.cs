/*
 * Repeats a DOTween scale tween on its transform, timed by its own counter rather than DOTween
 * loops. Start multiplies the scale by startScale, stores the result as the restart pose and
 * tweens to a uniform endScale. Update then starts a new tween every doTime + loopTime seconds
 * until currentNum passes loopNumber.
 */
using UnityEngine;
using DG.Tweening;

public class ModelScaleLoop : MonoBehaviour
{
    public float startScale = 1.0f;
    public float endScale   = 2f;
    public float doTime     = 2f;

    public float loopTime   = 2f;

    public int loopNumber   = 1;

    public DG.Tweening.LoopType loopType = DG.Tweening.LoopType.Yoyo;

    public float sTime;

    float yoyoScale;

    Vector3 vStartScale;

    int currentNum;
    // Start is called before the first frame update
    void Start()
    {
        transform.localScale *= startScale;
        vStartScale = transform.localScale;
        transform.DOScale(endScale, doTime);
    }

    // Update is called once per frame
    void Update()
    {
        if(loopNumber > 0)
        {
            // A loopNumber of zero or less means no limit; otherwise the tween reruns while
            // currentNum <= loopNumber, so loopNumber 1 gives two extra runs.
            if(currentNum > loopNumber)
            {
                return;
            }
        }
        if (loopType == DG.Tweening.LoopType.Restart)
        {
            sTime += Time.deltaTime;
            if (sTime >= (loopTime + doTime))
            {
                sTime = 0;
                transform.localScale = vStartScale;
                transform.DOScale(endScale, doTime);
                currentNum ++;
            }
        }
        else if (loopType == DG.Tweening.LoopType.Yoyo)
        {
            sTime += Time.deltaTime;
            if (sTime >= (loopTime + doTime))
            {
                sTime = 0;
                // Unless endScale is 0, yoyoScale starts at 0, so the first switch targets
                // endScale, which the Start tween already reached; later switches alternate with
                // startScale.
                yoyoScale = yoyoScale == endScale ? startScale : endScale;
                transform.DOScale(yoyoScale, doTime);
                currentNum++;
            }
        }
        else
        {
            sTime += Time.deltaTime;
            if (sTime >= (loopTime + doTime))
            {
                sTime = 0;
                transform.localScale = vStartScale;
                transform.DOScale(endScale, doTime);
                currentNum++;
            }
        }
    }
}
