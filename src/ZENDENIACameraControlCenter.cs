/*
 * Orbit and zoom control added to a camera's own object by Create. Create stores the camera and
 * model and fixes posCenter, the point where the screen centre's ray meets the model's plane at
 * that moment. Each Update turns the wheel or a two-finger pinch into field-of-view steps. A left
 * drag becomes pitch and yaw: around posCenter for an ordinary camera, or in place when the
 * camera's transform is traModel itself, with pitch kept between fAngleCameraRotateXMin and
 * fAngleCameraRotateXMax. Auto-rotation turns the camera around traModel by one degree per second
 * and is paused by each drag.
 */
using UnityEngine;
//用构造函数创建的脚本需要继承mono，使用Create创建
public class ZENDENIACameraControlCenter : MonoBehaviour
{

    //旋转中心
    Camera cam;
    /// <summary>
    /// cam and traModel are set only in Create; a component added another way leaves them null.
    /// </summary>
    Transform traModel;

    //鼠标左键在物体平面上的移动速度比值
    public float fRate;
    public float fScrollMax;
    public float fScrollMin;
    /// <summary>
    /// These are pitch limits in degrees. A full-height drag changes pitch by their difference,
    /// which is 70 degrees with the defaults 15 and 85.
    /// </summary>
    public float fAngleCameraRotateXMin;
    public float fAngleCameraRotateXMax;
    public bool isAutoRotate = false;

    //左键按下
    bool isLeft = false;//左侧鼠标或左侧手势
    bool isRight = false;
    Vector3 posOneTouchLast = Vector3.zero;
    float fDoubleTouchDisLast = 0f;
    /// <summary>
    /// Fixed in Create and never updated, so orbits keep this pivot even after the camera has
    /// moved.
    /// </summary>
    Vector3 posCenter;
    //摄像机，旋转中心，鼠标拖动时的移动速度比，滚轮缩放速度比，卷滚缩放最大值，卷滚缩放最小值
    public static ZENDENIACameraControlCenter Create(Camera cam, Transform traModel,
        float fRate = 1f,
        float fScrollMax = 100f,
        float fScrollMin = 1f,
        float fAngleCameraRotateXMax = 85f,
        float fAngleCameraRotateXMin = 15f,
        bool isAutoRotate = false)
    {
        ZENDENIACameraControlCenter ccc = cam.gameObject.AddComponent<ZENDENIACameraControlCenter>();
        ccc.cam = cam;
        ccc.fRate = fRate;
        ccc.traModel = traModel;
        ccc.fScrollMax = fScrollMax;
        ccc.fScrollMin = fScrollMin;
        ccc.fAngleCameraRotateXMax = fAngleCameraRotateXMax;
        ccc.fAngleCameraRotateXMin = fAngleCameraRotateXMin;
        ccc.posCenter = ccc.getWorldPositionInObjPlaneWithScreenPosition(new Vector3(Screen.width / 2, Screen.height / 2, 0), traModel.position);
        ZENDENIA.getPropertyOriginal(cam, "fieldOfView");
        ZENDENIA.getPropertyOriginal(cam.transform, "position");
        ZENDENIA.getPropertyOriginal(cam.transform, "rotation");
        ccc.isAutoRotate = isAutoRotate;
        return ccc;
    }

