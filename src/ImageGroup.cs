/*
 * Plays mySprites as a timed frame animation on _image while state is PLAYING. After the last
 * repeat it resets to the first frame and returns the object to its pool.
 */
using UnityEngine;
using UnityEngine.UI;

public class ImageGroup : MonoBehaviour
{
    public Sprite[] mySprites = null;
    public STATE state = STATE.WAIT;
    private int index = 0;
    private float waitTime = 0;
    public float timeAll = 0;
    public Image _image = null;
    public int iRepeatCountTotal;//循环次数

    // Update is called once per frame
    void Update()
    {

        try
        {
            // With no sprites the state becomes END, so ChangeImage takes its reset branch and
            // recycles the object.
            if (mySprites == null || mySprites.Length == 0)
            {
                state = STATE.END;
                ChangeImage(index);
                return;
            }

            if (state == STATE.WAIT)
            {

                return;

            }

            // Index 0 with no elapsed time marks the start of a run, so that frame is shown at
            // once.
            if (index == 0 && waitTime == 0)
            {

                ChangeImage(index);

                waitTime += Time.deltaTime;

                return;
            }
            else
            {

                // Each frame lasts timeAll divided by the sprite count: 4 sprites with timeAll 1
                // change every 0.25 s.
                waitTime += Time.deltaTime;

                //开始播放
                if (waitTime >= timeAll / mySprites.Length)
                {
                    ChangeImage(++index);
                    waitTime = 0;
                }

            }


        }
        catch (System.Exception ex)
        {
            ZENDENIA.zendeniaShow();
        }



    }

    private void ChangeImage(int indexNow)
    {

        if (state == STATE.WAIT)
        {
            return;
        }
        else if (state == STATE.PLAYING && indexNow < mySprites.Length * iRepeatCountTotal)//改为循环次数
        {
            // The index counts across repeats and the modulo maps it to a sprite: 4 sprites and 2
            // repeats show indices 0 to 7, and index 8 resets.
            _image.sprite = mySprites[indexNow % mySprites.Length];
            _image.SetNativeSize();
        }
        else
        {
            state = STATE.WAIT;
            if (mySprites != null && mySprites.Length != 0)
            {
                _image.sprite = mySprites[0];
                _image.SetNativeSize();
            }
            index = 0;
            waitTime = 0;
            ZENDENIAPool.Recycle(gameObject);
        }

    }

    public enum STATE
    {
        WAIT,//等待播放
        PLAYING,//正在播放
        END,//结束，状态

    }

}
