// Stand-in for the engine's camera and physics queries, written for this project. Cameras do
// the real perspective projection on the stand-in's screen; there is no simulation: a ray from a
// camera through the pointer hits what the driver points at, and other rays and casts hit the
// nearest enabled collider, each a box of its object's position and scale.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// Cameras project with plain perspective or orthographic maths over the whole screen, and the
    /// casts treat each enabled collider as an axis-aligned box; a Physics.Raycast whose ray
    /// matches some camera's ray through Input.mousePosition hits Physics.pointerTarget first,
    /// whatever stands between.
    /// </summary>
    public enum RenderingPath { UsePlayerSettings = -1, VertexLit = 0, Forward = 1, DeferredLighting = 2, DeferredShading = 3 }
    [System.Flags] public enum DepthTextureMode { None = 0, Depth = 1, DepthNormals = 2, MotionVectors = 4 }
    public enum CameraClearFlags { Skybox = 1, SolidColor = 2, Depth = 3, Nothing = 4 }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public float nearClipPlane = 0.3f;
        public float farClipPlane = 1000f;
        public bool orthographic;
        public float orthographicSize = 5f;
        public float depth;
        public Color backgroundColor = Color.black;
        public CameraClearFlags clearFlags = CameraClearFlags.Skybox;
        public RenderingPath renderingPath = RenderingPath.UsePlayerSettings;
        public DepthTextureMode depthTextureMode;
        public int cullingMask = -1;
        public Rect pixelRect = new Rect(0f, 0f, Screen.width, Screen.height);

        public static Camera main
        {
            get
            {
                foreach (var go in EngineLoop.LiveObjects())
                    if (go.tag == "MainCamera")
                    {
                        var c = go.GetComponent<Camera>();
                        if (c != null && c.enabled) return c;
                    }
                return null;
            }
        }
        public static Camera[] allCameras { get { return FindObjectsOfType<Camera>().Where(c => c.enabled).ToArray(); } }
        /// <summary>
        /// Read-only here and always the screen's width over height, whereas Unity lets aspect be
        /// set and derives it from the pixel rect.
        /// </summary>
        public float aspect { get { return (float)Screen.width / Screen.height; } }
        public int pixelWidth { get { return Screen.width; } }
        public int pixelHeight { get { return Screen.height; } }

        float HalfHeight(float z) { return orthographic ? orthographicSize : Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * z; }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            var local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            float hh = HalfHeight(local.z), hw = hh * aspect;
            if (hh == 0f) return new Vector3(0.5f, 0.5f, local.z);
            return new Vector3((local.x / hw + 1f) * 0.5f, (local.y / hh + 1f) * 0.5f, local.z);
        }
        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            var v = WorldToViewportPoint(position);
            return new Vector3(v.x * Screen.width, v.y * Screen.height, v.z);
        }
        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            float hh = HalfHeight(position.z), hw = hh * aspect;
            var local = new Vector3((position.x * 2f - 1f) * hw, (position.y * 2f - 1f) * hh, position.z);
            return transform.position + transform.rotation * local;
        }
        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            return ViewportToWorldPoint(new Vector3(position.x / Screen.width, position.y / Screen.height, position.z));
        }
        public Vector3 ScreenToViewportPoint(Vector3 position) { return new Vector3(position.x / Screen.width, position.y / Screen.height, position.z); }
        public Ray ScreenPointToRay(Vector3 position)
        {
            var origin = ScreenToWorldPoint(new Vector3(position.x, position.y, nearClipPlane));
            var dir = orthographic ? transform.forward : (origin - transform.position);
            return new Ray(origin, dir);
        }
        /// <summary>
        /// An empty body: Unity's Render draws the camera's view at once.
        /// </summary>
        public void Render() { }
    }

    public class Collider : Component
    {
        internal bool m_Enabled = true;
        public bool enabled { get { return m_Enabled; } set { m_Enabled = value; } }
        public bool isTrigger;
        public Rigidbody attachedRigidbody { get { return GetComponent<Rigidbody>(); } }
        public Bounds bounds { get { var b = Physics.Box(this); return new Bounds((b[0] + b[1]) * 0.5f, b[1] - b[0]); } }
    }
    public class BoxCollider : Collider { public Vector3 center; public Vector3 size = Vector3.one; }
    public class SphereCollider : Collider { public Vector3 center; public float radius = 0.5f; }
    public class CapsuleCollider : Collider { public Vector3 center; public float radius = 0.5f; public float height = 2f; }
    public class MeshCollider : Collider { public Mesh sharedMesh; public bool convex; }

    public struct RaycastHit
    {
        public Collider collider { get; set; }
        public Vector3 point { get; set; }
        public Vector3 normal { get; set; }
        public float distance { get; set; }
        public Transform transform { get { return collider == null ? null : collider.transform; } }
        public Rigidbody rigidbody { get { return collider == null ? null : collider.attachedRigidbody; } }
    }

    public static class Physics
    {
        public const int IgnoreRaycastLayer = 1 << 2;
        public const int DefaultRaycastLayers = ~IgnoreRaycastLayer;
        public const int AllLayers = ~0;

        /// <summary>What the driver's pointer is on; a ray from a camera through the pointer hits it.</summary>
        public static GameObject pointerTarget;

        /// <summary>
        /// The box is the transform's position and absolute lossy scale, with a BoxCollider's
        /// center and size applied, and stays axis-aligned under rotation; sphere radius, capsule
        /// radius and height and the mesh are ignored, unlike Unity, which uses each collider's own
        /// shape.
        /// </summary>
        internal static Vector3[] Box(Collider c)
        {
            var t = c.transform;
            var s = t.lossyScale;
            var size = new Vector3(Mathf.Abs(s.x), Mathf.Abs(s.y), Mathf.Abs(s.z));
            var box = c as BoxCollider;
            var center = t.position;
            if (box != null)
            {
                size = Vector3.Scale(size, box.size);
                center = t.TransformPoint(box.center);
            }
            return new[] { center - size * 0.5f, center + size * 0.5f };
        }

        static IEnumerable<Collider> Colliders(int layerMask)
        {
            foreach (var go in EngineLoop.LiveObjects())
            {
                if (((1 << go.layer) & layerMask) == 0) continue;
                foreach (var c in go.GetComponents<Collider>())
                    if (c.enabled) yield return c;
            }
        }

        static bool Slab(Vector3 origin, Vector3 dir, Vector3[] box, out float tEnter)
        {
            float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
            for (int i = 0; i < 3; i++)
            {
                float o = origin[i], d = dir[i], lo = box[0][i], hi = box[1][i];
                if (Mathf.Abs(d) < 1e-8f) { if (o < lo || o > hi) { tEnter = 0; return false; } continue; }
                float t1 = (lo - o) / d, t2 = (hi - o) / d;
                if (t1 > t2) { var x = t1; t1 = t2; t2 = x; }
                tmin = Mathf.Max(tmin, t1); tmax = Mathf.Min(tmax, t2);
            }
            tEnter = tmin;
            return tmax >= tmin && tmin >= 0f;
        }

        static bool PointerHit(Ray ray, float maxDistance, int layerMask, out RaycastHit hit)
        {
            hit = default(RaycastHit);
            if (!pointerTarget || !pointerTarget.activeInHierarchy || ((1 << pointerTarget.layer) & layerMask) == 0) return false;
            foreach (var cam in Object.FindObjectsOfType<Camera>())
            {
                var r = cam.ScreenPointToRay(Input.mousePosition);
                if ((r.origin - ray.origin).sqrMagnitude > 1e-4f || Vector3.Dot(r.direction, ray.direction) < 0.9999f) continue;
                // A pointer target lacking a collider gets a BoxCollider added by this query, and
                // the hit lies at the object's position rather than on a surface as in Unity.
                var col = pointerTarget.GetComponent<Collider>() ?? pointerTarget.GetComponentInChildren<Collider>() ?? pointerTarget.AddComponent<BoxCollider>();
                float dist = Vector3.Distance(ray.origin, pointerTarget.transform.position);
                if (dist > maxDistance) return false;
                hit = new RaycastHit { collider = col, point = pointerTarget.transform.position, normal = -ray.direction, distance = dist };
                return true;
            }
            return false;
        }

        public static RaycastHit[] RaycastAll(Ray ray, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            var dir = ray.direction.normalized;
            var hits = new List<RaycastHit>();
            foreach (var c in Colliders(layerMask))
            {
                float t;
                if (Slab(ray.origin, dir, Box(c), out t) && t <= maxDistance)
                    hits.Add(new RaycastHit { collider = c, point = ray.origin + dir * t, normal = -dir, distance = t });
            }
            return hits.OrderBy(h => h.distance).ToArray();
        }

        public static bool Raycast(Ray ray, out RaycastHit hitInfo) { return Raycast(ray, out hitInfo, Mathf.Infinity, DefaultRaycastLayers); }
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance) { return Raycast(ray, out hitInfo, maxDistance, DefaultRaycastLayers); }
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            if (PointerHit(ray, maxDistance, layerMask, out hitInfo)) return true;
            var all = RaycastAll(ray, maxDistance, layerMask);
            hitInfo = all.Length > 0 ? all[0] : default(RaycastHit);
            return all.Length > 0;
        }
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo) { return Raycast(new Ray(origin, direction), out hitInfo); }
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance) { return Raycast(new Ray(origin, direction), out hitInfo, maxDistance); }
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask) { return Raycast(new Ray(origin, direction), out hitInfo, maxDistance, layerMask); }
        public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            RaycastHit hit;
            return Raycast(new Ray(origin, direction), out hit, maxDistance, layerMask);
        }
        public static bool Raycast(Ray ray, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            RaycastHit hit;
            return Raycast(ray, out hit, maxDistance, layerMask);
        }

        public static bool Linecast(Vector3 start, Vector3 end, int layerMask = DefaultRaycastLayers)
        {
            RaycastHit hit;
            return Linecast(start, end, out hit, layerMask);
        }
        public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo, int layerMask = DefaultRaycastLayers)
        {
            var all = RaycastAll(new Ray(start, end - start), Vector3.Distance(start, end), layerMask);
            hitInfo = all.Length > 0 ? all[0] : default(RaycastHit);
            return all.Length > 0;
        }

        public static RaycastHit[] SphereCastAll(Vector3 origin, float radius, Vector3 direction, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            var dir = direction.normalized;
            var hits = new List<RaycastHit>();
            foreach (var c in Colliders(layerMask))
            {
                var box = Box(c);
                var centre = (box[0] + box[1]) * 0.5f;
                // Distance is where the ray passes nearest the box centre, clamped to 0 through
                // maxDistance, not how far the sphere travels before touching as in Unity.
                float t = Mathf.Clamp(Vector3.Dot(centre - origin, dir), 0f, maxDistance);
                var onRay = origin + dir * t;
                var closest = new Vector3(Mathf.Clamp(onRay.x, box[0].x, box[1].x), Mathf.Clamp(onRay.y, box[0].y, box[1].y), Mathf.Clamp(onRay.z, box[0].z, box[1].z));
                if ((closest - onRay).sqrMagnitude <= radius * radius)
                    hits.Add(new RaycastHit { collider = c, point = closest, normal = -dir, distance = t });
            }
            return hits.ToArray();
        }
        public static RaycastHit[] SphereCastAll(Ray ray, float radius, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
        {
            return SphereCastAll(ray.origin, radius, ray.direction, maxDistance, layerMask);
        }
        public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask = AllLayers)
        {
            return SphereCastAll(position, radius, Vector3.forward, 0f, layerMask).Select(h => h.collider).ToArray();
        }
    }
}
