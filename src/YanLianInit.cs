using UnityEngine;
using UnityEngine.UI;

public class YanLianInit : MonoBehaviour
{
    public string path = "";
    public Button btnClose;
    void Awake()
    {
        // The drill video is read from StreamingAssets, which Unity ships with the build
        // unchanged.
        path = Application.streamingAssetsPath + "/yanxivideo.mp4";
        if (transform.GetComponent<VideoPlayerPC>())
        {
            transform.GetComponent<VideoPlayerPC>().strPath = path;
            //播放结束后进行之类的操作
            transform.GetComponent<VideoPlayerPC>().player.AddEndReachedEvent(() =>
            {
                // The object hides itself when playback ends, the same as pressing close.
                gameObject.SetActive(false);
            });
            transform.GetComponent<VideoPlayerPC>().player.AddPlayingEvent(() =>
            {
                //objLoading
                transform.GetComponent<VideoPlayerPC>().objLoading.SetActive(false);
            });
        }
    }

    private void Start()
    {
        if (btnClose!=null)
        {
            // Clearing first drops VideoPlayerPC's grid close on this shared button, which would
            // destroy this player (it is not pooled); here closing only hides it.
            btnClose.onClick.RemoveAllListeners();
            btnClose.onClick.AddListener(() =>
            {
                gameObject.SetActive(false);
            });
        }
    }
}
