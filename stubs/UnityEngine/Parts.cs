// Plain stand-in of the Unity engine: resources, sound, animation, cameras, renderers, particles, GUI.
// It is not Unity: nothing is drawn or heard; each part keeps what a player would see of it.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Resources
    {
        static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();
        internal static void Forget() => loaded.Clear();

        // Resources/path.prefab as a template, else any other Resources/path.* as a sound, else null.
        public static Object Load(string path)
        {
            if (!loaded.TryGetValue(path, out Object o))
            {
                string file = Path.Combine(AppContext.BaseDirectory, "Resources", path);
                string folder = Path.GetDirectoryName(file);
                if (File.Exists(file + ".prefab"))
                {
                    o = Read(file + ".prefab");
                }
                else if (Directory.Exists(folder) && Directory.GetFiles(folder, Path.GetFileName(file) + ".*").Length > 0)
                {
                    o = new AudioClip { name = Path.GetFileName(file) };
                }
                loaded[path] = o;
            }
            return o;
        }

        // One object a line, two spaces of indent a level: name, @x,y,z, off, component types.
        static GameObject Read(string file)
        {
            var levels = new List<GameObject>();
            foreach (string line in File.ReadAllLines(file))
            {
                if (line.Trim().Length == 0 || line.TrimStart().StartsWith("#"))
                {
                    continue;
                }
                int depth = (line.Length - line.TrimStart(' ').Length) / 2;
                string[] tokens = line.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
                var go = new GameObject(tokens[0], true);
                levels.RemoveRange(depth, levels.Count - depth);
                if (depth > 0)
                {
                    go.transform.SetParent(levels[depth - 1].transform);
                    go.transform.localPosition = Vector3.zero;
                }
                levels.Add(go);
                foreach (string token in tokens.Skip(1))
                {
                    if (token.StartsWith("@"))
                    {
                        float[] p = token.Substring(1).Split(',').Select(s => float.Parse(s, CultureInfo.InvariantCulture)).ToArray();
                        go.transform.localPosition = new Vector3(p[0], p[1], p[2]);
                    }
                    else if (token == "off")
                    {
                        go.activeSelf = false;
                    }
                    else
                    {
                        go.AddComponent(ComponentType(token));
                    }
                }
            }
            return levels[0];
        }

        static Type ComponentType(string name) => AppDomain.CurrentDomain.GetAssemblies()
            .SelectMany(a => a.GetTypes())
            .FirstOrDefault(t => t.Name == name && typeof(Component).IsAssignableFrom(t))
            ?? throw new InvalidDataException("no component type " + name);
    }

    public class AudioClip : Object { }

    public class AudioListener : Component { }

    public class AudioSource : Component
    {
        public AudioClip clip;
        /// <summary>The clip last played.</summary>
        public AudioClip played { get; private set; }
        public void Play() => played = clip;
    }

    public class Animator : Component
    {
        /// <summary>The state last played.</summary>
        public string state { get; private set; }
        public void Play(string stateName) => state = stateName;
        // Nothing is drawn, so a blend value has no effect.
        public void SetFloat(string name, float value, float dampTime, float deltaTime) { }
    }

    public class Camera : Component
    {
        // The first active camera in the scene.
        public static Camera main => Runtime.objects.Where(o => o.activeInHierarchy).Select(o => o.GetComponent<Camera>()).FirstOrDefault(c => c != null);
    }

    public class Material : Object
    {
        public Color color = new Color(1, 1, 1, 1);
    }

    public class Renderer : Component
    {
        public Material[] materials { get; } = { new Material() };
    }

    public class ParticleSystem : Component
    {
        // Its particles run for one second after its object is activated.
        public bool isStopped => Runtime.now - gameObject.activatedAt >= 1 - 1e-6;
    }

    public class RectTransform : Component
    {
        public Vector2 anchoredPosition;
    }

    public static class GUILayout
    {
        /// <summary>The texts of the toolbar drawn in the last frame, and the host's pending pick.</summary>
        public static string[] texts;
        public static int? pick;

        public static int Toolbar(int selected, string[] texts)
        {
            GUILayout.texts = texts;
            int result = pick ?? selected;
            pick = null;
            return result;
        }
    }
}
