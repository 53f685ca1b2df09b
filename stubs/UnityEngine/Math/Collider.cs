// Stand-in for Unity's UnityEngine.Collider and BoxCollider (not the real engine): shapes for
// Physics.Raycast only; no physics simulation.
using System;

namespace UnityEngine
{
    public class Collider : Component
    {
        public bool enabled { get; set; } = true;

        public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }

        // Distance along the ray to this collider's surface, if the ray meets it.
        internal virtual bool RaycastLocal(Ray ray, out float distance)
        {
            distance = 0f;
            return false;
        }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center { get; set; } = Vector3.zero;
        public Vector3 size { get; set; } = Vector3.one;

        public override Bounds bounds
        {
            get
            {
                Transform t = transform;
                Vector3 e = Vector3.Scale(size * 0.5f, t.lossyScale);
                Quaternion r = t.rotation;
                Vector3 ax = r * new Vector3(e.x, 0f, 0f);
                Vector3 ay = r * new Vector3(0f, e.y, 0f);
                Vector3 az = r * new Vector3(0f, 0f, e.z);
                Vector3 ext = new Vector3(Math.Abs(ax.x) + Math.Abs(ay.x) + Math.Abs(az.x),
                    Math.Abs(ax.y) + Math.Abs(ay.y) + Math.Abs(az.y),
                    Math.Abs(ax.z) + Math.Abs(ay.z) + Math.Abs(az.z));
                Vector3 c = t.position + r * Vector3.Scale(center, t.lossyScale);
                return new Bounds(c, ext * 2f);
            }
        }

        // Slab test in the box's own space; the ray parameter is the same there as in the world.
        internal override bool RaycastLocal(Ray ray, out float distance)
        {
            distance = 0f;
            Transform t = transform;
            Vector3 s = t.lossyScale;
            if (s.x == 0f || s.y == 0f || s.z == 0f)
            {
                return false;
            }
            Quaternion inv = Quaternion.Inverse(t.rotation);
            Vector3 o = inv * (ray.origin - t.position);
            Vector3 d = inv * ray.direction;
            o = new Vector3(o.x / s.x, o.y / s.y, o.z / s.z) - center;
            d = new Vector3(d.x / s.x, d.y / s.y, d.z / s.z);
            Vector3 h = size * 0.5f;
            float tMin = float.NegativeInfinity;
            float tMax = float.PositiveInfinity;
            for (int i = 0; i < 3; i++)
            {
                float oi = i == 0 ? o.x : (i == 1 ? o.y : o.z);
                float di = i == 0 ? d.x : (i == 1 ? d.y : d.z);
                float hi = Math.Abs(i == 0 ? h.x : (i == 1 ? h.y : h.z));
                if (Math.Abs(di) < 1e-12f)
                {
                    if (oi < -hi || oi > hi)
                    {
                        return false;
                    }
                    continue;
                }
                float t1 = (-hi - oi) / di;
                float t2 = (hi - oi) / di;
                if (t1 > t2)
                {
                    float tmp = t1;
                    t1 = t2;
                    t2 = tmp;
                }
                tMin = Math.Max(tMin, t1);
                tMax = Math.Min(tMax, t2);
                if (tMin > tMax)
                {
                    return false;
                }
            }
            // As Unity: a ray that starts inside the box does not hit it.
            if (tMin < 0f)
            {
                return false;
            }
            distance = tMin;
            return true;
        }
    }
}
