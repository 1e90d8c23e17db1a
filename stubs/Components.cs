// Stand-in for the Unity engine (a host program that this machine lacks), not Unity's code: the
// renderer, effect, sound, camera, input, saved-settings and resource parts that the game's
// scripts call. Nothing is drawn or heard; each keeps the state that the scripts set and read.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public class Material : Object
    {
        readonly Dictionary<string, Color> _colors = new Dictionary<string, Color>();
        readonly Dictionary<string, float> _floats = new Dictionary<string, float>();

        public Material() { }

        public Material(Material source)
        {
            name = source.name;
            _colors = new Dictionary<string, Color>(source._colors);
            _floats = new Dictionary<string, float>(source._floats);
        }

        public void SetColor(string property, Color color) => _colors[property] = color;
        public Color GetColor(string property) => _colors.GetValueOrDefault(property);
        public void SetFloat(string property, float value) => _floats[property] = value;
        public float GetFloat(string property) => _floats.GetValueOrDefault(property);
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        public Material sharedMaterial = new Material();
        Material _material;

        // The renderer's own copy of the shared material, made on first use, as Unity does.
        public Material material
        {
            get
            {
                if (_material == null) sharedMaterial = _material = new Material(sharedMaterial);
                return _material;
            }
        }
    }

    public class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }

        public void Play() => isPlaying = true;
    }

    public class Animation : Behaviour
    {
        string _playing;

        public bool Play(string animation)
        {
            _playing = animation;
            return true;
        }

        public bool IsPlaying(string animation) => _playing == animation;
    }

    public class AudioSource : Behaviour
    {
        public float volume = 1;
        public bool isPlaying { get; private set; }

        public void Play() => isPlaying = true;
        public void Stop() => isPlaying = false;
    }

    // A plain perspective projection onto a fixed 1280 x 720 screen, 60 degrees high.
    public class Camera : Behaviour
    {
        const float Width = 1280, Height = 720;
        static readonly float Focal = Height / 2 / (float)Math.Tan(Math.PI / 6);

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            Vector3 local = Quaternion.Inverse(transform.rotation) * (position - transform.position);
            return new Vector3(Width / 2 + local.x / local.z * Focal, Height / 2 + local.y / local.z * Focal, local.z);
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            var local = new Vector3((position.x - Width / 2) * position.z / Focal, (position.y - Height / 2) * position.z / Focal, position.z);
            return transform.position + transform.rotation * local;
        }
    }

    // Mouse button 0, pressed and released by the host loop.
    public static class Input
    {
        public static bool GetMouseButtonDown(int button) => button == 0 && HostLoop._mouseDown;
        public static bool GetMouseButtonUp(int button) => button == 0 && HostLoop._mouseUp;
    }

    // Kept in memory for the run.
    public static class PlayerPrefs
    {
        internal static readonly Dictionary<string, int> _ints = new Dictionary<string, int>();

        public static int GetInt(string key, int defaultValue = 0) => _ints.GetValueOrDefault(key, defaultValue);
        public static void SetInt(string key, int value) => _ints[key] = value;
    }

    public static class Resources
    {
        static readonly Dictionary<string, Object> _loaded = new Dictionary<string, Object>();

        // Reads Resources/<path>.prefab beside the program, once, into a template that only
        // Instantiate brings into the scene. The first line is the root, each later line a child
        // path; three numbers on a line are its local position, other words name its components' types.
        public static Object Load(string path)
        {
            if (_loaded.TryGetValue(path, out Object loaded)) return loaded;
            GameObject root = null;
            foreach (string line in File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "Resources", path + ".prefab")))
            {
                string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
                if (words.Length == 0) continue;
                int slash = words[0].LastIndexOf('/');
                var obj = new GameObject(words[0].Substring(slash + 1)) { _template = true };
                if (root == null) root = obj;
                else obj.transform.Attach(slash < 0 ? root.transform : root.transform.Find(words[0].Substring(0, slash)));
                float[] numbers = words.Skip(1).Select(Number).Where(n => n.HasValue).Select(n => n.Value).ToArray();
                if (numbers.Length == 3) obj.transform.localPosition = new Vector3(numbers[0], numbers[1], numbers[2]);
                foreach (string type in words.Skip(1).Where(w => Number(w) == null)) obj.AddComponent(FindType(type));
            }
            return _loaded[path] = root;
        }

        static float? Number(string word) =>
            float.TryParse(word, NumberStyles.Float, CultureInfo.InvariantCulture, out float n) ? n : null;

        // A stand-in type of this assembly or one of the game's, by its name.
        static Type FindType(string name) => AppDomain.CurrentDomain.GetAssemblies()
            .Select(assembly => assembly.GetType("UnityEngine." + name) ?? assembly.GetType(name))
            .First(type => type != null && typeof(Component).IsAssignableFrom(type));
    }
}
