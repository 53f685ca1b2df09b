/*
 * Turns and moves the Transform ca while on-screen buttons are held down. InitializeScene hooks
 * the press and release events of six buttons so that each one sets or clears its own flag. Update
 * reads those flags every frame and rotates ca about its local axes, or moves it along its own z
 * axis, scaled by rate and frame time. OnSceneActivated takes ca from the first scene argument,
 * and btnManYou snaps ca to a fixed z position and pitch.
 */
using UnityEngine.UI;
using UnityEngine;
public class CameraControlDialog : UIDialogBase
{
    /// <summary>
    /// 镜头控制器
    /// </summary>
    public Button btnRotateUp;
    public Button btnRotateDown;
    public Button btnRotateLeft;
    public Button btnRotateRight;
    public Button btnForward;
    public Button btnBackWard;

    /// <summary>
    /// Scales both speeds: rotation runs at rate * 30 degrees per second and movement at rate units
    /// per second along ca's local z axis.
    /// </summary>
    public float rate = 1;
    /// <summary>
    /// Each flag is true from a press to the matching release on its button. While it is set,
    /// Update acts on it every frame, so two held buttons combine.
    /// </summary>
    private bool isBtnRotateUpDown;
    private bool isBtnRotateDownDown;
    private bool isBtnRotateLeftDown;
    private bool isBtnRotateRightDown;
    private bool isBtnForwardDown;
    private bool isBtnBackWardDown;

    public Transform ca;
    public override void InitializeScene()
    {
        base.InitializeScene();
        EventTriggerListener.Get(btnRotateUp.gameObject).onDown += (GameObject go) =>
        {
            isBtnRotateUpDown = true;
        };
        EventTriggerListener.Get(btnRotateUp.gameObject).onUp += (GameObject go) =>
        {
            isBtnRotateUpDown = false;
        };
        EventTriggerListener.Get(btnRotateDown.gameObject).onDown += (GameObject go) =>
        {
            isBtnRotateDownDown = true;
        };
        EventTriggerListener.Get(btnRotateDown.gameObject).onUp += (GameObject go) =>
        {
            isBtnRotateDownDown = false;
        };
        EventTriggerListener.Get(btnRotateLeft.gameObject).onDown += (GameObject go) =>
        {
            isBtnRotateLeftDown = true;
        };
        EventTriggerListener.Get(btnRotateLeft.gameObject).onUp += (GameObject go) =>
        {
            isBtnRotateLeftDown = false;
        };
        EventTriggerListener.Get(btnRotateRight.gameObject).onDown += (GameObject go) =>
        {
            isBtnRotateRightDown = true;
        };
        EventTriggerListener.Get(btnRotateRight.gameObject).onUp += (GameObject go) =>
        {
            isBtnRotateRightDown = false;
        };
        EventTriggerListener.Get(btnForward.gameObject).onDown += (GameObject go) =>
        {
            isBtnForwardDown = true;
        };
        EventTriggerListener.Get(btnForward.gameObject).onUp += (GameObject go) =>
        {
            isBtnForwardDown = false;
        };
        EventTriggerListener.Get(btnBackWard.gameObject).onDown += (GameObject go) =>
        {
            isBtnBackWardDown = true;
        };
        EventTriggerListener.Get(btnBackWard.gameObject).onUp += (GameObject go) =>
        {
            isBtnBackWardDown = false;
        };
    }

    public override void OnSceneActivated(params object[] sceneData)
    {
        base.OnSceneActivated(sceneData);
        // With no arguments the method stops after the zendeniaShow call, and ca keeps whatever
        // value it already had.
        if (sceneData.Length < 1)
        {
            ZENDENIA.zendeniaShow(true, null);
            return;
        }
        // The as-cast leaves ca null when the first argument is not a Transform.
        ca = sceneData[0] as Transform;
    }
    public Button btnManYou;
    public override void OnClick(Button btn)
    {
        base.OnClick(btn);
        if (btn.Equals(btnManYou))
        {
            // Only z is overwritten, so ca keeps its x and y. The rotation is replaced outright
            // with -90 degrees about x.
            Vector3 pos = ca.position;
            pos.z = 23.5f;
            ca.position = pos;
            ca.rotation = Quaternion.Euler(new Vector3(-90, 0, 0));
        }

    }

    void Update()
    {
        if (isBtnRotateUpDown)
        {
            // Transform.Rotate with no space argument turns about ca's own axes. Example: at 60
            // frames per second with rate 1, each frame turns 1/60 * 30 = 0.5 degrees.
            ca.Rotate(Vector3.right, -Time.deltaTime * rate * 30);
        }
        if (isBtnRotateDownDown)
        {
            ca.Rotate(Vector3.right, Time.deltaTime * rate * 30);
        }
        if (isBtnRotateLeftDown)
        {
            ca.Rotate(Vector3.up, -Time.deltaTime * rate * 30);
        }
        if (isBtnRotateRightDown)
        {
            ca.Rotate(Vector3.up, Time.deltaTime * rate * 30);
        }
        if (isBtnForwardDown)
        {
            // Space.Self moves ca along its own facing direction, so forward motion follows the
            // current pitch and yaw.
            ca.Translate(0, 0, rate * Time.deltaTime, Space.Self);
        }
        if (isBtnBackWardDown)
        {
            ca.Translate(0, 0, -rate * Time.deltaTime, Space.Self);
        }
    }

}
