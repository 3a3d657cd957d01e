// Stand-in for the Unity engine: sound, URLs, logs, saved preferences, resources, time and input.
// The speaker and the system are not there: AudioSource, Application.OpenURL and Debug.Log print what
// they would do.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;

namespace UnityEngine
{
    /// <summary>A blank named placeholder made by the host.</summary>
    public class AudioClip : Object
    {
        public AudioClip(string name) { this.name = name; }
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public bool loop;
        public float volume = 1;

        public void Play()
        {
            if (!(clip is null)) Engine.Out.WriteLine("[sound] " + clip.name + (loop ? " (looping)" : "") + " at volume " + volume.ToString("0.00", CultureInfo.InvariantCulture));
        }

        public void PlayOneShot(AudioClip clip)
        {
            if (!(clip is null)) Engine.Out.WriteLine("[sound] " + clip.name + " at volume " + volume.ToString("0.00", CultureInfo.InvariantCulture));
        }
    }

    public static class Application
    {
        public static void OpenURL(string url) { Engine.Out.WriteLine("[open url] " + url); }
    }

    public static class Debug
    {
        public static void Log(object message) { Engine.Out.WriteLine("[log] " + message); }
    }

    public static class WWW
    {
        /// <summary>Form-encodes, a space becoming '+'.</summary>
        public static string EscapeURL(string s) { return WebUtility.UrlEncode(s); }
    }

    /// <summary>Kept in a plain file that the host names; read on first use, written by Save.</summary>
    public static class PlayerPrefs
    {
        private static string sPath;
        private static Dictionary<string, string> sValues;

        internal static void reset(string path)
        {
            sPath = path;
            sValues = null;
        }

        private static Dictionary<string, string> values
        {
            get
            {
                if (sValues == null)
                {
                    sValues = new Dictionary<string, string>();
                    if (sPath != null && File.Exists(sPath))
                        foreach (var line in File.ReadAllLines(sPath))
                        {
                            int tab = line.IndexOf('\t');
                            if (tab > 0) sValues[line.Substring(0, tab)] = line.Substring(tab + 1);
                        }
                }
                return sValues;
            }
        }

        private static string get(string key) { return values.TryGetValue(key, out var value) ? value : null; }

        public static int GetInt(string key, int defaultValue = 0)
        {
            var value = get(key);
            return value == null ? defaultValue : int.Parse(value, CultureInfo.InvariantCulture);
        }

        public static float GetFloat(string key, float defaultValue = 0)
        {
            var value = get(key);
            return value == null ? defaultValue : float.Parse(value, CultureInfo.InvariantCulture);
        }

        public static string GetString(string key, string defaultValue = "") { return get(key) ?? defaultValue; }

        public static void SetInt(string key, int value) { values[key] = value.ToString(CultureInfo.InvariantCulture); }
        public static void SetFloat(string key, float value) { values[key] = value.ToString("R", CultureInfo.InvariantCulture); }
        public static void SetString(string key, string value) { values[key] = value; }

        public static void Save()
        {
            if (sPath == null) return;
            var lines = new List<string>();
            foreach (var pair in values) lines.Add(pair.Key + "\t" + pair.Value);
            File.WriteAllLines(sPath, lines);
        }
    }

    public class TextAsset : Object
    {
        public string text;
    }

    public static class Resources
    {
        internal static readonly Dictionary<string, Object> registered = new Dictionary<string, Object>();

        /// <summary>The host registers a prefab under a resource name.</summary>
        public static void Register(string name, Object prefab) { registered[name] = prefab; }

        /// <summary>A registered prefab, else Resources/NAME.txt beside the build as a TextAsset, else null.</summary>
        public static Object Load(string name)
        {
            if (registered.TryGetValue(name, out var prefab)) return prefab;
            var path = Path.Combine(AppContext.BaseDirectory, "Resources", name + ".txt");
            return File.Exists(path) ? new TextAsset { name = name, text = File.ReadAllText(path) } : null;
        }
    }

    public static class Time
    {
        /// <summary>
        /// A plain field any code can set here, whereas Unity's Time.deltaTime is read-only and
        /// measured by the engine.
        /// </summary>
        public static float deltaTime;
    }

    /// <summary>The host sets the mouse for each frame.</summary>
    public static class Input
    {
        private static bool sDown, sHeld, sUp;

        public static Vector3 mousePosition { get; private set; }

        public static void Set(Vector3 position, bool down, bool held, bool up)
        {
            mousePosition = position;
            sDown = down;
            sHeld = held;
            sUp = up;
        }

        /// <summary>
        /// Only button 0 can read as pressed in this stub, whereas Unity also reports the right (1)
        /// and middle (2) buttons.
        /// </summary>
        public static bool GetMouseButtonDown(int button) { return button == 0 && sDown; }
        public static bool GetMouseButton(int button) { return button == 0 && sHeld; }
        public static bool GetMouseButtonUp(int button) { return button == 0 && sUp; }
    }
}
