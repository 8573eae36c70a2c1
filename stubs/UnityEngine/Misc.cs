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
        public static float time { get; internal set; }
        public static float deltaTime { get; internal set; }
        public static int frameCount { get; internal set; }
    }

    public static class Debug
    {
        public static void LogError(object message) { Console.WriteLine("Error: " + message); }
    }

    /// <summary>Every path loads a blank placeholder of the asked type, one per path and type.</summary>
    public static class Resources
    {
        internal static Dictionary<string, Object> cache = new Dictionary<string, Object>();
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

    public enum RuntimePlatform { WindowsPlayer = 2, Android = 11 }

    public static class Application
    {
        static string dataPath;
        /// <summary>
        /// Always reports WindowsPlayer, whatever the host. Unity reports the platform it actually
        /// runs on, so Android-only branches never run under this stub.
        /// </summary>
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
        /// <summary>
        /// Only records the name: nothing is unloaded or loaded. Unity's LoadLevel replaces the
        /// scene and destroys its objects.
        /// </summary>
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
        /// <summary>
        /// The position is ignored and nothing is drawn; the text is only collected in
        /// Engine.GuiLabels. Unity draws the label in that rectangle.
        /// </summary>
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

    /// <summary>A real HTTP GET in the background; a coroutine yields it to wait until done.</summary>
    public class WWW
    {
        static readonly HttpClient client = new HttpClient();
        volatile bool done;
        byte[] m_Bytes;
        string m_Error;
        Texture2D m_Texture;

        public WWW(string url)
        {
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
            // Any non-empty bytes are accepted and true is returned. Unity decodes PNG or JPG data
            // and returns false for data it cannot decode.
            data = bytes;
            if (bytes.Length >= 24 && bytes[0] == 0x89 && bytes[1] == 'P' && bytes[2] == 'N' && bytes[3] == 'G')
            {
                width = bytes[16] << 24 | bytes[17] << 16 | bytes[18] << 8 | bytes[19];
                height = bytes[20] << 24 | bytes[21] << 16 | bytes[22] << 8 | bytes[23];
            }
            return true;
        }
        public byte[] EncodeToPNG() { return data != null ? (byte[])data.Clone() : (byte[])BlankPng.Clone(); }
    }

    public class Material : Object
    {
        Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>();
        public Material() { }
        public Material(Material source)
        {
            name = source.name;
            mainTexture = source.mainTexture;
            offsets = new Dictionary<string, Vector2>(source.offsets);
        }
        public Texture mainTexture { get; set; }
        public void SetTextureOffset(string propertyName, Vector2 offset) { offsets[propertyName] = offset; }
        public Vector2 GetTextureOffset(string propertyName) { Vector2 v; offsets.TryGetValue(propertyName, out v); return v; }
    }

    public class Renderer : Component
    {
        [SerializeField] Material m_Shared;
        bool instanced;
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
    }

    public class Collider : Component
    {
        public bool enabled = true;
    }

    public class BoxCollider : Collider { }

    /// <summary>No physics engine: the frame moves the object by velocity * dt; nothing collides.</summary>
    public class Rigidbody : Component
    {
        public Vector3 velocity;
    }

    public class Camera : Behaviour
    {
        public float orthographicSize = 5f;
    }

    public class AudioClip : Object { }

    /// <summary>The audio device's stand-in: playing prints "[sound] clip".</summary>
    public class AudioSource : Behaviour
    {
        public void PlayOneShot(AudioClip clip)
        {
            if (clip != null) Console.WriteLine("[sound] " + clip.name);
        }
    }

    /// <summary>No animation data: Play does nothing.</summary>
    public class Animation : Behaviour
    {
        /// <summary>
        /// Returns true even for a name with no clip. Unity's Play returns false when the animation
        /// cannot be played.
        /// </summary>
        public bool Play(string animation) { return true; }
    }
}
