// Stand-in for the Unity engine (no renderer): Time, Debug, Resources, Application, Input, Screen, GUI,
// Android bridge, WWW, textures, materials and the plain components (renderer, collider, rigidbody,
// camera, audio, animation). Nothing is drawn; sound output is a printed line.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public static class Time
    {
        static System.Diagnostics.Stopwatch clock = System.Diagnostics.Stopwatch.StartNew();
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static int frameCount { get; internal set; }
        public static float realtimeSinceStartup { get { return (float)clock.Elapsed.TotalSeconds; } }
    }

    public static class Debug
    {
        public static void Log(object message) { Console.WriteLine(message); }
        public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
        public static void LogError(object message) { Console.WriteLine("Error: " + message); }
        public static void LogException(Exception e) { Console.WriteLine("Exception: " + e); }
    }

    /// <summary>Every path loads a blank placeholder of the asked type, one per path and type.</summary>
    public static class Resources
    {
        internal static Dictionary<string, Object> cache = new Dictionary<string, Object>();
        public static Object Load(string path) { return Load(path, typeof(GameObject)); }
        public static T Load<T>(string path) where T : Object { return Load(path, typeof(T)) as T; }
        public static Object Load(string path, Type type)
        {
            string key = type.Name + ":" + path;
            Object o;
            if (cache.TryGetValue(key, out o) && o) return o;
            string name = Path.GetFileName(path);
            if (typeof(Texture).IsAssignableFrom(type)) o = new Texture2D(2, 2);
            else if (type == typeof(AudioClip)) o = new AudioClip();
            else if (type == typeof(Material)) o = new Material();
            else
            {
                GameObject go = Engine.Prefab(new GameObject(name, false));
                o = typeof(Component).IsAssignableFrom(type) ? go.AddComponent(type) : go;
            }
            o.name = name;
            cache[key] = o;
            return o;
        }
    }

    public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }

    public static class Application
    {
        static string dataPath;
        public static RuntimePlatform platform { get { return RuntimePlatform.WindowsPlayer; } }
        public static string loadedLevelName { get; set; } = "";
        /// <summary>A temp folder, created on first use (settable for tests).</summary>
        public static string persistentDataPath
        {
            get
            {
                if (dataPath == null) dataPath = Path.Combine(Path.GetTempPath(), "mjgame-data");
                Directory.CreateDirectory(dataPath);
                return dataPath;
            }
            set { dataPath = value; }
        }
        public static void LoadLevel(string name) { loadedLevelName = name; }
        /// <summary>Writes a blank 1x1 PNG (nothing is rendered) under persistentDataPath.</summary>
        public static void CaptureScreenshot(string filename)
        {
            File.WriteAllBytes(Path.Combine(persistentDataPath, filename), Texture2D.BlankPng);
        }
    }

    public static class Input
    {
        public static Vector3 acceleration { get; set; }
    }

    public static class Screen
    {
        public static int width { get; set; } = 854;
        public static int height { get; set; } = 480;
    }

    public static class GUI
    {
        public static void Label(Rect position, string text) { Engine.GuiLabels.Add(text); }
    }

    /// <summary>No Android here: the class handle is zero and calls do nothing.</summary>
    public class AndroidJavaClass : IDisposable
    {
        public AndroidJavaClass(string className) { }
        public IntPtr GetRawClass() { return IntPtr.Zero; }
        public void CallStatic(string methodName, params object[] args) { }
        public T CallStatic<T>(string methodName, params object[] args) { return default(T); }
        public void Dispose() { }
    }

    /// <summary>A real HTTP GET in the background; yield it to wait until done.</summary>
    public class WWW : IDisposable
    {
        static readonly HttpClient client = new HttpClient();
        volatile bool done;
        byte[] m_Bytes;
        string m_Error;
        Texture2D m_Texture;

        public WWW(string url)
        {
            this.url = url;
            Task.Run(async () =>
            {
                try
                {
                    using (HttpResponseMessage r = await client.GetAsync(url))
                    {
                        m_Bytes = await r.Content.ReadAsByteArrayAsync();
                        if (!r.IsSuccessStatusCode) m_Error = (int)r.StatusCode + " " + r.ReasonPhrase;
                    }
                }
                catch (Exception e) { m_Error = e.Message; m_Bytes = new byte[0]; }
                done = true;
            });
        }
        public string url { get; private set; }
        public bool isDone { get { return done; } }
        public string error { get { return done ? m_Error : null; } }
        public byte[] bytes { get { return done ? m_Bytes : new byte[0]; } }
        public string text { get { return Encoding.UTF8.GetString(bytes); } }
        public Texture2D texture
        {
            get
            {
                if (m_Texture == null) { m_Texture = new Texture2D(2, 2); if (done) m_Texture.LoadImage(m_Bytes); }
                return m_Texture;
            }
        }
        public void Dispose() { }
    }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    public class Texture2D : Texture
    {
        internal static readonly byte[] BlankPng = Convert.FromBase64String(
            "iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mNkYPhfDwAChwGA60e6kgAAAABJRU5ErkJggg==");
        byte[] data;
        public Texture2D(int width, int height) { this.width = width; this.height = height; }
        /// <summary>Keeps the bytes; the size comes from a PNG header when there is one.</summary>
        public bool LoadImage(byte[] bytes)
        {
            if (bytes == null || bytes.Length == 0) return false;
            data = bytes;
            if (bytes.Length >= 24 && bytes[0] == 0x89 && bytes[1] == 'P' && bytes[2] == 'N' && bytes[3] == 'G')
            {
                width = bytes[16] << 24 | bytes[17] << 16 | bytes[18] << 8 | bytes[19];
                height = bytes[20] << 24 | bytes[21] << 16 | bytes[22] << 8 | bytes[23];
            }
            return true;
        }
        public byte[] EncodeToPNG() { return data != null ? (byte[])data.Clone() : (byte[])BlankPng.Clone(); }
        public void Apply() { }
    }

    public class Material : Object
    {
        Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();
        public Material() { }
        public Material(Material source)
        {
            name = source.name;
            mainTexture = source.mainTexture;
            color = source.color;
            offsets = new Dictionary<string, Vector2>(source.offsets);
        }
        public Texture mainTexture { get; set; }
        public Color color { get; set; } = Color.white;
        public void SetTextureOffset(string propertyName, Vector2 offset) { offsets[propertyName] = offset; }
        public Vector2 GetTextureOffset(string propertyName) { Vector2 v; offsets.TryGetValue(propertyName, out v); return v; }
        public Vector2 mainTextureOffset { get { return GetTextureOffset("_MainTex"); } set { SetTextureOffset("_MainTex", value); } }
    }

    public class Renderer : Component
    {
        [SerializeField] Material m_Shared;
        bool instanced;
        public bool enabled = true;
        /// <summary>This renderer's own copy of the shared material (made on first use).</summary>
        public Material material
        {
            get
            {
                if (!instanced) { m_Shared = m_Shared != null ? new Material(m_Shared) : new Material(); instanced = true; }
                return m_Shared;
            }
            set { m_Shared = value; instanced = true; }
        }
        public Material sharedMaterial { get { return m_Shared; } set { m_Shared = value; instanced = false; } }
    }

    public class MeshRenderer : Renderer { }

    public class Collider : Component
    {
        public bool enabled = true;
    }

    public class BoxCollider : Collider
    {
        public Vector3 center;
        public Vector3 size = Vector3.one;
    }

    /// <summary>No physics engine: the frame moves the object by velocity * dt; nothing collides.</summary>
    public class Rigidbody : Component
    {
        public Vector3 velocity;
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;
        public bool orthographic;
        public float fieldOfView = 60f;
        public static Camera main
        {
            get
            {
                foreach (GameObject g in Engine.objects)
                {
                    Camera c = g.activeInHierarchy ? g.GetComponent<Camera>() : null;
                    if (c != null && c.enabled) return c;
                }
                return null;
            }
        }
    }

    public class AudioClip : Object { }

    /// <summary>The audio device's stand-in: playing prints "[sound] clip".</summary>
    public class AudioSource : Behaviour
    {
        public AudioClip clip;
        public float volume = 1f;
        public bool mute;
        public bool loop;
        public bool isPlaying { get { return false; } }
        public void PlayOneShot(AudioClip clip) { PlayOneShot(clip, 1f); }
        public void PlayOneShot(AudioClip clip, float volumeScale)
        {
            if (clip != null && !mute) Console.WriteLine("[sound] " + clip.name);
        }
        public void Play() { PlayOneShot(clip); }
        public void Stop() { }
    }

    /// <summary>No animation data: Play only records the clip name.</summary>
    public class Animation : Behaviour
    {
        public string lastPlayed;
        public bool isPlaying { get { return false; } }
        public bool Play() { return true; }
        public bool Play(string animation) { lastPlayed = animation; return true; }
        public void Stop() { }
    }
}
