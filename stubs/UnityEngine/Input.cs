// Stand-in for the Unity engine (UnityEngine): touch and key input, the camera's rays and
// raycasts against box colliders. The host queues input with Host.Touch and Host.PressKey.
using System.Collections.Generic;

namespace UnityEngine
{
    public enum KeyCode { None = 0, Escape = 27 }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public Vector2 position { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        internal static readonly List<Touch> queuedTouches = new List<Touch>();
        internal static readonly List<KeyCode> queuedKeys = new List<KeyCode>();
        private static Touch[] frameTouches = new Touch[0];
        private static KeyCode[] frameKeys = new KeyCode[0];

        internal static void BeginFrame()
        {
            frameTouches = queuedTouches.ToArray();
            frameKeys = queuedKeys.ToArray();
            queuedTouches.Clear();
            queuedKeys.Clear();
        }

        internal static void EndFrame()
        {
            frameTouches = new Touch[0];
            frameKeys = new KeyCode[0];
        }

        public static bool GetKeyDown(KeyCode key) { return System.Array.IndexOf(frameKeys, key) >= 0; }

        // There is no mouse here: a player's taps come as touches.
        public static bool GetMouseButtonDown(int button) { return false; }

        public static int touchCount { get { return frameTouches.Length; } }
        public static Touch[] touches { get { return (Touch[])frameTouches.Clone(); } }
    }

    public struct Ray
    {
        public Vector3 origin;
        public Vector3 direction;

        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction; }
    }

    public struct RaycastHit
    {
        public Vector3 point { get; internal set; }
        public Collider collider { get; internal set; }
    }

    public class Camera : Behaviour
    {
        // No projection: the screen point's x and y are the world's, and the ray runs along +z
        // from the camera's depth.
        public Ray ScreenPointToRay(Vector3 pos) { return new Ray(new Vector3(pos.x, pos.y, transform.position.z), new Vector3(0f, 0f, 1f)); }
    }

    public class Collider : Component
    {
        public bool enabled = true;
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
    }

    public static class Physics
    {
        /// <summary>The nearest enabled box collider of an active object that the ray enters.</summary>
        public static bool Raycast(Ray ray, out RaycastHit hitInfo)
        {
            hitInfo = new RaycastHit();
            float best = float.MaxValue;
            foreach (GameObject root in Host.roots.ToArray())
            {
                foreach (BoxCollider box in root.GetComponentsInChildren<BoxCollider>(false))
                {
                    float d;
                    if (box.enabled && Enter(ray, box, out d) && d < best)
                    {
                        best = d;
                        hitInfo = new RaycastHit { point = ray.origin + ray.direction * d, collider = box };
                    }
                }
            }
            return best < float.MaxValue;
        }

        // Slab test against the box, axis by axis (boxes are not rotated or scaled here).
        private static bool Enter(Ray ray, BoxCollider box, out float enter)
        {
            Vector3 c = box.transform.position + box.center;
            float[] o = { ray.origin.x, ray.origin.y, ray.origin.z };
            float[] dir = { ray.direction.x, ray.direction.y, ray.direction.z };
            float[] mid = { c.x, c.y, c.z };
            float[] half = { box.size.x / 2f, box.size.y / 2f, box.size.z / 2f };
            float near = 0f, far = float.MaxValue;
            for (int i = 0; i < 3; i++)
            {
                float lo = mid[i] - half[i], hi = mid[i] + half[i];
                if (dir[i] == 0f)
                {
                    if (o[i] < lo || o[i] > hi) { enter = 0f; return false; }
                    continue;
                }
                float t1 = (lo - o[i]) / dir[i], t2 = (hi - o[i]) / dir[i];
                near = System.Math.Max(near, System.Math.Min(t1, t2));
                far = System.Math.Min(far, System.Math.Max(t1, t2));
            }
            enter = near;
            return near <= far;
        }
    }
}
