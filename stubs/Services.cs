// Stand-in for the UnityEngine services (not the real engine): time, logging, in-memory player prefs, the application,
// input, web requests (answered in process by GlobeLabs, never over the network), assets, audio and the Android bridge.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public sealed class SerializeField : Attribute
    {
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }

        public static void LogError(object message)
        {
            Console.WriteLine("ERROR: " + message);
        }
    }

    /// <summary>Kept in memory for the life of the process.</summary>
    public static class PlayerPrefs
    {
        internal static readonly Dictionary<string, object> values = new Dictionary<string, object>();

        public static int GetInt(string key, int defaultValue = 0)
        {
            object value;
            return values.TryGetValue(key, out value) && value is int ? (int)value : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            values[key] = value;
        }

        public static float GetFloat(string key, float defaultValue = 0f)
        {
            object value;
            return values.TryGetValue(key, out value) && value is float ? (float)value : defaultValue;
        }

        public static void SetFloat(string key, float value)
        {
            values[key] = value;
        }

        public static string GetString(string key, string defaultValue = "")
        {
            object value;
            return values.TryGetValue(key, out value) && value is string ? (string)value : defaultValue;
        }

        public static void SetString(string key, string value)
        {
            values[key] = value;
        }

        public static void Save()
        {
            // Nothing to write: the prefs live in memory.
        }
    }

    public enum NetworkReachability
    {
        NotReachable,
        ReachableViaCarrierDataNetwork,
        ReachableViaLocalAreaNetwork
    }

    public static class Application
    {
        public static NetworkReachability internetReachability { get; set; }

        public static void LoadLevelAdditive(string name)
        {
            Engine.LoadScene(name);
        }

        /// <summary>
        /// Unity closes the player here; this stub only logs and raises a flag, and the process
        /// keeps running.
        /// </summary>
        public static void Quit()
        {
            Debug.Log("Application.Quit");
            Engine.QuitRequested = true;
        }
    }

    public enum KeyCode
    {
        Escape = 27
    }

    public static class Input
    {
        internal static int mouseButtonDown = -1;
        internal static KeyCode? keyDown;

        public static Vector3 mousePosition { get; internal set; }

        public static bool GetMouseButtonDown(int button)
        {
            return mouseButtonDown == button;
        }

        public static bool GetKeyDown(KeyCode key)
        {
            return keyDown == key;
        }
    }

    public sealed class WaitForSeconds
    {
        internal readonly float seconds;

        public WaitForSeconds(float seconds)
        {
            this.seconds = seconds;
        }
    }

    public class WWWForm
    {
        internal readonly Dictionary<string, string> fields = new Dictionary<string, string>();

        public void AddField(string fieldName, string value)
        {
            fields[fieldName] = value;
        }
    }

    /// <summary>A web request; its answer comes from GlobeLabs on the next frame.</summary>
    public class WWW
    {
        public WWW(string url) : this(url, null)
        {
        }

        public WWW(string url, WWWForm form)
        {
            Engine.Later(() =>
            {
                text = GlobeLabs.Answer(url, form == null ? null : form.fields);
                isDone = true;
            });
        }

        public string text { get; private set; }
        public bool isDone { get; private set; }

        /// <summary>
        /// Uri.EscapeDataString writes a space as %20 with upper-case hex, where Unity's EscapeURL
        /// writes a space as + and uses lower-case hex.
        /// </summary>
        public static string EscapeURL(string s)
        {
            return Uri.EscapeDataString(s);
        }
    }

    public class Animator : Behaviour
    {
        public string state { get; private set; }

        public void Play(string stateName)
        {
            state = stateName;
        }
    }

    public class Material : Object
    {
    }

    public class Renderer : Component
    {
        public Material material { get; set; }
    }

    public class Texture2D : Object
    {
        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
        }

        public int width { get; private set; }
        public int height { get; private set; }
    }

    public class AudioClip : Object
    {
    }

    public class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public bool loop { get; set; }
        public float volume { get; set; } = 1f;
        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = clip != null;
        }

        public void Stop()
        {
            isPlaying = false;
        }
    }

    /// <summary>The Java side of the Android player: the activity and the Globe charger it holds.</summary>
    public class AndroidJavaObject
    {
        internal readonly string javaClass;

        internal AndroidJavaObject(string javaClass, bool unused)
        {
            this.javaClass = javaClass;
        }

        /// <summary>
        /// Only UnityPlayer.currentActivity is answered, and any other field throws
        /// ArgumentException; on a device the field is read from the Java class.
        /// </summary>
        public T GetStatic<T>(string fieldName)
        {
            if (javaClass == "com.unity3d.player.UnityPlayer" && fieldName == "currentActivity")
            {
                return (T)(object)new AndroidJavaObject("UnityPlayerActivity", false);
            }
            throw new ArgumentException("No static field " + fieldName + " in " + javaClass);
        }

        public T Call<T>(string methodName, params object[] args)
        {
            if (javaClass == "UnityPlayerActivity" && methodName == "getGlobeCharger")
            {
                return (T)(object)new AndroidJavaObject("GlobeCharger", false);
            }
            throw new ArgumentException("No method " + methodName + " in " + javaClass);
        }

        public void Call(string methodName, params object[] args)
        {
            if (javaClass == "GlobeCharger" && methodName == "charge")
            {
                GlobeLabs.Charge((string)args[0], (string)args[1], Convert.ToSingle(args[2]), (string)args[3]);
                return;
            }
            throw new ArgumentException("No method " + methodName + " in " + javaClass);
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className) : base(className, false)
        {
        }
    }
}
