// Stand-in for the Unity engine (not rebuilt here): values, the camera's rays, physics and input.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) => (this.x, this.y) = (x, y);
        public static Vector2 one => new Vector2(1, 1);
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) => (this.x, this.y, this.z) = (x, y, z);
        public static Vector3 zero => new Vector3();
        public static Vector3 one => new Vector3(1, 1, 1);
        public static Vector3 up => new Vector3(0, 1, 0);
        public static Vector3 down => new Vector3(0, -1, 0);
        public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
        public static Vector3 operator *(Vector3 a, float f) => new Vector3(a.x * f, a.y * f, a.z * f);

        public static Vector3 MoveTowards(Vector3 current, Vector3 target, float maxDistanceDelta)
        {
            var d = target - current;
            var length = Mathf.Sqrt(d.x * d.x + d.y * d.y + d.z * d.z);
            return length <= maxDistanceDelta ? target : current + d * (maxDistanceDelta / length);
        }
    }

    // Holds Euler angles only.
    public struct Quaternion
    {
        public Vector3 eulerAngles;
    }

    public static class Mathf
    {
        public static float Sqrt(float f) => (float)Math.Sqrt(f);
    }

    public struct Ray
    {
        public Vector3 origin;
    }

    public struct RaycastHit
    {
        public Collider collider;
    }

    public class Camera : Behaviour
    {
        // Screen pixels are world units; the ray runs along +z.
        public Ray ScreenPointToRay(Vector3 p) => new Ray { origin = transform.position + new Vector3(p.x, p.y, 0) };
    }

    public class Collider : Behaviour
    {
        public Vector3 size = Vector3.one;
    }

    public class Renderer : Behaviour
    {
    }

    public static class Physics
    {
        // The nearest enabled collider whose box, scaled by its transforms, the ray passes through within distance.
        public static bool Raycast(Ray ray, out RaycastHit hit, float distance)
        {
            var o = ray.origin;
            var nearest = distance;
            hit = new RaycastHit();
            foreach (var c in GameObject.Active<Collider>().Where(c => c.enabled))
            {
                var h = c.size * 0.5f;
                for (var t = c.transform; t is not null; t = t.parent)
                {
                    h = new Vector3(h.x * t.localScale.x, h.y * t.localScale.y, h.z * t.localScale.z);
                }
                var p = c.transform.position;
                var near = p.z - h.z - o.z;
                if (Math.Abs(o.x - p.x) < h.x && Math.Abs(o.y - p.y) < h.y && p.z + h.z >= o.z && near <= nearest)
                {
                    nearest = near;
                    hit.collider = c;
                }
            }
            return hit.collider is not null;
        }
    }

    public enum TouchPhase
    {
        Moved
    }

    public enum KeyCode
    {
        UpArrow,
        DownArrow
    }

    public struct Touch
    {
        public TouchPhase phase;
        public Vector2 position, deltaPosition;
    }

    // The host sets the input of the next frame; the frame clears it.
    public static class Input
    {
        public static Vector3 mousePosition;
        public static bool mouseDown, mouseUp;
        public static Touch[] touches = { };
        public static List<KeyCode> keys = new List<KeyCode>();

        /// <summary>
        /// The button argument is ignored in this stub, so every button reports the same mouseDown
        /// flag, unlike Unity, which tracks each mouse button separately.
        /// </summary>
        public static bool GetMouseButtonDown(int button) => mouseDown;
        /// <summary>
        /// mouseUp is likewise shared by all buttons here, whereas Unity reports the release of
        /// each button on its own.
        /// </summary>
        public static bool GetMouseButtonUp(int button) => mouseUp;
        public static int touchCount => touches.Length;
        public static Touch GetTouch(int index) => touches[index];
        public static bool GetKeyDown(KeyCode key) => keys.Contains(key);

        internal static void Clear()
        {
            mouseDown = mouseUp = false;
            touches = new Touch[0];
            keys.Clear();
        }
    }
}
