// Stand-in for the rest of Unity's engine API (UnityEngine) that the game uses: camera maths,
// screen, application, PlayerPrefs in memory, keys, logging, Resources, and plain animators,
// particles, renderers, sprites, textures (with real PNG files) and sounds. Nothing is drawn or
// heard; what plays is written to UnityHost.Events.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
    /// <summary>
    /// Mimics Unity's camera, screen, application, input, resource, animation, rendering, texture
    /// and audio classes with in-memory state that the host sets and reads, and departs from Unity
    /// in the places marked below.
    /// </summary>
    public class Camera : Behaviour
    {
        public float orthographicSize = 5;

        // The first active camera tagged "MainCamera".
        public static Camera main
        {
            get
            {
                foreach (Camera c in Object.FindObjectsOfType<Camera>())
                {
                    if (c.enabled && c.tag == "MainCamera")
                    {
                        return c;
                    }
                }
                return null;
            }
        }

        float HalfWidth { get { return orthographicSize * Screen.width / Screen.height; } }

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector3 d = position - transform.position;
            // Only the camera's position and orthographicSize are used, so this works as an
            // orthographic camera with no rotation; Unity also applies the camera's rotation and,
            // for a perspective camera, its projection.
            return new Vector3(d.x / (2 * HalfWidth) + 0.5f, d.y / (2 * orthographicSize) + 0.5f, d.z);
        }

        public Vector3 ViewportToWorldPoint(Vector3 position)
        {
            Vector3 c = transform.position;
            return new Vector3(c.x + (position.x - 0.5f) * 2 * HalfWidth, c.y + (position.y - 0.5f) * 2 * orthographicSize, c.z + position.z);
        }
    }

    public static class Screen
    {
        public static int width { get; internal set; }
        public static int height { get; internal set; }
    }

    public enum SystemLanguage
    {
        Chinese,
        English,
        ChineseSimplified,
        ChineseTraditional
    }

    public static class Application
    {
        /// <summary>
        /// Always true here, whereas Unity gives false in the editor outside play mode.
        /// </summary>
        public static bool isPlaying { get { return true; } }
        public static SystemLanguage systemLanguage { get; internal set; }
        static string sPersistentDataPath;

        // The player's data folder exists whenever the game reads its path.
        public static string persistentDataPath
        {
            get
            {
                Directory.CreateDirectory(sPersistentDataPath);
                return sPersistentDataPath;
            }
            internal set { sPersistentDataPath = value; }
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }

        public static void LogWarning(object message)
        {
            Console.WriteLine("Warning: " + message);
        }

        public static void LogError(object message)
        {
            Console.WriteLine("Error: " + message);
        }
    }

    public static class PlayerPrefs
    {
        internal static readonly Dictionary<string, object> sValues = new Dictionary<string, object>();

        public static int GetInt(string key, int defaultValue)
        {
            object v;
            return sValues.TryGetValue(key, out v) && v is int ? (int)v : defaultValue;
        }

        public static void SetInt(string key, int value)
        {
            sValues[key] = value;
        }

        public static float GetFloat(string key, float defaultValue)
        {
            object v;
            return sValues.TryGetValue(key, out v) && v is float ? (float)v : defaultValue;
        }

        public static void SetFloat(string key, float value)
        {
            sValues[key] = value;
        }

        public static void DeleteAll()
        {
            sValues.Clear();
        }
    }

    public enum Space
    {
        World,
        Self
    }

    public enum KeyCode
    {
        None = 0,
        Escape = 27
    }

    public static class Input
    {
        internal static readonly List<KeyCode> sKeysUp = new List<KeyCode>();
        // Pointer events the host fed for this frame, in world space; UICamera reads them.
        internal static readonly List<KeyValuePair<string, Vector3>> sPointer = new List<KeyValuePair<string, Vector3>>();

        public static bool GetKeyUp(KeyCode key)
        {
            return sKeysUp.Contains(key);
        }

        internal static void EndFrame()
        {
            sKeysUp.Clear();
            sPointer.Clear();
        }
    }

    public static class Resources
    {
        internal static readonly Dictionary<string, Func<Object>> sAssets = new Dictionary<string, Func<Object>>(StringComparer.OrdinalIgnoreCase);
        internal static readonly Dictionary<string, Object> sLoaded = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);

        public static Object Load(string path)
        {
            return Load<Object>(path);
        }

        // Registered assets are built once, outside the scene. Missing art is a blank placeholder
        // named like its file; a missing particle effect is an empty particle system.
        public static T Load<T>(string path) where T : Object
        {
            Object asset;
            if (!sLoaded.TryGetValue(path + ":" + typeof(T).Name, out asset))
            {
                Func<Object> build;
                bool wasAssetMode = Engine.sAssetMode;
                Engine.sAssetMode = true;
                try
                {
                    // Unity gives null for a path with no asset; here null comes only when
                    // Placeholder has nothing for the requested type.
                    asset = sAssets.TryGetValue(path, out build) ? build() : Placeholder(typeof(T), path);
                }
                finally
                {
                    Engine.sAssetMode = wasAssetMode;
                }
                sLoaded[path + ":" + typeof(T).Name] = asset;
            }
            return asset as T;
        }

        static Object Placeholder(Type type, string path)
        {
            string name = path.Substring(path.LastIndexOf('/') + 1);
            if (type == typeof(Sprite))
            {
                return new Sprite { name = name };
            }
            if (type == typeof(AudioClip))
            {
                return new AudioClip { name = name };
            }
            if (type == typeof(GameObject) && path.StartsWith("Particles/", StringComparison.OrdinalIgnoreCase))
            {
                GameObject go = new GameObject(name);
                go.AddComponent<ParticleSystem>();
                return go;
            }
            return null;
        }

        public static AsyncOperation UnloadUnusedAssets()
        {
            // Unloads nothing and is done at once; in Unity the operation finishes asynchronously.
            return new AsyncOperation { isDone = true };
        }
    }

    public class Animator : Behaviour
    {
        public void Play(string stateName)
        {
            Play(stateName, -1);
        }

        public void Play(string stateName, int layer)
        {
            // Only traces the call; the state does not change, unlike a Unity animator.
            UnityHost.Trace("animator " + name + " " + stateName);
        }

        // The controller's state behaviours, which the host attaches (UnityHost.AddStateBehaviour):
        // each enters its state when its trigger is set.
        internal List<KeyValuePair<string, StateMachineBehaviour>> mStateBehaviours = new List<KeyValuePair<string, StateMachineBehaviour>>();

        public void SetTrigger(string name)
        {
            UnityHost.Trace("animator " + this.name + " trigger " + name);
            foreach (KeyValuePair<string, StateMachineBehaviour> state in mStateBehaviours)
            {
                if (state.Key == name)
                {
                    // The state behaviour runs at once, inside SetTrigger, with an empty state
                    // info and layer 0; in Unity states are entered during the animator's own
                    // update.
                    state.Value.OnStateEnter(this, new AnimatorStateInfo(), 0);
                }
            }
        }
    }

    public struct AnimatorStateInfo
    {
    }

    public class ScriptableObject : Object
    {
    }

    public abstract class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex)
        {
        }
    }

    public sealed class ParticleSystem : Component
    {
        public bool isPlaying { get; private set; }

        public void Play()
        {
            isPlaying = true;
            // Unity's Play() also plays child particle systems by default; this one affects only
            // itself.
            UnityHost.Trace("particle " + name + " play");
        }

        public void Stop()
        {
            isPlaying = false;
        }
    }

    public sealed class Material : Object
    {
        public Color color { get; set; } = Color.white;
    }

    public class Renderer : Component
    {
        Material mMaterial;

        public bool enabled { get; set; } = true;

        public Material material
        {
            get { return mMaterial ?? (mMaterial = new Material()); }
            set { mMaterial = value; }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public sealed class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }
        public Color color { get; set; } = Color.white;
    }

    public sealed class Sprite : Object
    {
        public Texture2D texture { get; private set; }
        public Bounds bounds { get; private set; }

        // 100 pixels to a unit, as Unity imports sprites.
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            // The pivot and the rect's position are ignored, so the bounds are always centred on
            // the sprite's origin; in Unity a pivot away from the centre shifts them.
            return new Sprite { texture = texture, bounds = new Bounds { size = new Vector3(rect.width / 100, rect.height / 100, 0) } };
        }
    }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    // Pixels are kept as RGBA bytes, rows from the top.
    public sealed class Texture2D : Texture
    {
        internal byte[] mPixels;

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
            mPixels = new byte[width * height * 4];
        }

        public byte[] EncodeToPNG()
        {
            MemoryStream png = new MemoryStream();
            png.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 }, 0, 8);
            byte[] header = new byte[13];
            BigEndian(header, 0, width);
            BigEndian(header, 4, height);
            header[8] = 8;
            header[9] = 6;
            Chunk(png, "IHDR", header);
            MemoryStream raw = new MemoryStream();
            using (ZLibStream z = new ZLibStream(raw, CompressionLevel.Optimal, true))
            {
                for (int y = 0; y < height; y++)
                {
                    z.WriteByte(0);
                    z.Write(mPixels, y * width * 4, width * 4);
                }
            }
            Chunk(png, "IDAT", raw.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        // Reads 8-bit RGB or RGBA PNG files.
        public bool LoadImage(byte[] data)
        {
            // Unity's LoadImage also decodes JPG data; this one handles PNG only.
            int pos = 8;
            int w = 0, h = 0, channels = 0;
            MemoryStream idat = new MemoryStream();
            while (pos + 8 <= data.Length)
            {
                int len = (data[pos] << 24) | (data[pos + 1] << 16) | (data[pos + 2] << 8) | data[pos + 3];
                string type = System.Text.Encoding.ASCII.GetString(data, pos + 4, 4);
                if (type == "IHDR")
                {
                    w = (data[pos + 8] << 24) | (data[pos + 9] << 16) | (data[pos + 10] << 8) | data[pos + 11];
                    h = (data[pos + 12] << 24) | (data[pos + 13] << 16) | (data[pos + 14] << 8) | data[pos + 15];
                    channels = data[pos + 16] != 8 ? 0 : data[pos + 17] == 6 ? 4 : data[pos + 17] == 2 ? 3 : 0;
                }
                else if (type == "IDAT")
                {
                    idat.Write(data, pos + 8, len);
                }
                pos += len + 12;
            }
            if (channels == 0 || data.Length < 8 || data[1] != 'P')
            {
                return false;
            }
            MemoryStream rows = new MemoryStream();
            idat.Position = 0;
            using (ZLibStream z = new ZLibStream(idat, CompressionMode.Decompress))
            {
                z.CopyTo(rows);
            }
            byte[] raw = rows.ToArray();
            int stride = w * channels;
            byte[] prev = new byte[stride];
            width = w;
            height = h;
            mPixels = new byte[w * h * 4];
            for (int y = 0; y < h; y++)
            {
                byte[] line = new byte[stride];
                int filter = raw[y * (stride + 1)];
                for (int x = 0; x < stride; x++)
                {
                    int a = x >= channels ? line[x - channels] : 0;
                    int b = prev[x];
                    int c = x >= channels ? prev[x - channels] : 0;
                    int p = a + b - c;
                    int predictor = filter == 1 ? a : filter == 2 ? b : filter == 3 ? (a + b) / 2
                        : filter == 4 ? (Math.Abs(p - a) <= Math.Abs(p - b) && Math.Abs(p - a) <= Math.Abs(p - c) ? a : Math.Abs(p - b) <= Math.Abs(p - c) ? b : c) : 0;
                    line[x] = (byte)(raw[y * (stride + 1) + 1 + x] + predictor);
                }
                for (int x = 0; x < w; x++)
                {
                    Array.Copy(line, x * channels, mPixels, (y * w + x) * 4, channels);
                    if (channels == 3)
                    {
                        mPixels[(y * w + x) * 4 + 3] = 255;
                    }
                }
                prev = line;
            }
            return true;
        }

        // y counts from the bottom row, as in Unity.
        public Color GetPixel(int x, int y)
        {
            // Coordinates are used as given; Unity clamps or repeats out-of-range ones by the
            // texture's wrap mode.
            int i = ((height - 1 - y) * width + x) * 4;
            return new Color(mPixels[i] / 255f, mPixels[i + 1] / 255f, mPixels[i + 2] / 255f, mPixels[i + 3] / 255f);
        }

        public void SetPixel(int x, int y, Color color)
        {
            int i = ((height - 1 - y) * width + x) * 4;
            float[] channels = { color.r, color.g, color.b, color.a };
            for (int c = 0; c < 4; c++)
            {
                mPixels[i + c] = (byte)Mathf.Clamp(channels[c] * 255 + 0.5f, 0, 255);
            }
        }

        static void BigEndian(byte[] b, int at, int v)
        {
            b[at] = (byte)(v >> 24);
            b[at + 1] = (byte)(v >> 16);
            b[at + 2] = (byte)(v >> 8);
            b[at + 3] = (byte)v;
        }

        static void Chunk(Stream s, string type, byte[] data)
        {
            byte[] head = new byte[8];
            BigEndian(head, 0, data.Length);
            System.Text.Encoding.ASCII.GetBytes(type, 0, 4, head, 4);
            s.Write(head, 0, 8);
            s.Write(data, 0, data.Length);
            uint crc = 0xffffffff;
            for (int i = 4; i < 8 + data.Length; i++)
            {
                crc ^= i < 8 ? head[i] : data[i - 8];
                for (int k = 0; k < 8; k++)
                {
                    crc = (crc >> 1) ^ (0xedb88320 & (uint)-(int)(crc & 1));
                }
            }
            byte[] tail = new byte[4];
            BigEndian(tail, 0, (int)~crc);
            s.Write(tail, 0, 4);
        }
    }

    public sealed class AudioClip : Object
    {
        public float length { get; internal set; }
    }

    // Plays nothing; a sound counts as playing for its clip's length, or until stopped if it loops.
    public sealed class AudioSource : Behaviour
    {
        float mStart = float.MaxValue;

        public AudioClip clip { get; set; }
        public bool loop { get; set; }
        public float volume { get; set; } = 1;

        public bool isPlaying
        {
            get { return Time.time >= mStart && (loop || Time.time <= mStart + clip.length); }
        }

        public void PlayDelayed(float delay)
        {
            mStart = Time.time + delay;
            UnityHost.Trace("sound " + clip.name);
        }

        public void Stop()
        {
            mStart = float.MaxValue;
        }
    }
}
