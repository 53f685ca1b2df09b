/*
 * Dialog that plays a VideoClip from Resources using activation data, copies the player's texture
 * to a RawImage once frames exist, and goes back from either close button.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Video;

/// <summary>
/// 视频对话框
/// </summary>
public class VideoDialog : UIDialogBase
{
    public Button btnClose;//按钮【退出场景】 
    public Button btnClose2;

    public VideoPlayer videoPlayer;
    public RawImage rawImage;

    public override void InitializeScene()
    {
        base.InitializeScene();
    }


    void Update()
    {
        // The RawImage stays hidden until the player has a texture, so no blank frame shows.
        if(videoPlayer.texture==null)
        {
            return;
        }
        rawImage.texture = videoPlayer.texture;
        rawImage.gameObject.SetActive (true);

    }

    public override void OnClick(Button btn)
    {
        base.OnClick(btn);
        if (btn.Equals(btnClose))
        {
            OnBackPressed();
        }
        else if (btn.Equals(btnClose2))
        {
            OnBackPressed();
        }
    }

    public override void OnSceneActivated(params object[] sceneData)
    {

        base.OnSceneActivated(sceneData);
        // Data order is clip path, looping flag, width, height; the size applies only when both
        // width and height are given, and a clip that fails to load leaves the player untouched.
        rawImage.gameObject.SetActive(false);       
        if (sceneData.Length != 0)
        {               //视频路径
            VideoClip clip = Resources.Load<VideoClip>(sceneData[0] as string);
            if(clip)
            {
                videoPlayer.clip = clip;
                videoPlayer.Play();
            }

        }
        if (sceneData.Length > 1)
        {
            videoPlayer.isLooping = (bool)sceneData[1];         //播放模式
        }
        else
        {
            videoPlayer.isLooping = false;
        } 
        if (sceneData.Length > 3)            // 显示尺寸
        {
            RectTransform rect = rawImage.GetComponent<RectTransform>();
            // The casts unbox, so width and height must be passed as int, not float.
            Vector2 v2 = new Vector2((int)sceneData[2], (int)sceneData[3]);
            rect.sizeDelta = v2;
        } 


    }

    public override void OnSceneDeactivated()
    {
        base.OnSceneDeactivated();

        // Stopping here halts playback when the dialog is closed.
        videoPlayer.Stop();
    }


}
