// Stand-in for the Unity engine: camera, colliders, renderers, audio and attributes the game's scripts call.
using System;

namespace UnityEngine
{
    public class Camera : Component
    {
        public float orthographicSize = 5;

        public static Camera main
        {
            get
            {
                GameObject[] tagged = GameObject.FindGameObjectsWithTag("MainCamera");
                return tagged.Length > 0 ? tagged[0].GetComponent<Camera>() : null;
            }
        }

        /// <summary>
        /// This stub maps screen points as an orthographic camera of orthographicSize and passes
        /// p.z through, whereas Unity's Camera uses its own projection, perspective unless set
        /// otherwise.
        /// </summary>
        public Vector3 ScreenToWorldPoint(Vector3 p)
        {
            float h = orthographicSize, w = h * Screen.width / Screen.height;
            return transform.TransformPoint(new Vector3((p.x / Screen.width * 2 - 1) * w, (p.y / Screen.height * 2 - 1) * h, p.z));
        }
    }

    public class Collider : Component
    {
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
        internal Vector3 min, max;

        internal void Bounds()
        {
            Vector3 c = transform.TransformPoint(center), e = Vector3.zero;
            for (int i = 0; i < 3; i++)
            {
                Vector3 axis = transform.TransformVector(new Vector3(i == 0 ? size.x / 2 : 0, i == 1 ? size.y / 2 : 0, i == 2 ? size.z / 2 : 0));
                e = e + new Vector3(Math.Abs(axis.x), Math.Abs(axis.y), Math.Abs(axis.z));
            }
            min = c - e;
            max = c + e;
        }

        internal bool Overlaps(BoxCollider o)
        {
            for (int i = 0; i < 3; i++)
            {
                if (min[i] >= o.max[i] || o.min[i] >= max[i])
                {
                    return false;
                }
            }
            return true;
        }

        internal float Enter(Vector3 o, Vector3 d)
        {
            float near = float.NegativeInfinity, far = float.PositiveInfinity;
            for (int i = 0; i < 3; i++)
            {
                if (d[i] == 0)
                {
                    if (o[i] <= min[i] || o[i] >= max[i])
                    {
                        return -1;
                    }
                    continue;
                }
                float a = (min[i] - o[i]) / d[i], b = (max[i] - o[i]) / d[i];
                near = Math.Max(near, Math.Min(a, b));
                far = Math.Min(far, Math.Max(a, b));
            }
            return near >= 0 && near < far ? near : -1;
        }
    }

    public class Material : Object
    {
        public Color color = Color.white;
        internal MeshRenderer owner;
    }

    public class MeshRenderer : Component
    {
        private Material shared;

        /// <summary>
        /// The getter copies only the colour into a new per-renderer Material, while Unity's clones
        /// the whole shared material.
        /// </summary>
        public Material material
        {
            get
            {
                if (shared == null || shared.owner != this)
                {
                    shared = new Material { color = shared == null ? Color.white : shared.color, owner = this };
                }
                return shared;
            }
            set { shared = value; }
        }
    }

    public class SpriteRenderer : Component
    {
        public Color color = Color.white;
    }

    public class AudioClip : Object
    {
    }

    public class AudioSource : Component
    {
        public AudioClip lastPlayed;

        /// <summary>
        /// This stub only records the clip, while Unity plays it.
        /// </summary>
        public void PlayOneShot(AudioClip clip)
        {
            lastPlayed = clip;
        }
    }

    public class ExecuteInEditMode : Attribute
    {
    }
}

namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text = "";
    }
}
