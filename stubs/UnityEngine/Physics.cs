// Stand-in for Unity's Camera (perspective projection on a 1242x2208 screen) and Physics
// (raycasts against enabled BoxColliders, honouring their transform and center/size).
using System;
using System.Linq;

namespace UnityEngine
{
    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public float nearClipPlane = 0.3f;
        public int pixelWidth => Screen.width;
        public int pixelHeight => Screen.height;
        public float aspect => (float)pixelWidth / pixelHeight;

        /// <summary>
        /// This falls back to any enabled camera when none is tagged MainCamera; Unity returns null
        /// then.
        /// </summary>
        public static Camera main =>
            Engine.Objects.SelectMany(g => g.GetComponents<Camera>()).Where(c => c.enabled)
                .OrderBy(c => c.CompareTag("MainCamera") ? 0 : 1).FirstOrDefault();

        float TanHalf => Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);

        public Ray ScreenPointToRay(Vector3 pos)
        {
            float x = (pos.x / pixelWidth * 2f - 1f) * TanHalf * aspect;
            float y = (pos.y / pixelHeight * 2f - 1f) * TanHalf;
            var dir = (transform.rotation * new Vector3(x, y, 1f)).normalized;
            return new Ray(transform.position + dir * nearClipPlane, dir);
        }

        public Vector3 WorldToViewportPoint(Vector3 p)
        {
            var local = Quaternion.Inverse(transform.rotation) * (p - transform.position);
            return new Vector3((local.x / (local.z * TanHalf * aspect) + 1f) / 2f, (local.y / (local.z * TanHalf) + 1f) / 2f, local.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            var v = WorldToViewportPoint(p);
            return new Vector3(v.x * pixelWidth, v.y * pixelHeight, v.z);
        }
    }

    public struct Ray
    {
        public Vector3 origin;
        public Vector3 direction;
        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            this.direction = direction.normalized;
        }
        public Vector3 GetPoint(float distance) => origin + direction * distance;
    }

    public struct RaycastHit
    {
        public Vector3 point;
        public float distance;
        public Collider collider;
    }

    public class Collider : Behaviour
    {
        /// <summary>
        /// Only BoxCollider overrides this, so other collider types never give a hit in this stub.
        /// </summary>
        internal virtual bool Raycast(Ray ray, out float distance) { distance = 0; return false; }
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;

        internal override bool Raycast(Ray ray, out float distance)
        {
            distance = 0;
            Vector3 o = transform.InverseTransformPoint(ray.origin) - center;
            Vector3 d = transform.InverseTransformPoint(ray.origin + ray.direction) - center - o;
            // Because tMin starts at 0, a ray that starts inside the box hits it at distance 0.
            // Unity's raycasts don't detect a collider that contains the ray's origin.
            float tMin = 0f, tMax = float.MaxValue;
            for (int i = 0; i < 3; i++)
            {
                float half = size[i] / 2f;
                if (Math.Abs(d[i]) < 1e-9f)
                {
                    if (o[i] < -half || o[i] > half) return false;
                    continue;
                }
                float t1 = (-half - o[i]) / d[i], t2 = (half - o[i]) / d[i];
                tMin = Math.Max(tMin, Math.Min(t1, t2));
                tMax = Math.Min(tMax, Math.Max(t1, t2));
                if (tMin > tMax) return false;
            }
            distance = tMin;
            return true;
        }
    }

    public static class Physics
    {
        public const int DefaultRaycastLayers = -5;

        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers) =>
            Raycast(ray.origin, ray.direction, out hitInfo, maxDistance, layerMask);

        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            var ray = new Ray(origin, direction);
            hitInfo = default;
            float best = maxDistance;
            bool found = false;
            foreach (var c in Engine.Objects.Where(g => (layerMask & (1 << g.layer)) != 0).SelectMany(g => g.GetComponents<Collider>()))
            {
                if (c.enabled && c.Raycast(ray, out float d) && d <= best)
                {
                    best = d;
                    found = true;
                    hitInfo = new RaycastHit { point = ray.GetPoint(d), distance = d, collider = c };
                }
            }
            return found;
        }
    }
}
