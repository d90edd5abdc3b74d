// Stand-in for the Unity engine (no registry serves Unity): objects, components and the transform hierarchy the game's scripts call.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool destroyed;

        public static implicit operator bool(Object o)
        {
            return !ReferenceEquals(o, null) && !o.destroyed;
        }

        public static bool operator ==(Object a, Object b)
        {
            if (!a || !b)
            {
                return !a && !b;
            }
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b)
        {
            return !(a == b);
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object
        {
            GameObject source = original as GameObject ?? (original as Component).gameObject;
            GameObject clone = source.Clone(null);
            clone.transform.position = position;
            clone.transform.rotation = rotation;
            if (original is GameObject)
            {
                return clone as T;
            }
            return clone.components[source.components.IndexOf(original as Component)] as T;
        }

        public static void Destroy(Object o)
        {
            Engine.doomed.Add(o);
        }

        public static void DestroyImmediate(Object o)
        {
            // A Component fails this cast and throws, and so does Destroy on a Component once
            // Frame runs; Unity destroys just that component. No OnDestroy message is sent, unlike
            // Unity.
            GameObject g = (GameObject)o;
            g.transform.SetParent(null);
            g.Each(x =>
            {
                x.destroyed = true;
                foreach (Component c in x.components)
                {
                    c.destroyed = true;
                }
            });
        }

        /// <summary>
        /// This takes any GameObject, even a child, and throws for a Component; Unity accepts
        /// components but keeps only root objects.
        /// </summary>
        public static void DontDestroyOnLoad(Object o)
        {
            ((GameObject)o).kept = true;
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            List<T> found = new List<T>();
            foreach (Component c in Engine.components)
            {
                if (c is T t && Engine.Live(c))
                {
                    found.Add(t);
                }
            }
            return found.ToArray();
        }

        public static T FindObjectOfType<T>() where T : Object
        {
            T[] found = FindObjectsOfType<T>();
            return found.Length > 0 ? found[0] : null;
        }
    }

    public class GameObject : Object
    {
        public string tag = "Untagged";
        public Transform transform;
        internal List<Component> components = new List<Component>();
        internal bool active = true, prefab, kept;

        public GameObject(string name)
        {
            this.name = name;
            transform = AddComponent<Transform>();
        }

        public GameObject gameObject { get { return this; } }
        public bool activeSelf { get { return active; } }
        public bool activeInHierarchy { get { return active && (!transform.parent || transform.parent.gameObject.activeInHierarchy); } }

        public void SetActive(bool a)
        {
            // Only the flag changes; Unity also sends OnEnable or OnDisable.
            active = a;
        }

        public T GetComponent<T>()
        {
            foreach (Component c in components)
            {
                if (c is T t)
                {
                    return t;
                }
            }
            return default(T);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T c = new T();
            Attach(c);
            return c;
        }

        /// <summary>
        /// A tag that is not defined gives an empty array in this stub, unlike Unity, which throws.
        /// </summary>
        public static GameObject[] FindGameObjectsWithTag(string tag)
        {
            List<GameObject> found = new List<GameObject>();
            foreach (Transform t in FindObjectsOfType<Transform>())
            {
                if (t.tag == tag)
                {
                    found.Add(t.gameObject);
                }
            }
            return found.ToArray();
        }

        internal void Attach(Component c)
        {
            c.gameObject = this;
            components.Add(c);
            Engine.components.Add(c);
        }

        internal void Each(Action<GameObject> f)
        {
            f(this);
            foreach (Transform child in transform.children.ToArray())
            {
                child.gameObject.Each(f);
            }
        }

        internal GameObject Clone(Transform parent)
        {
            GameObject g = new GameObject(name) { tag = tag, active = active };
            g.transform.SetParent(parent);
            g.transform.localPosition = transform.localPosition;
            g.transform.localRotation = transform.localRotation;
            g.transform.localScale = transform.localScale;
            for (int i = 1; i < components.Count; i++)
            {
                g.Attach(components[i].Copy());
            }
            foreach (Transform child in transform.children)
            {
                child.gameObject.Clone(g.transform);
            }
            return g;
        }
    }

    public class Component : Object
    {
        internal bool awoken, started;

        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public string tag { get { return gameObject.tag; } }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        public T GetComponentInParent<T>()
        {
            for (Transform t = transform; t; t = t.parent)
            {
                T c = t.gameObject.GetComponent<T>();
                if (c != null)
                {
                    return c;
                }
            }
            return default(T);
        }

        internal Component Copy()
        {
            // This is a shallow copy, so fields still point into the source hierarchy; Unity's
            // Instantiate remaps such references to the clones.
            Component c = (Component)MemberwiseClone();
            c.awoken = c.started = false;
            return c;
        }
    }

    public class MonoBehaviour : Component
    {
        public void StartCoroutine(IEnumerator routine)
        {
            Engine.Resume(this, routine);
        }

        public void Invoke(string method, float delay)
        {
            StartCoroutine(Later(method, delay));
        }

        IEnumerator Later(string method, float delay)
        {
            yield return new WaitForSeconds(delay);
            Engine.Send(this, method);
        }
    }

    public class WaitForSeconds
    {
        internal float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public class Transform : Component
    {
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;
        internal List<Transform> children = new List<Transform>();
        private Transform parentTransform;

        public Transform parent
        {
            get { return parentTransform; }
            set { SetParent(value); }
        }

        public Vector3 position
        {
            get { return parentTransform ? parentTransform.TransformPoint(localPosition) : localPosition; }
            set { localPosition = parentTransform ? parentTransform.InverseTransformPoint(value) : value; }
        }

        public Quaternion rotation
        {
            get { return parentTransform ? parentTransform.rotation * localRotation : localRotation; }
            set { localRotation = parentTransform ? Quaternion.Inverse(parentTransform.rotation) * value : value; }
        }

        /// <summary>
        /// Write-only here; Unity also lets eulerAngles be read.
        /// </summary>
        public Vector3 eulerAngles { set { rotation = Quaternion.Euler(value); } }
        public Vector3 up { get { return rotation * Vector3.up; } }
        public Vector3 forward { get { return rotation * Vector3.forward; } }

        public void SetParent(Transform p)
        {
            Vector3 pos = position;
            Quaternion rot = rotation;
            parentTransform?.children.Remove(this);
            parentTransform = p;
            p?.children.Add(this);
            // World position and rotation are kept but localScale is left unchanged, while Unity
            // also adjusts scale to keep the world scale.
            position = pos;
            rotation = rot;
        }

        public void Rotate(Vector3 eulers)
        {
            rotation = rotation * Quaternion.Euler(eulers);
        }

        public Vector3 TransformVector(Vector3 v)
        {
            v = localRotation * Vector3.Scale(localScale, v);
            return parentTransform ? parentTransform.TransformVector(v) : v;
        }

        public Vector3 TransformPoint(Vector3 p)
        {
            return position + TransformVector(p);
        }

        public Vector3 InverseTransformPoint(Vector3 p)
        {
            if (parentTransform)
            {
                p = parentTransform.InverseTransformPoint(p);
            }
            Vector3 v = Quaternion.Inverse(localRotation) * (p - localPosition);
            return new Vector3(v.x / localScale.x, v.y / localScale.y, v.z / localScale.z);
        }
    }
}
