// Stand-in for the Unity engine API (UnityEngine): Camera (a pinhole projection), rays, colliders and Physics.Raycast.
// Plain version for running the game's scripts outside the engine.
using System;

namespace UnityEngine
{
    public class Camera : Component
    {
        public float fieldOfView = 60;   // vertical, degrees
        public int cullingMask = -1;
        public RenderTexture targetTexture;
        private float aspectSet;

        // The first active scene camera tagged "MainCamera".
        public static Camera main
        {
            get
            {
                foreach (Component c in Engine.components)
                    if (c is Camera cam && !cam.destroyed && Engine.IsOn(cam.go) && cam.go.tag == "MainCamera") return cam;
                return null;
            }
        }

        public float aspect
        {
            get => aspectSet > 0 ? aspectSet : (float)Screen.width / Screen.height;
            set => aspectSet = value;
        }

        /// <summary>
        /// Nothing is rendered in this stub; in Unity this renders the camera's view at once.
        /// </summary>
        public void Render() { }

        private float TanHalfFov => (float)Math.Tan(fieldOfView * Math.PI / 360);

        // Screen pixels (origin bottom-left) to a ray from the camera through that point.
        public Ray ScreenPointToRay(Vector3 p)
        {
            Vector3 d = new Vector3((p.x / Screen.width * 2 - 1) * TanHalfFov * aspect, (p.y / Screen.height * 2 - 1) * TanHalfFov, 1);
            // The ray starts at the camera's position here, while Unity starts it on the near
            // clipping plane; as in Unity, the z of the point is not used.
            return new Ray(transform.position, transform.rotation * d);
        }

        // World point to screen pixels (origin bottom-left); z is the depth along the camera's forward.
        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            Vector3 l = Quaternion.Inverse(transform.rotation) * (p - transform.position);
            return new Vector3((l.x / (l.z * TanHalfFov * aspect) + 1) / 2 * Screen.width, (l.y / (l.z * TanHalfFov) + 1) / 2 * Screen.height, l.z);
        }
    }

    public struct Ray
    {
        public Vector3 origin, direction;

        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            this.direction = direction.normalized;
        }
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
        public Vector3 point { get; internal set; }
        public float distance { get; internal set; }
    }

    public abstract class Collider : Component
    {
        // Distance along the ray to where it enters the collider; no hit from inside.
        internal abstract bool Intersect(Ray ray, out float distance);
    }

    public class BoxCollider : Collider
    {
        public Vector3 center = Vector3.zero, size = Vector3.one;   // local space

        internal override bool Intersect(Ray ray, out float distance)
        {
            Quaternion inv = Quaternion.Inverse(transform.rotation);
            Vector3 s = transform.lossyScale;
            Vector3 o = Vector3.Divide(inv * (ray.origin - transform.position), s) - center, d = Vector3.Divide(inv * ray.direction, s);
            float near = float.NegativeInfinity, far = float.PositiveInfinity;
            bool hit = Slab(o.x, d.x, size.x / 2, ref near, ref far) && Slab(o.y, d.y, size.y / 2, ref near, ref far)
                && Slab(o.z, d.z, size.z / 2, ref near, ref far) && near >= 0;
            distance = hit ? near : 0;
            return hit;
        }

        private static bool Slab(float o, float d, float half, ref float near, ref float far)
        {
            if (d == 0) return o >= -half && o <= half;
            float t1 = (-half - o) / d, t2 = (half - o) / d;
            near = Math.Max(near, Math.Min(t1, t2));
            far = Math.Min(far, Math.Max(t1, t2));
            return near <= far;
        }
    }

    public class SphereCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public float radius = 0.5f;

        internal override bool Intersect(Ray ray, out float distance)
        {
            Vector3 s = transform.lossyScale;
            Vector3 oc = ray.origin - (transform.position + transform.rotation * Vector3.Scale(s, center));
            float r = radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));
            float b = Vector3.Dot(oc, ray.direction), disc = b * b - Vector3.SqrMagnitude(oc) + r * r;
            distance = disc < 0 ? 0 : -b - (float)Math.Sqrt(disc);
            return disc >= 0 && distance >= 0;
        }
    }

    public static class Physics
    {
        // The nearest collider on an active scene object whose layer is in the mask.
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = default;
            bool found = false;
            foreach (Component c in Engine.components)
                if (c is Collider col && !col.destroyed && Engine.IsOn(col.go) && (layerMask & (1 << col.go.layer)) != 0
                    && col.Intersect(ray, out float d) && d <= maxDistance && (!found || d < hitInfo.distance))
                {
                    found = true;
                    hitInfo = new RaycastHit { collider = col, point = ray.origin + ray.direction * d, distance = d };
                }
            return found;
        }
    }
}
