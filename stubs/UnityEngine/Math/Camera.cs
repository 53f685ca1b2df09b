// Stand-in for Unity's UnityEngine.Camera (not the real engine): only the members the scripts call.
// Nothing is drawn: Render() does nothing; ScreenPointToRay is computed from the pose and the view.
using System.Globalization;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float fieldOfView { get; set; } = 60f;
        public float nearClipPlane { get; set; } = 0.3f;
        public RenderTexture targetTexture { get; set; }

        // The first enabled camera on an active object tagged "MainCamera".
        public static Camera main
        {
            get
            {
                foreach (Camera c in Object.FindObjectsOfType<Camera>())
                {
                    if (c.enabled && c.gameObject.activeInHierarchy && c.gameObject.tag == "MainCamera")
                    {
                        return c;
                    }
                }
                return null;
            }
        }

        public float aspect
        {
            get
            {
                float w = targetTexture != null ? targetTexture.width : Screen.width;
                float h = targetTexture != null ? targetTexture.height : Screen.height;
                return h > 0f ? w / h : 1f;
            }
        }

        public void Render()
        {
        }

        // Perspective ray from the near plane through the screen point (pixels, origin bottom left).
        public Ray ScreenPointToRay(Vector3 pos)
        {
            float w = targetTexture != null ? targetTexture.width : Screen.width;
            float h = targetTexture != null ? targetTexture.height : Screen.height;
            float nx = w > 0f ? 2f * pos.x / w - 1f : 0f;
            float ny = h > 0f ? 2f * pos.y / h - 1f : 0f;
            float tanHalf = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
            Vector3 local = new Vector3(nx * tanHalf * aspect, ny * tanHalf, 1f);
            Quaternion rot = transform.rotation;
            return new Ray(transform.position + rot * (local * nearClipPlane), rot * local);
        }

        internal override string ShowInfo()
        {
            Vector3 p = transform.position;
            Vector3 r = transform.rotation.eulerAngles;
            return "Camera pos=(" + F(p.x) + "," + F(p.y) + "," + F(p.z) + ") rot=(" + F(r.x) + "," + F(r.y) + "," + F(r.z)
                + ") fov=" + F(fieldOfView);
        }

        static string F(float v)
        {
            string s = v.ToString("0.##", CultureInfo.InvariantCulture);
            return s == "-0" || s == "360" ? "0" : s;
        }
    }
}
