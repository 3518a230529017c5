// Stand-in for UnityEngine's input, cameras and 3D physics: the host sets the keys, mouse and touches;
// each frame one ray from the main camera through the mouse sends the OnMouse messages; BoxColliders
// are world boxes for raycasts and triggers; a Rigidbody with useGravity falls.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum KeyCode
    {
        None, Backspace, Tab, Return, Escape, Space, KeypadEnter, UpArrow, DownArrow, LeftArrow, RightArrow,
        LeftShift, RightShift, LeftControl, RightControl,
        Alpha0, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
        Keypad0, Keypad1, Keypad2, Keypad3, Keypad4, Keypad5, Keypad6, Keypad7, Keypad8, Keypad9,
        A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z
    }

    public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

    public struct Touch
    {
        public Vector2 position;
        public TouchPhase phase;
    }

    public static class Input
    {
        static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>();
        static readonly bool[] buttonHeld = new bool[3], buttonDown = new bool[3], buttonUp = new bool[3];
        static readonly List<Touch> touches = new List<Touch>();
        static GameObject hovered, pressed;

        public static Vector3 mousePosition = new Vector3(0, 0, 0);
        public static string inputString { get; private set; } = "";
        public static float scrollWheel;

        internal static void Reset()
        {
            held.Clear(); down.Clear(); touches.Clear();
            Array.Clear(buttonHeld, 0, 3); Array.Clear(buttonDown, 0, 3); Array.Clear(buttonUp, 0, 3);
            hovered = pressed = null; inputString = ""; scrollWheel = 0; mousePosition = Vector3.zero;
        }

        // What the host does before a frame
        public static void PressKey(KeyCode key) { held.Add(key); down.Add(key); }
        public static void ReleaseKey(KeyCode key) => held.Remove(key);
        public static void Type(string text) { inputString = text; foreach (char c in text) if (KeyFor(c.ToString()) is KeyCode k) down.Add(k); }
        public static void PressButton(int button) { buttonHeld[button] = true; buttonDown[button] = true; }
        public static void ReleaseButton(int button) { buttonHeld[button] = false; buttonUp[button] = true; }
        public static void SetTouch(Vector2 position, TouchPhase phase) { touches.Clear(); touches.Add(new Touch { position = position, phase = phase }); }
        public static void ClearTouches() => touches.Clear();

        internal static void EndFrame()
        {
            down.Clear(); inputString = ""; scrollWheel = 0;
            Array.Clear(buttonDown, 0, 3); Array.Clear(buttonUp, 0, 3);
        }

        public static KeyCode? KeyFor(string name)
        {
            if (name.Length == 3 && name[0] == '[' && char.IsDigit(name[1])) return KeyCode.Keypad0 + (name[1] - '0');
            if (name.Length == 1 && char.IsDigit(name[0])) return KeyCode.Alpha0 + (name[0] - '0');
            if (name == "enter") return KeyCode.Return;
            return Enum.TryParse(name, true, out KeyCode k) ? k : (KeyCode?)null;
        }

        public static bool GetKey(KeyCode key) => held.Contains(key);
        public static bool GetKeyDown(KeyCode key) => down.Contains(key);
        /// <summary>
        /// An unknown key name gives false here, where Unity throws an ArgumentException.
        /// </summary>
        public static bool GetKeyDown(string name) => KeyFor(name) is KeyCode k && down.Contains(k);
        public static bool anyKeyDown => down.Count > 0 || buttonDown.Any(b => b);
        public static bool GetMouseButton(int button) => buttonHeld[button];
        public static bool GetMouseButtonDown(int button) => buttonDown[button];
        /// <summary>
        /// Fire1 means only mouse button 0 here, and any other name gives false, whereas Unity
        /// reads the buttons set up in its Input Manager and throws for an unknown name.
        /// </summary>
        public static bool GetButton(string name) => name == "Fire1" && buttonHeld[0];
        public static bool GetButtonUp(string name) => name == "Fire1" && buttonUp[0];
        /// <summary>
        /// Any axis but Mouse ScrollWheel gives 0 here, unlike Unity, which reads its Input Manager
        /// axes such as Horizontal.
        /// </summary>
        public static float GetAxis(string name) => name == "Mouse ScrollWheel" ? scrollWheel : 0;
        public static int touchCount => touches.Count;
        public static Touch GetTouch(int index) => touches[index];

        // Unity's OnMouse messages, from one ray through the mouse
        internal static void SendMouseMessages()
        {
            Camera cam = Camera.main;
            if (cam == null) return;
            GameObject over = Physics.Nearest(cam.ScreenPointToRay(mousePosition), float.PositiveInfinity)?.gameObject;
            if (over != hovered)
            {
                if (hovered) hovered.SendMessage("OnMouseExit", SendMessageOptions.DontRequireReceiver);
                hovered = over;
                if (over) over.SendMessage("OnMouseEnter", SendMessageOptions.DontRequireReceiver);
            }
            if (over) over.SendMessage("OnMouseOver", SendMessageOptions.DontRequireReceiver);
            if (buttonDown[0] && over) { pressed = over; over.SendMessage("OnMouseDown", SendMessageOptions.DontRequireReceiver); }
            else if (buttonHeld[0] && pressed) pressed.SendMessage("OnMouseDrag", SendMessageOptions.DontRequireReceiver);
            if (buttonUp[0] && pressed) { GameObject p = pressed; pressed = null; p.SendMessage("OnMouseUp", SendMessageOptions.DontRequireReceiver); }
        }
    }

    public struct Ray
    {
        public Vector3 origin, direction;
        public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
    }

    public struct RaycastHit
    {
        public Collider collider;
        public float distance;
        public Vector3 point;
        public Transform transform => collider.transform;
    }

    // Orthographic, size 9, on a 1920 x 1080 screen: 32 x 18 world units
    public class Camera : Behaviour
    {
        /// <summary>
        /// Defaults to 9, unlike Unity's 5, and the camera is always treated as orthographic. For
        /// the same reason, ScreenPointToRay always points along +z.
        /// </summary>
        public float orthographicSize = 9;

        public static Camera main => Engine.ActiveObjects().Where(g => g.tag == "MainCamera")
            .Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c && c.enabled);

        float HalfWidth => orthographicSize * Screen.width / Screen.height;

        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            Vector3 c = transform.position;
            return new Vector3(c.x + (p.x / Screen.width - 0.5f) * 2 * HalfWidth, c.y + (p.y / Screen.height - 0.5f) * 2 * orthographicSize, c.z + p.z);
        }

        public Vector3 WorldToScreenPoint(Vector3 w)
        {
            Vector3 c = transform.position;
            return new Vector3(((w.x - c.x) / (2 * HalfWidth) + 0.5f) * Screen.width, ((w.y - c.y) / (2 * orthographicSize) + 0.5f) * Screen.height, w.z - c.z);
        }

        public Ray ScreenPointToRay(Vector3 p) => new Ray(ScreenToWorldPoint(new Vector3(p.x, p.y, 0)), Vector3.forward);
    }

    public class Collider : Component
    {
        public bool enabled = true;
        public bool isTrigger;
        public virtual Bounds bounds => new Bounds(transform.position, Vector3.zero);
        internal bool Live => this && enabled && gameObject.activeInHierarchy && !gameObject.asset;
    }

    public class BoxCollider : Collider
    {
        public Vector3 center = Vector3.zero;
        public Vector3 size = Vector3.one;

        public override Bounds bounds
        {
            get
            {
                Vector3 s = transform.lossyScale;
                Vector3 world = Vector3.Scale(s, size);
                // Rotation is ignored, so a turned box keeps its unrotated extent, unlike Unity,
                // whose bounds enclose the rotated box.
                return new Bounds(transform.position + Vector3.Scale(s, center), new Vector3(Math.Abs(world.x), Math.Abs(world.y), Math.Abs(world.z)));
            }
        }
    }

    public class Rigidbody : Component
    {
        public bool useGravity = true;
        public Vector3 velocity = Vector3.zero;
    }

    public static class Physics
    {
        static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

        static List<Collider> Live() => Engine.ActiveObjects().SelectMany(g => g.components.OfType<Collider>()).Where(c => c.enabled && !c.destroyed).ToList();

        public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance) => Hit(Nearest(ray, maxDistance), ray, out hit);
        public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hit) => Raycast(new Ray(origin, direction), out hit, float.PositiveInfinity);

        static bool Hit(Collider c, Ray ray, out RaycastHit hit)
        {
            hit = default;
            if (c == null) return false;
            float t = Enter(c.bounds, ray);
            hit = new RaycastHit { collider = c, distance = t, point = ray.origin + ray.direction * t };
            return true;
        }

        // The nearest collider that the ray enters (slab test); a box around the origin is passed by
        internal static Collider Nearest(Ray ray, float maxDistance) =>
            Live().Select(c => (c, t: Enter(c.bounds, ray))).Where(x => x.t >= 0 && x.t <= maxDistance)
                .OrderBy(x => x.t).Select(x => x.c).FirstOrDefault();

        static float Enter(Bounds b, Ray r)
        {
            float near = float.NegativeInfinity, far = float.PositiveInfinity;
            float[] o = { r.origin.x, r.origin.y, r.origin.z }, d = { r.direction.x, r.direction.y, r.direction.z };
            float[] min = { b.min.x, b.min.y, b.min.z }, max = { b.max.x, b.max.y, b.max.z };
            for (int i = 0; i < 3; i++)
            {
                if (Math.Abs(d[i]) < 1e-9) { if (o[i] < min[i] || o[i] > max[i]) return -1; continue; }
                float t1 = (min[i] - o[i]) / d[i], t2 = (max[i] - o[i]) / d[i];
                near = Math.Max(near, Math.Min(t1, t2));
                far = Math.Min(far, Math.Max(t1, t2));
            }
            return near <= far && far >= 0 ? near : -1;
        }

        static bool Overlap(Bounds a, Bounds b) =>
            a.min.x <= b.max.x && b.min.x <= a.max.x && a.min.y <= b.max.y && b.min.y <= a.max.y && a.min.z <= b.max.z && b.min.z <= a.max.z;

        internal static void Reset() => touching.Clear();

        internal static void Step()
        {
            foreach (Rigidbody rb in Engine.ActiveObjects().SelectMany(g => g.components.OfType<Rigidbody>()).Where(r => r.useGravity))
            {
                rb.velocity = rb.velocity + new Vector3(0, -9.81f * Time.deltaTime, 0);
                rb.transform.position = rb.transform.position + rb.velocity * Time.deltaTime;
            }
            List<Collider> live = Live();
            Bounds[] box = live.Select(c => c.bounds).ToArray();
            bool[] reacts = live.Select(c => c.isTrigger || c.GetComponent<Rigidbody>() != null).ToArray();
            HashSet<(Collider, Collider)> now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < live.Count; i++)
                for (int j = i + 1; j < live.Count; j++)
                {
                    Collider a = live[i], b = live[j];
                    // A pair gets trigger messages when either side is a trigger or has a
                    // Rigidbody on its own object, so two solid colliders also get OnTriggerEnter,
                    // where Unity would send OnCollisionEnter. No OnTriggerStay is sent, and
                    // overlapping bodies are never pushed apart.
                    if ((reacts[i] || reacts[j]) && a.owner != b.owner && Overlap(box[i], box[j])) now.Add(a.id < b.id ? (a, b) : (b, a));
                }
            foreach (var (a, b) in touching.Where(p => !now.Contains(p) && p.Item1.Live && p.Item2.Live).ToList()) Trigger("OnTriggerExit", a, b);
            foreach (var (a, b) in now.Where(p => !touching.Contains(p)).ToList()) Trigger("OnTriggerEnter", a, b);
            touching = now;
        }

        static void Trigger(string message, Collider a, Collider b)
        {
            if (a) a.gameObject.SendMessage(message, b, SendMessageOptions.DontRequireReceiver);
            if (b && a) b.gameObject.SendMessage(message, a, SendMessageOptions.DontRequireReceiver);
        }
    }
}
