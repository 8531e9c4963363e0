// Stand-in for Unity's physics queries, camera and pointer input: Physics.Raycast over active
// BoxColliders, an orthographic Camera, and Input.mousePosition set by the host.
using System;
using System.Linq;

namespace UnityEngine
{
    public struct Ray
    {
        public Vector3 origin;
        public Vector3 direction;

        public Ray(Vector3 origin, Vector3 direction)
        {
            this.origin = origin;
            this.direction = direction;
        }
    }

    public struct RaycastHit
    {
        public Collider collider { get; internal set; }
    }

    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
    }

    public class BoxCollider : Collider
    {
        [SerializeField] private Vector3 _center;
        [SerializeField] private Vector3 _size = Vector3.one;

        public Vector3 center
        {
            get => _center;
            set => _center = value;
        }

        public Vector3 size
        {
            get => _size;
            set => _size = value;
        }

        /// <summary>
        /// Slab test in the box's own space; a ray that starts inside the box does not hit it, as in Unity.
        /// </summary>
        internal bool Raycast(Ray ray, out float distance)
        {
            distance = 0;
            Vector3 scale = transform.lossyScale;
            Vector3 origin = transform.InverseTransformPoint(ray.origin) - center;
            Vector3 turned = transform.InverseTransformDirection(ray.direction);
            float[] o = { origin.x, origin.y, origin.z };
            float[] d = { turned.x / scale.x, turned.y / scale.y, turned.z / scale.z };
            float[] half = { size.x / 2, size.y / 2, size.z / 2 };
            float enter = float.NegativeInfinity, exit = float.PositiveInfinity;
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(d[i]) < 1e-9f)
                {
                    if (Math.Abs(o[i]) > half[i]) return false;
                    continue;
                }

                float t1 = (-half[i] - o[i]) / d[i], t2 = (half[i] - o[i]) / d[i];
                enter = Math.Max(enter, Math.Min(t1, t2));
                exit = Math.Min(exit, Math.Max(t1, t2));
            }

            distance = enter;
            return enter <= exit && enter >= 0;
        }
    }

    public static class Physics
    {
        public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
        {
            hitInfo = default;
            float best = maxDistance;
            foreach (var collider in EngineLoop.Alive.Where(o => o.activeInHierarchy && (layerMask & (1 << o.layer)) != 0)
                         .SelectMany(o => o.GetComponents<BoxCollider>()))
            {
                if (collider.enabled && collider.Raycast(ray, out float distance) && distance <= best)
                {
                    best = distance;
                    hitInfo = new RaycastHit { collider = collider };
                }
            }

            return hitInfo.collider != null;
        }
    }

    public class Camera : Behaviour
    {
        /// <summary>
        /// Fixed at 1080 by 1920 here; Unity's pixelWidth and pixelHeight are instance properties
        /// that follow the camera's render target.
        /// </summary>
        public const int pixelWidth = 1080;
        public const int pixelHeight = 1920;

        public float orthographicSize { get; set; } = 5f;

        /// <summary>
        /// Picks the first active, enabled Camera with any tag here, whereas Unity's Camera.main
        /// looks only at cameras tagged MainCamera.
        /// </summary>
        public static Camera main => EngineLoop.Alive.Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.isActiveAndEnabled);

        private float UnitsPerPixel => 2 * orthographicSize / pixelHeight;

        /// <summary>
        /// Maps as an unrotated orthographic camera in this stub, ignoring rotation and
        /// perspective; in Unity both affect the result.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 screen)
        {
            Vector3 camera = transform.position;
            return new Vector3(camera.x + (screen.x - pixelWidth / 2f) * UnitsPerPixel, camera.y + (screen.y - pixelHeight / 2f) * UnitsPerPixel, camera.z + screen.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 world)
        {
            Vector3 camera = transform.position;
            return new Vector3((world.x - camera.x) / UnitsPerPixel + pixelWidth / 2f, (world.y - camera.y) / UnitsPerPixel + pixelHeight / 2f, world.z - camera.z);
        }
    }

    public static class Input
    {
        internal static bool Pressed;

        public static Vector3 mousePosition { get; private set; }

        /// <summary>
        /// Host side: where the pointer is and whether it is held; the next frame delivers the mouse messages.
        /// </summary>
        public static void SetPointer(Vector3 screenPosition, bool pressed)
        {
            mousePosition = screenPosition;
            Pressed = pressed;
        }
    }

    public static class Time
    {
        /// <summary>
        /// Fixed at 0.02 s here; in Unity deltaTime is the measured length of the last frame.
        /// </summary>
        public static float deltaTime => 0.02f;

        public static float time { get; internal set; }

        public static int frameCount { get; internal set; }
    }

    public static class Debug
    {
        public static void LogWarning(object message) => Console.Error.WriteLine("Warning: " + message);
        public static void LogError(object message) => Console.Error.WriteLine("Error: " + message);
        public static void LogException(Exception exception) => Console.Error.WriteLine("Exception: " + exception);
    }
}
