// Stand-in for the Unity engine: scene loading, with the scenes the host registers by name.
using System;
using System.Collections.Generic;

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
    }

    public static class SceneManager
    {
        public static Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        internal static string next;
        static Scene active;

        public static Scene GetActiveScene()
        {
            return active;
        }

        public static void LoadScene(string name)
        {
            next = name;
        }

        internal static void Load()
        {
            if (next == null)
            {
                return;
            }
            foreach (Component c in Engine.components.ToArray())
            {
                if (c is Transform && !c.destroyed && !c.transform.parent && !c.gameObject.kept)
                {
                    Object.DestroyImmediate(c.gameObject);
                }
            }
            Engine.components.RemoveAll(c => c.destroyed);
            active.name = next;
            next = null;
            Time.timeSinceLevelLoad = 0;
            // An unregistered name throws here after the old scene's objects are destroyed; Unity
            // logs an error and loads nothing.
            scenes[active.name]();
        }
    }
}