    //更新
    void Update()
    {
        //触控板/鼠标操作
        if (Input.GetMouseButtonDown(0))
        {
            isLeft = true;
            posOneTouchLast = Input.mousePosition;
        }
        if (Input.GetMouseButtonUp(0))
        {
            isLeft = false;
            posOneTouchLast = Vector3.zero;
            fDoubleTouchDisLast = 0;
        }
        if (Input.GetMouseButtonDown(1))
        {
            isRight = true;
        }
        if (Input.GetMouseButtonUp(1))
        {
            isRight = false;
            fDoubleTouchDisLast = 0;
            posOneTouchLast = Vector3.zero;
        }
        //触控板匹配
        if (!Input.mouseScrollDelta.Equals(Vector2.zero))
        {
            // A wheel notch is one step, whatever the frame time: 2.5 degrees.
            OnScaleCamera(Input.mouseScrollDelta.y * 2.5f);
        }
        else
        {
            //缩放
            if (Input.touchCount == 2
                && (Input.GetTouch(0).phase == TouchPhase.Moved || Input.GetTouch(1).phase == TouchPhase.Moved))
            {
                fDoubleTouchDisCurrent = Vector2.Distance(Input.GetTouch(0).position, Input.GetTouch(1).position);
                float t = (fDoubleTouchDisLast - fDoubleTouchDisCurrent) * 0.1f;
                if (fDoubleTouchDisLast != 0f)
                {
                    // Scaling by Time.deltaTime * 60 makes the factor 1 at 60 frames per second. A
                    // 20-pixel spread then lowers the field of view by 2 * fRate degrees.
                    OnScaleCamera(t * Time.deltaTime * 60);//缩放摄像机
                }
                fDoubleTouchDisLast = fDoubleTouchDisCurrent;
            }
            else
            {
                // Dragging needs button 0 alone and a recorded start point; posOneTouchLast equal
                // to Vector3.zero means there is none.
                if (isLeft && !isRight && !posOneTouchLast.Equals(Vector3.zero))
                {
                    if (!Input.mousePosition.Equals(posOneTouchLast))
                    {
                        float fMoveY = (Input.mousePosition.y - posOneTouchLast.y);
                        // Equals on the camera's transform and traModel holds when they are the
                        // same object. In that case the camera turns in place through its Euler
                        // angles.
                        if (cam.transform.Equals(traModel))
                        {
                            Vector3 euler = cam.transform.rotation.eulerAngles;
                            float xCurrent = euler.x;
                            if (xCurrent >= 360 + fAngleCameraRotateXMin && xCurrent <= 360)
                            {
                                xCurrent = xCurrent - 360;
                            }
                            // Dragging up 100 pixels on a 1000-pixel screen lowers pitch by 100 /
                            // 1000 * (85 - 15) = 7 degrees with the default limits.
                            xCurrent -= fMoveY / Screen.height * (fAngleCameraRotateXMax - fAngleCameraRotateXMin);
                            // A step that would cross a limit leaves pitch unchanged and is only
                            // logged; yaw still applies.
                            if (fMoveY > 0 && xCurrent <= fAngleCameraRotateXMin)
                            {
                                Debug.Log(fMoveY + ":" + xCurrent);
                            }
                            else if (fMoveY < 0 && xCurrent >= fAngleCameraRotateXMax)
                            {
                                Debug.Log(fMoveY + ":" + xCurrent);
                            }
                            else
                            {
                                euler.x = xCurrent;
                            }

                            // A full-width drag turns yaw by 360 degrees, and dragging right
                            // increases it.
                            euler.y -= (posOneTouchLast.x - Input.mousePosition.x) / Screen.width * 360;
                            cam.transform.rotation = Quaternion.Euler(euler);
                        }
                        else
                        {
                            // The limits are tested on the pitch before this step. When Create
                            // made this component it sits on the camera's object, so
                            // transform.right is the camera's right axis.
                            if (!(cam.transform.rotation.eulerAngles.x <= fAngleCameraRotateXMin && fMoveY > 0))
                                if (!(cam.transform.rotation.eulerAngles.x >= fAngleCameraRotateXMax && fMoveY < 0))
                                    cam.transform.RotateAround(posCenter, transform.right
                                        , -fMoveY / Screen.height * (fAngleCameraRotateXMax - fAngleCameraRotateXMin));
                            // Dragging right turns the camera around posCenter by the same 360
                            // degrees per screen width.
                            cam.transform.RotateAround(posCenter, Vector3.up
                                    , -(posOneTouchLast.x - Input.mousePosition.x) / Screen.width * 360);
                        }
                        posOneTouchLast = Input.mousePosition;
                        if (isAutoRotate)
                        {
                            isAutoRotate = false;
                            // Each drag frame that finds auto-rotation on turns it off and hands
                            // ZENDENIA.DelayLoop a callback that turns it back on.
                            ZENDENIA.DelayLoop(1, 10, (index) =>
                             {
                                 isAutoRotate = true;
                             }
                            );
                        }
                    }
                }
            }
        }
        if (isAutoRotate)
        {
            cam.transform.RotateAround(traModel.position, Vector3.up, Time.deltaTime);
        }
    }
    /// <summary>
    /// 缩放，正数放大，负数缩小
    /// </summary>
    private void OnScaleCamera(float delta)
    {
        float size = cam.fieldOfView;
        size += delta * fRate;
        // Out-of-range steps are dropped, not clamped, so the field of view can stop short of
        // fScrollMax or fScrollMin.
        if (size <= fScrollMax && size >= fScrollMin)
        {
            cam.fieldOfView = size;
        }
    }
    //------------------以下是辅助方法
    //求取鼠标点在指定物体平面平行切面上的交点
    //获取物体平面屏幕坐标的世界坐标
    Vector3 getWorldPositionInObjPlaneWithScreenPosition(Vector3 pScreen, Vector3 pObj)
    {
        //求屏幕到平面：摄像机位置到物体所在平面位置上的射线
        Ray pScreenRay = cam.ScreenPointToRay(new Vector3(pScreen.x, pScreen.y));
        //摄像机位置到物体平面位置的射线长度
        float dis = (Vector3.Dot(traModel.position - cam.transform.position, traModel.up))
                            / (Vector3.Dot(pScreenRay.direction.normalized, traModel.up));//利用了摄像机到屏幕坐标的射线方向已标准化
        //射线从原点沿Ray方向射击长度 = dis 的距离 就是碰到物体平面的情况
        return dis * pScreenRay.direction.normalized + cam.transform.position;
    }
    /// <summary>
    ///  相对屏幕中心点 求两次观察点的D角度
    /// </summary>
    float getAngle_360(Vector2 from_, Vector2 to_)
    {
        //对边
        float dValue = from_.x - to_.x;
        //临边
        float tValue = from_.y - to_.y;
        //斜边
        float xValue = Mathf.Sqrt(Mathf.Pow(dValue, 2) + Mathf.Pow(tValue, 2));
        //夹角的cos值
        float cValue = Mathf.Acos(dValue / xValue);
        //夹角的Y值
        float angle = 180 / (Mathf.PI / cValue);
        // The result is the direction from to_ to from_ in degrees from the +x axis, ranging from
        // -180 to 180. From (10,0) to (0,0) gives 0.
        if (tValue < 0)
        {
            angle = -angle;
        }
        else if (tValue == 0 && dValue < 0)
        {
            angle = 180;
        }
        return angle;
    }
    //恢复至用户保存的初始状态
    public void revert()
    {
        // The saved field of view, position and rotation are applied at once, without tweening.
        cam.fieldOfView = (float)ZENDENIA.getPropertyOriginal(cam, "fieldOfView");
        cam.transform.position = (Vector3)ZENDENIA.getPropertyOriginal(cam.transform, "position");
        cam.transform.rotation = (Quaternion)ZENDENIA.getPropertyOriginal(cam.transform, "rotation");
    }
    /// <summary>
    /// This is the pinch distance measured in the current frame; Update copies it into
    /// fDoubleTouchDisLast for the next frame.
    /// </summary>
    float fDoubleTouchDisCurrent = 0;
    private void OnDisable()
    {
        // Update cannot see a button release while the component is disabled, so the flags are
        // cleared here.
        isLeft = false;
        isRight = false;
    }

}
