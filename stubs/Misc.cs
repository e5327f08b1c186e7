// Stand-in for Unity's engine (not Unity's code): time, input set by the host, PlayerPrefs kept in a file,
// the console, the screen, cameras, sprites, audio (nothing is heard), animators, renderers and attributes.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public static class Time
    {
        public static float timeScale = 1f;
        public static float deltaTime { get; private set; }
        public static float unscaledDeltaTime { get; private set; }
        public static double timeAsDouble { get; private set; }
        public static float time { get { return (float)timeAsDouble; } }
        public static int frameCount { get; private set; }

        internal static void Advance(float dt)
        {
            frameCount++;
            unscaledDeltaTime = dt;
            deltaTime = dt * timeScale;
            timeAsDouble += deltaTime;
        }

        internal static void Clear()
        {
            timeScale = 1f;
            deltaTime = unscaledDeltaTime = 0f;
            timeAsDouble = 0;
            frameCount = 0;
        }
    }

    /// <summary>
    /// Only two keys exist here, whereas Unity's KeyCode has a member for each key and button.
    /// </summary>
    public enum KeyCode { Alpha0, R }

    public static class Input
    {
        static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
        static readonly Dictionary<string, int> pressedFrames = new Dictionary<string, int>();

        /// <summary>Host side: an axis or button's value from the next frame on; going from 0 presses it.</summary>
        public static void SetAxis(string name, float value)
        {
            if (GetAxis(name) == 0f && value != 0f) pressedFrames[name] = Time.frameCount + 1;
            axes[name] = value;
        }

        public static void SetButton(string name, bool held) { SetAxis(name, held ? 1f : 0f); }
        public static void SetKey(KeyCode key, bool held) { SetButton("key:" + key, held); }

        /// <summary>
        /// An axis name that was never set reads 0 here, whereas Unity throws for an axis not
        /// defined in its input settings. The value also comes back raw, without the smoothing
        /// Unity applies to GetAxis.
        /// </summary>
        public static float GetAxis(string name) { return axes.TryGetValue(name, out float v) ? v : 0f; }
        public static bool GetButton(string name) { return GetAxis(name) != 0f; }
        public static bool GetButtonDown(string name) { return pressedFrames.TryGetValue(name, out int f) && f == Time.frameCount; }
        public static bool GetKeyDown(KeyCode key) { return GetButtonDown("key:" + key); }

        internal static void Clear()
        {
            axes.Clear();
            pressedFrames.Clear();
        }
    }

    public static class PlayerPrefs
    {
        static Dictionary<string, object> data;
        static string path = Path.Combine(Path.GetTempPath(), "unity-stand-in-playerprefs.txt");

        /// <summary>Host side: the file that Save writes and the first use reads.</summary>
        public static string FilePath
        {
            get { return path; }
            set { path = value; data = null; }
        }

        static Dictionary<string, object> Data()
        {
            if (data != null) return data;
            data = new Dictionary<string, object>();
            if (!File.Exists(path)) return data;
            foreach (string line in File.ReadAllLines(path))
            {
                string[] p = line.Split('\t');
                if (p.Length != 3) continue;
                string key = Uri.UnescapeDataString(p[1]), value = Uri.UnescapeDataString(p[2]);
                data[key] = p[0] == "i" ? int.Parse(value) : p[0] == "f" ? float.Parse(value, System.Globalization.CultureInfo.InvariantCulture) : (object)value;
            }
            return data;
        }

        public static int GetInt(string key, int defaultValue = 0) { return Data().TryGetValue(key, out object v) && v is int i ? i : defaultValue; }
        public static float GetFloat(string key, float defaultValue = 0f) { return Data().TryGetValue(key, out object v) && v is float f ? f : defaultValue; }
        public static string GetString(string key, string defaultValue = "") { return Data().TryGetValue(key, out object v) && v is string s ? s : defaultValue; }
        public static void SetInt(string key, int value) { Data()[key] = value; }
        public static void SetFloat(string key, float value) { Data()[key] = value; }
        public static void SetString(string key, string value) { Data()[key] = value; }
        public static bool HasKey(string key) { return Data().ContainsKey(key); }
        public static void DeleteKey(string key) { Data().Remove(key); }
        public static void DeleteAll() { Data().Clear(); }

        public static void Save()
        {
            List<string> lines = new List<string>();
            foreach (KeyValuePair<string, object> p in Data())
            {
                string type = p.Value is int ? "i" : p.Value is float ? "f" : "s";
                string value = Convert.ToString(p.Value, System.Globalization.CultureInfo.InvariantCulture);
                lines.Add(type + "\t" + Uri.EscapeDataString(p.Key) + "\t" + Uri.EscapeDataString(value));
            }
            File.WriteAllLines(path, lines);
        }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogError(object message) { Console.WriteLine("Error: " + message); }

        public static void LogException(Exception exception)
        {
            Host.Errors.Add(exception);
            Console.WriteLine("Exception: " + exception);
        }
    }

    public static class Screen
    {
        /// <summary>
        /// Width and height stay 0 until SetResolution is called, whereas Unity reports the real
        /// window size from the start.
        /// </summary>
        public static int width { get; private set; }
        public static int height { get; private set; }
        public static bool fullScreen { get; private set; }

        public static void SetResolution(int width, int height, bool fullscreen, int preferredRefreshRate = 0)
        {
            Screen.width = width;
            Screen.height = height;
            fullScreen = fullscreen;
        }
    }

    public class Camera : Behaviour
    {
        /// <summary>The enabled camera tagged "MainCamera".</summary>
        public static Camera main
        {
            get
            {
                foreach (Component c in Host.components)
                {
                    if (c is Camera camera && camera.running && camera.tag == "MainCamera") return camera;
                }
                return null;
            }
        }
    }

    /// <summary>A blank placeholder: nothing is drawn.</summary>
    public class Sprite : Object { }

    public class AudioClip : Object
    {
        public float length { get; private set; }

        public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
        {
            return new AudioClip { name = name, length = (float)lengthSamples / frequency };
        }
    }

    /// <summary>Plays nothing: it keeps its clip, volume and pitch, and runs its time while playing.</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public float pitch = 1f;
        public bool loop;
        public float time;
        bool playing, paused;

        public bool isPlaying { get { return playing; } }

        public void Play() { if (clip == null) return; playing = true; paused = false; }
        public void Pause() { if (playing) paused = true; playing = false; }
        public void UnPause() { if (paused) playing = true; paused = false; }
        public void Stop() { playing = paused = false; time = 0f; }

        internal void Tick(float dt)
        {
            if (!playing || !running || clip == null) return;
            time += dt * pitch;
            if (time < clip.length) return;
            if (loop) time %= clip.length; else Stop();
        }
    }

    public class Animator : Behaviour
    {
        /// <summary>Host side: the state last asked for by Play.</summary>
        public string playedState { get; private set; }

        public void Play(string stateName) { playedState = stateName; }
    }

    public class Material : Object
    {
        readonly Dictionary<string, float> floats = new Dictionary<string, float>();

        public void SetFloat(string name, float value) { floats[name] = value; }
        public float GetFloat(string name) { return floats.TryGetValue(name, out float v) ? v : 0f; }
    }

    public class Renderer : Component
    {
        Material ownMaterial;

        /// <summary>
        /// The first read makes a new empty Material, whereas Unity's gives an instance copied from
        /// the renderer's shared material.
        /// </summary>
        public Material material { get { return ownMaterial ?? (ownMaterial = new Material()); } set { ownMaterial = value; } }
    }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
        public Color color = Color.white;
        public bool flipX, flipY;
    }

    public class SerializeField : Attribute { }
    public class HideInInspector : Attribute { }
    public class MultilineAttribute : Attribute { }
    public class TextAreaAttribute : Attribute { }

    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Method)]
    public class ExecuteInEditMode : Attribute { }

    public class HeaderAttribute : Attribute
    {
        /// <summary>
        /// The header text is dropped, whereas Unity's attribute keeps it in its header field.
        /// </summary>
        public HeaderAttribute(string header) { }
    }

    public class RangeAttribute : Attribute
    {
        /// <summary>
        /// Min and max are dropped, whereas Unity's attribute keeps them in its min and max fields.
        /// </summary>
        public RangeAttribute(float min, float max) { }
    }

    public class CreateAssetMenuAttribute : Attribute
    {
        public string menuName { get; set; }
        public string fileName { get; set; }
    }

    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true, Inherited = true)]
    public class RequireComponent : Attribute
    {
        public Type m_Type0, m_Type1, m_Type2;

        /// <summary>
        /// Only the one-type constructor exists and nothing adds the required component, whereas
        /// Unity also takes two or three types and adds missing components when the script is
        /// added.
        /// </summary>
        public RequireComponent(Type type) { m_Type0 = type; }
    }
}
