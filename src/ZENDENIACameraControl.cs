/*
 * Orbit, pan and zoom control for a camera, added to the camera's own object by Create. Each
 * Update first tracks the mouse buttons, then stops early if the selected UI object sits inside a
 * ScrollRect. Otherwise the wheel or a two-finger pinch changes the field of view, and a pinch
 * that twists past ROTATE_ANGLE_BEGIN degrees rotates instead. A left drag pans over the model's
 * plane inside bound, and a right drag turns the camera around the point under the screen centre.
 * While objFirstPerson is set, the camera copies that object's pose each frame, and the next zoom
 * input calls revert and clears it.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine.EventSystems;

//用构造函数创建的脚本需要继承mono，使用Create创建
public class ZENDENIACameraControl : MonoBehaviour
{
    public bool isAutoRotate = false;
    //旋转中心
    public Camera cam;
    public Transform traModel;
    //左键按下
    bool isLeft = false;//左侧鼠标或左侧手势
    bool isRight = false;
    Vector3 posOneTouchLast = Vector3.zero;
    float fDoubleTouchDisLast = 0f;
    float fDoubleTouchDisCurrent = 0f;
    bool isRotate = false;
    float fDoubleTouchRotateAngleLast = 0f;
    /// <summary>
    /// Degrees a two-finger gesture must twist away from angleBegin before it switches from zooming
    /// to rotating.
    /// </summary>
    public float ROTATE_ANGLE_BEGIN = 15f;
    float angleBegin = 0f;
    //鼠标右键按下控制物体旋转
    float angleLastMouseRotate = 0f;
    //鼠标左键在物体平面上的移动速度比值
    public float fRate = 1f;
    public float fScrollMax = 70f;
    public float fScrollMin = 1f;
    /// <summary>
    /// Default box centred on the origin, 1,000,000 units on each side, which OnMove keeps the
    /// camera inside.
    /// </summary>
    public Bounds bound =
        new Bounds(Vector3.zero, new Vector3(1000000, 1000000, 1000000));
    // 第一人称
    public GameObject objFirstPerson;
    // 创建
    //摄像机，旋转中心，鼠标拖动时的移动速度比，滚轮缩放速度比，卷滚缩放最大值，卷滚缩放最小值
    public static ZENDENIACameraControl Create(Camera cam, Transform traModel,Bounds bound,
        float ROTATE_ANGLE_BEGIN = 15f,
        float fRate = 1f,
        float fScrollMax = 100f,
        float fScrollMin = 1f,
        bool isAutoRotate = false)
    {
        // The component lives on the camera's own object. The fields set here are already filled
        // when Start calls init, so its fallbacks do not replace them.
        ZENDENIACameraControl ccc = cam.gameObject.AddComponent<ZENDENIACameraControl>();
        ccc.bound = bound;
        ccc.cam = cam;
        //开始旋转的角度值
        ccc.ROTATE_ANGLE_BEGIN = ROTATE_ANGLE_BEGIN;
        ccc.fRate = fRate;
        ccc.traModel = traModel;
        ccc.fScrollMax = fScrollMax;
        ccc.fScrollMin = fScrollMin;
        // The results are discarded here; revert later reads these same three keys and casts them
        // to float, Vector3 and Quaternion.
        ZENDENIA.getPropertyOriginal(cam, "fieldOfView");
        ZENDENIA.getPropertyOriginal(cam.transform, "position");
        ZENDENIA.getPropertyOriginal(cam.transform, "rotation");
        ccc.isAutoRotate = isAutoRotate;
        return ccc;
    }

    void Start()
    {
        init();
    }

    public virtual void init()
    {
        // Falls back to Camera.main and to an object named Model. When neither exists, only a
        // warning is logged and the field stays null.
        if (cam == null)
        {
            if (Camera.main != null)
            {
                cam = Camera.main;
            }
            else
            {
                Debug.LogWarning("Camera == null");
            }
        }
        if (traModel == null)
        {
            if (GameObject.Find("Model"))
            {
                traModel = GameObject.Find("Model").transform;
            }
            else
            {
                Debug.LogWarning("traModel == null");
            }
        }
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
        // Releasing a button clears every gesture reference, so the next drag, pinch or twist
        // starts from a fresh first frame instead of jumping from stale values.
        if (Input.GetMouseButtonUp(0))
        {
            isLeft = false;
            posOneTouchLast = Vector3.zero;
            fDoubleTouchDisLast = 0;
            fDoubleTouchRotateAngleLast = 0;
            isRotate = false;
            angleBegin = 0;
            angleLastMouseRotate = 0;
        }
        if (Input.GetMouseButtonDown(1))
        {
            isRight = true;
            // Button 1 pressed while two fingers are down also takes their angle as the twist
            // reference.
            if (Input.touchCount == 2)
            {
                angleBegin = getAngle_360(Input.GetTouch(1).position, Input.GetTouch(0).position);
            }
            angleLastMouseRotate = 0;
        }
        if (Input.GetMouseButtonUp(1))
        {
            isRight = false;
            fDoubleTouchDisLast = 0;
            posOneTouchLast = Vector3.zero;
            fDoubleTouchRotateAngleLast = 0;
            isRotate = false;
            angleBegin = 0;
            angleLastMouseRotate = 0;
        }
        // The button state above is updated before this return, so a release made over a scroll
        // list is not lost.
        if (
            EventSystem.current != null && EventSystem.current.currentSelectedGameObject != null && EventSystem.current.pixelDragThreshold > 0
            && EventSystem.current.currentSelectedGameObject.GetComponentInParent<UnityEngine.UI.ScrollRect>() != null)
        {
            return;
        }

        if (objFirstPerson)
        {
            // The pose is copied every frame, so first person keeps the camera on the object even
            // while it moves.
            cam.transform.position = objFirstPerson.transform.position;
            cam.transform.rotation = objFirstPerson.transform.rotation;
        }
        //触控板匹配
        if (!Input.mouseScrollDelta.Equals(Vector2.zero))
        {
            // Wheel input takes priority; the pinch, drag and right-button branches run only in
            // frames without scrolling.
            OnScaleCamera(Input.GetAxis("Mouse ScrollWheel") * 10);
        }
        else
        {
            //缩放
            if (Input.touchCount == 2
                && (Input.GetTouch(0).phase == TouchPhase.Moved || Input.GetTouch(1).phase == TouchPhase.Moved))
            {
                fDoubleTouchDisCurrent = Vector2.Distance(Input.GetTouch(0).position, Input.GetTouch(1).position);
                // Spreading the fingers from 200 to 220 pixels gives t = (200 - 220) * 0.1 = -2,
                // so the field of view drops by 2 * fRate degrees.
                float t = (fDoubleTouchDisLast - fDoubleTouchDisCurrent) * 0.1f;
                if (!isRotate)
                {
                    // The first pinch frame takes the fingers' angle as the twist reference, since
                    // a second touch does not press mouse button 1.
                    if (fDoubleTouchDisLast == 0f)
                    {
                        angleBegin = getAngle_360(Input.GetTouch(1).position, Input.GetTouch(0).position);
                    }
                    //开始旋转
                    if (Mathf.Abs(getAngle_360(Input.GetTouch(1).position, Input.GetTouch(0).position) - angleBegin) > ROTATE_ANGLE_BEGIN)
                    {
                        // Once isRotate is set, the pinch keeps rotating without zooming until a
                        // mouse-button release resets it.
                        isRotate = true;
                    }
                    else
                    {
                        //缩放
                        if (fDoubleTouchDisLast != 0f)
                        {
                            OnScaleCamera(t);//缩放摄像机
                        }
                        // The distance is stored on every zoom frame. On the first pinch frame the
                        // previous value is still 0, so nothing is scaled.
                        fDoubleTouchDisLast = fDoubleTouchDisCurrent;
                    }
                }
                else if (objFirstPerson == null)
                {
                    //旋转
                    float angle = getAngle_360(Input.GetTouch(1).position, Input.GetTouch(0).position);
                    // Zero marks that there is no previous twist angle, so the first rotating
                    // frame only records one.
                    if (fDoubleTouchRotateAngleLast != 0)
                    {
                        // The pivot is where the screen centre's ray meets the model's plane.
                        Vector3 posWorld =
                            getWorldPositionInObjPlaneWithScreenPosition(new Vector3(Screen.width / 2, Screen.height / 2, 0), traModel.position);
                        OnRotateAround(posWorld, angle - fDoubleTouchRotateAngleLast);
                    }
                    fDoubleTouchRotateAngleLast = angle;
                }
            }
            else if (isLeft && isRight == false)
            {
                if (objFirstPerson == null && !posOneTouchLast.Equals(Vector3.zero))
                {
                    //如果移动
                    if (!Input.mousePosition.Equals(posOneTouchLast))
                    {
                        Vector3 pObj1 = getWorldPositionInObjPlaneWithScreenPosition(posOneTouchLast, traModel.position);
                        Vector3 pObj11 = getWorldPositionInObjPlaneWithScreenPosition(posOneTouchLast, pObj1);
                        Vector3 pObj2 = getWorldPositionInObjPlaneWithScreenPosition(Input.mousePosition, traModel.position);
                        Vector3 pObj22 = getWorldPositionInObjPlaneWithScreenPosition(Input.mousePosition, pObj2);
                        // The camera moves by the old ground point minus the new one, with y
                        // dropped, which keeps the grabbed point under the cursor. If that point
                        // moved from (0,0,0) to (2,0,1), the camera shifts by (-2,0,-1).
                        Vector3 posMov =
                            new Vector3(pObj11.x - pObj22.x, 0, pObj11.z - pObj22.z);
                        OnMove(posMov);
                        posOneTouchLast = Input.mousePosition;
                        if (isAutoRotate)
                        {
                            // Dragging turns auto-rotation off and hands ZENDENIA.DelayLoop a
                            // callback that turns it back on.
                            isAutoRotate = false;
                            ZENDENIA.DelayLoop(1, 60, (index) =>
                            {
                                isAutoRotate = true;
                            }
                            );
                        }
                    }
                }
            }
            //右键进行想x，z轴的旋转
            else if (objFirstPerson == null && isLeft == false && isRight == true)
            {
                // This is the angle of the cursor around the screen centre; its change since the
                // last frame is the turn applied.
                float angle = getAngle_360(Input.mousePosition, new Vector2(Screen.width / 2, Screen.height / 2));
                if (angleLastMouseRotate != 0)
                {
                    Vector3 posWorld =
                    getWorldPositionInObjPlaneWithScreenPosition(new Vector3(Screen.width / 2, Screen.height / 2, 0), traModel.position);
                    OnRotateAround(posWorld, angle - angleLastMouseRotate);
                }
                angleLastMouseRotate = angle;
            }
        }
        //如果开启自动旋转
        if (objFirstPerson == null && isAutoRotate)
        {
            // Passing Time.deltaTime as the angle gives fRate degrees per second around traModel.
            OnRotateAround(traModel.position, Time.deltaTime);
        }
    }

    //缩放，正数放大，负数缩小
    public virtual void OnScaleCamera(float delta)
    {
        // In first person, any zoom input leaves that mode: revert sends the camera back to its
        // saved pose instead of changing the field of view.
        if (objFirstPerson)
        {
            revert(true);
            objFirstPerson = null;
            return;
        }
        float size = cam.fieldOfView;
        size += delta * fRate;
        // A step that leaves the range is dropped, not clamped. With fov 69, fScrollMax 70 and a
        // step of 2, the result 71 is rejected and 69 stays.
        if (size <= fScrollMax && size >= fScrollMin)
        {
            cam.fieldOfView = size;
        }
    }

    //旋转，若处于开始状态 以pos为围绕中心，y轴作为旋转轴旋转angle度数
    public virtual void OnRotateAround(Vector3 pos, float angle)
    {
        // Turns around the world up axis through pos, so the camera's height relative to pos is
        // kept.
        cam.transform.RotateAround(pos, Vector3.up,
            angle * fRate);
    }

    //鼠标拖动时判断摄像机是否超出范围，如果在范围内则移动
    public virtual void OnMove(Vector3 posMov)
    {
        Vector3 target = cam.transform.position;
        target += posMov * fRate;
        // A target inside bound is always taken. Outside it, the move is taken only when the
        // camera is already outside and the step brings it nearer traModel, so a camera that has
        // left the box can come back but never go farther.
        if (bound.Contains(target))
        {
            cam.transform.position = target;
            return;
        }
        else
        {
            if (!bound.Contains(cam.transform.position)
                && Vector3.Distance(target, traModel.position) < Vector3.Distance(cam.transform.position, traModel.position))
            {
                cam.transform.position = target;
                return;
            }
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

    //相对屏幕中心点 求两次观察点的D角度
    float getAngle_360(Vector2 from_, Vector2 to_)
    {
        //对边
        float dValue = from_.x - to_.x;
        //临边
        float tValue = from_.y - to_.y;
        //斜边
        float xValue = Mathf.Sqrt(Mathf.Pow(dValue, 2) + Mathf.Pow(tValue, 2));
        // Two equal points have no angle; 0 lets the caller start over instead of storing NaN.
        if (xValue == 0)
        {
            return 0;
        }
        //夹角的cos值
        float cValue = Mathf.Acos(dValue / xValue);
        //夹角的Y值
        float angle = 180 / (Mathf.PI / cValue);
        // Acos gives 0 to 180 degrees from the +x axis, and a negative y difference flips the
        // sign, so results run from -180 to 180. From (0,-10) to (0,0) gives -90.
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
    private void OnDisable()
    {
        // Update cannot see a button release while the component is disabled, so the flags are
        // cleared here to end any drag.
        isLeft = false;
        isRight = false;
    }
    //恢复至用户保存的初始状态,animate：是否动画
    public void revert(bool animate = true)
    {
        // The field of view snaps back at once, while position and rotation tween over 2 seconds
        // through DOTween.
        cam.fieldOfView = (float)ZENDENIA.getPropertyOriginal(cam, "fieldOfView");
        cam.transform.DOMove((Vector3)ZENDENIA.getPropertyOriginal(cam.transform, "position"), 2f);
        cam.transform.DORotateQuaternion((Quaternion)ZENDENIA.getPropertyOriginal(cam.transform, "rotation"), 2f);
    }
    //设置第一人称视角
    public void setFirstPerson(GameObject obj)
    {
        cam.transform.DOMove(obj.transform.position, 2f);
        // objFirstPerson is set only when the rotation tween completes, so Update does not pin the
        // camera to the object in mid-flight.
        cam.transform.DORotate(obj.transform.rotation.eulerAngles, 2f).onComplete =
            () =>
            {
                objFirstPerson = obj;
            };
    }
}
