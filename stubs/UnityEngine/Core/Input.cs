// Stand-in for Unity's UnityEngine.Input, Touch and TouchPhase (not the real engine): mouse and wheel
// fed by the player's typed commands (`mouse`, `press`, `release`, `scroll`); no touches.
namespace UnityEngine
{
    public enum TouchPhase
    {
        Began = 0,
        Moved = 1,
        Stationary = 2,
        Ended = 3,
        Canceled = 4,
    }

    public struct Touch
    {
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        // State seen during the current frame, and what the commands queued for the next one.
        static readonly bool[] s_Down = new bool[3];
        static readonly bool[] s_Up = new bool[3];
        static readonly bool[] s_NextDown = new bool[3];
        static readonly bool[] s_NextUp = new bool[3];
        static float s_Scroll;
        static float s_NextScroll;
        static Vector3 s_LastFramePosition;
        static Vector3 s_MouseDelta;

        public static Vector3 mousePosition { get; internal set; } = new Vector3(960f, 540f, 0f);
        public static Vector2 mouseScrollDelta { get { return new Vector2(0f, s_Scroll); } }
        public static int touchCount { get { return 0; } }

        public static Touch GetTouch(int index)
        {
            throw new System.ArgumentException("Index out of bounds.");
        }

        public static bool GetMouseButtonDown(int button) { return s_Down[button]; }
        public static bool GetMouseButtonUp(int button) { return s_Up[button]; }

        // "Mouse X"/"Mouse Y": pointer movement this frame (a tenth per pixel); "Mouse ScrollWheel": a tenth
        // per wheel step.
        public static float GetAxis(string axisName)
        {
            switch (axisName)
            {
                case "Mouse X": return s_MouseDelta.x * 0.1f;
                case "Mouse Y": return s_MouseDelta.y * 0.1f;
                case "Mouse ScrollWheel": return s_Scroll * 0.1f;
                default: return 0f;
            }
        }

        // ---- fed by the player ----
        internal static void Press(int button)
        {
            s_NextDown[button] = true;
        }

        internal static void Release(int button)
        {
            s_NextUp[button] = true;
        }

        internal static void Scroll(float d)
        {
            s_NextScroll += d;
        }

        // At frame start: the queued one-frame events become visible for this frame.
        internal static void BeginFrame()
        {
            for (int i = 0; i < 3; i++)
            {
                s_Down[i] = s_NextDown[i];
                s_Up[i] = s_NextUp[i];
                s_NextDown[i] = false;
                s_NextUp[i] = false;
            }
            s_Scroll = s_NextScroll;
            s_NextScroll = 0f;
            s_MouseDelta = mousePosition - s_LastFramePosition;
            s_LastFramePosition = mousePosition;
        }

        internal static void Reset()
        {
            for (int i = 0; i < 3; i++)
            {
                s_Down[i] = s_Up[i] = s_NextDown[i] = s_NextUp[i] = false;
            }
            s_Scroll = s_NextScroll = 0f;
            mousePosition = new Vector3(960f, 540f, 0f);
            s_LastFramePosition = mousePosition;
            s_MouseDelta = Vector3.zero;
        }
    }
}
