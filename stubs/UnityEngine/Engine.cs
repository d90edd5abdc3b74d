// Stand-in for the Unity engine: the frame loop the host runs, with time, input, triggers, raycasts and coroutines.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        public const float FrameTime = 1 / 60f;

        internal static List<Component> components = new List<Component>();
        internal static List<Object> doomed = new List<Object>();
        static List<Routine> routines = new List<Routine>();
        static HashSet<(BoxCollider, BoxCollider)> touching = new HashSet<(BoxCollider, BoxCollider)>();
        static Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
        static GameObject pressed;
        static bool wasHeld;

        class Routine
        {
            public MonoBehaviour owner;
            public IEnumerator steps;
            public float wake;
        }

        public static void Prefab(GameObject g)
        {
            g.Each(x => x.prefab = true);
        }

        public static void Reset()
        {
            foreach (Component c in components)
            {
                c.destroyed = c.gameObject.destroyed = true;
            }
            components.Clear();
            doomed.Clear();
            routines.Clear();
            touching.Clear();
            pressed = null;
            wasHeld = Input.mouseHeld = Input.mouseUp = false;
            Input.keyUp = KeyCode.None;
            SceneManager.next = null;
            Time.time = Time.timeSinceLevelLoad = 0;
            Time.timeScale = 1;
        }

        public static void Frame()
        {
            Time.time += Time.deltaTime;
            Time.timeSinceLevelLoad += Time.deltaTime;
            for (int i = 0; i < components.Count; i++)
            {
                if (!components[i].awoken && Live(components[i]))
                {
                    components[i].awoken = true;
                    // Awake runs on the first Frame after a component is added, not during
                    // AddComponent or Instantiate as in Unity.
                    Send(components[i], "Awake");
                }
            }
            for (int i = 0; i < components.Count; i++)
            {
                if (components[i].awoken && !components[i].started && Live(components[i]))
                {
                    components[i].started = true;
                    Send(components[i], "Start");
                }
            }
            Mouse();
            Triggers();
            int count = components.Count;
            for (int i = 0; i < count; i++)
            {
                if (components[i].started && Live(components[i]))
                {
                    Send(components[i], "Update");
                }
            }
            foreach (Routine r in routines.ToArray())
            {
                if (r.wake <= Time.time)
                {
                    routines.Remove(r);
                    Resume(r.owner, r.steps);
                }
            }
            for (int i = 0; i < doomed.Count; i++)
            {
                Object.DestroyImmediate(doomed[i]);
            }
            doomed.Clear();
            components.RemoveAll(c => c.destroyed);
            SceneManager.Load();
            Input.keyUp = KeyCode.None;
            Input.mouseUp = false;
        }

        internal static bool Live(Component c)
        {
            return c && !c.gameObject.prefab && c.gameObject.activeInHierarchy;
        }

        internal static void Resume(MonoBehaviour owner, IEnumerator steps)
        {
            if (owner && steps.MoveNext())
            {
                // Any yielded value other than WaitForSeconds resumes with no delay here, whereas
                // Unity gives other yield instructions their own timing.
                WaitForSeconds w = steps.Current as WaitForSeconds;
                routines.Add(new Routine { owner = owner, steps = steps, wake = Time.time + (w != null ? w.seconds : 0) });
            }
        }

        internal static void Send(Component c, string name, params object[] args)
        {
            MethodInfo m;
            if (!methods.TryGetValue((c.GetType(), name), out m))
            {
                methods[(c.GetType(), name)] = m = c.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            }
            if (m != null)
            {
                m.Invoke(c, BindingFlags.DoNotWrapExceptions, null, args, null);
            }
        }

        static void SendAll(GameObject g, string name, params object[] args)
        {
            foreach (Component c in g.components.ToArray())
            {
                if (Live(c))
                {
                    Send(c, name, args);
                }
            }
        }

        static void Mouse()
        {
            if (Input.mouseHeld && !wasHeld && Camera.main)
            {
                Camera cam = Camera.main;
                RaycastHit[] hits = Physics.RaycastAll(cam.ScreenToWorldPoint(Input.mousePosition), cam.transform.forward, 1000);
                pressed = hits.Length > 0 ? hits[0].collider.gameObject : null;
                if (pressed)
                {
                    SendAll(pressed, "OnMouseDown");
                }
            }
            if (Input.mouseUp && pressed)
            {
                SendAll(pressed, "OnMouseUp");
                pressed = null;
            }
            wasHeld = Input.mouseHeld;
        }

        static void Triggers()
        {
            List<BoxCollider> boxes = new List<BoxCollider>(FindBoxes());
            HashSet<(BoxCollider, BoxCollider)> now = new HashSet<(BoxCollider, BoxCollider)>();
            for (int i = 0; i < boxes.Count; i++)
            {
                for (int j = i + 1; j < boxes.Count; j++)
                {
                    if (boxes[i].Overlaps(boxes[j]))
                    {
                        now.Add((boxes[i], boxes[j]));
                    }
                }
            }
            foreach ((BoxCollider a, BoxCollider b) in touching)
            {
                if (!now.Contains((a, b)) && Live(a) && Live(b))
                {
                    Pair(a, b, "OnTriggerExit");
                }
            }
            foreach ((BoxCollider a, BoxCollider b) in now)
            {
                Pair(a, b, touching.Contains((a, b)) ? "OnTriggerStay" : "OnTriggerEnter");
            }
            touching = now;
        }

        static void Pair(BoxCollider a, BoxCollider b, string message)
        {
            SendAll(a.gameObject, message, b);
            SendAll(b.gameObject, message, a);
        }

        internal static IEnumerable<BoxCollider> FindBoxes()
        {
            foreach (BoxCollider b in Object.FindObjectsOfType<BoxCollider>())
            {
                b.Bounds();
                yield return b;
            }
        }
    }

    public static class Time
    {
        public static float timeScale = 1;
        public static float timeSinceLevelLoad;
        internal static float time;

        /// <summary>
        /// Each frame lasts exactly 1/60 s times timeScale here; Unity measures the real time since
        /// the last frame.
        /// </summary>
        public static float deltaTime { get { return Engine.FrameTime * timeScale; } }
    }

    public enum KeyCode { None, A, D, S, W, UpArrow, DownArrow, LeftArrow, RightArrow }

    public static class Input
    {
        public static KeyCode keyUp;
        public static bool mouseHeld, mouseUp;
        public static Vector3 mousePosition;

        public static bool GetKeyUp(KeyCode key)
        {
            // Only one released key per frame can be reported here, while Unity reports every key
            // released that frame.
            return key == keyUp;
        }

        public static bool GetMouseButton(int button)
        {
            // Only the left button (0) is modeled, so other buttons always read false, unlike
            // Unity.
            return button == 0 && mouseHeld;
        }

        public static bool GetMouseButtonUp(int button)
        {
            return button == 0 && mouseUp;
        }
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 800 by 600, unlike Unity, where these give the current window size.
        /// </summary>
        public static int width = 800, height = 600;
    }

    public struct RaycastHit
    {
        public Collider collider;
        public Vector3 point;
        internal float distance;
    }

    public static class Physics
    {
        public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance)
        {
            List<RaycastHit> hits = new List<RaycastHit>();
            if (maxDistance > 0)
            {
                foreach (BoxCollider b in Engine.FindBoxes())
                {
                    float d = b.Enter(origin, direction);
                    if (d >= 0 && d <= maxDistance)
                    {
                        hits.Add(new RaycastHit { collider = b, point = origin + direction * d, distance = d });
                    }
                }
            }
            // Only BoxColliders are tested and hits come back nearest first; Unity's RaycastAll
            // tests all collider types and guarantees no order.
            hits.Sort((a, b) => a.distance.CompareTo(b.distance));
            return hits.ToArray();
        }
    }
}
