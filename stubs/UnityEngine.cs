// Stand-in for the Unity engine (UnityEngine, its SceneManagement and UI), which no registry serves:
// not the engine, only the members the game's scripts call, plus what a host needs to build scenes
// in code, run one frame at a time and read back what the objects show.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Text.Json;

namespace UnityEngine
{
    public class Object
    {
        public string name;

        public override string ToString()
        {
            return name;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }
    }

    public class MonoBehaviour : Component
    {
        internal bool started;
    }

    public class ScriptableObject : Object { }
    public class Texture2D : Object { }
    public class Sprite : Object { }
    public class AudioClip : Object { }

    public class GameObject : Object
    {
        /// <summary>
        /// The objects of the loaded scene, in the order they were made.
        /// </summary>
        public static readonly List<GameObject> all = new List<GameObject>();
        public readonly List<Component> components = new List<Component>();
        public bool activeSelf = true;

        public GameObject(string name)
        {
            this.name = name;
            all.Add(this);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            T component = new T { gameObject = this, name = name };
            components.Add(component);
            return component;
        }

        public T GetComponent<T>()
        {
            return components.OfType<T>().FirstOrDefault();
        }

        public void SetActive(bool value)
        {
            activeSelf = value;
        }

        // The components of type T on active objects: the only ones the engine runs, hits or finds.
        internal static IEnumerable<T> Active<T>()
        {
            return all.Where(o => o.activeSelf).SelectMany(o => o.components.OfType<T>());
        }
    }

    /// <summary>
    /// The host's side of the engine: scenes by build index, and one frame at a time.
    /// </summary>
    public static class Engine
    {
        public static readonly List<Action> scenes = new List<Action>();
        internal static int active;
        internal static int next = -1;

        public static void Load(int buildIndex)
        {
            GameObject.all.Clear();
            active = buildIndex;
            scenes[buildIndex]();
        }

        /// <summary>
        /// Start once, then Update, on the behaviours of active objects; then clips advance, the
        /// input is cleared and a scene asked for during the frame is loaded.
        /// </summary>
        public static void Frame()
        {
            List<MonoBehaviour> behaviours = GameObject.Active<MonoBehaviour>().ToList();
            foreach (MonoBehaviour behaviour in behaviours.Where(b => !b.started))
            {
                behaviour.started = true;
                Call(behaviour, "Start");
            }
            foreach (MonoBehaviour behaviour in behaviours.Where(b => b.gameObject.activeSelf))
            {
                Call(behaviour, "Update");
            }
            foreach (Animation animation in GameObject.Active<Animation>())
            {
                animation.played++;
            }
            Input.touches = new Touch[0];
            Input.mouseButtonDown = false;
            if (next >= 0)
            {
                int buildIndex = next;
                next = -1;
                Load(buildIndex);
            }
        }

        // As in Unity, an exception in a script is logged and the frame goes on.
        static void Call(MonoBehaviour behaviour, string method)
        {
            MethodInfo info = behaviour.GetType().GetMethod(method,
                BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            try
            {
                info?.Invoke(behaviour, null);
            }
            catch (TargetInvocationException e)
            {
                Debug.Log(e.InnerException.GetType().Name + ": " + e.InnerException.Message);
            }
        }
    }

    public struct Vector2
    {
        public float x, y;

        public Vector2(float x, float y)
        {
            this.x = x;
            this.y = y;
        }
    }

    public struct Vector3
    {
        public float x, y, z;

        public Vector3(float x, float y, float z)
        {
            this.x = x;
            this.y = y;
            this.z = z;
        }

        public static implicit operator Vector3(Vector2 v)
        {
            return new Vector3(v.x, v.y, 0f);
        }

        public static implicit operator Vector2(Vector3 v)
        {
            return new Vector2(v.x, v.y);
        }

        public override string ToString()
        {
            return FormattableString.Invariant($"({x:0.00}, {y:0.00}, {z:0.00})");
        }
    }

    public struct Color
    {
        public float r, g, b, a;

        public Color(float r, float g, float b, float a)
        {
            this.r = r;
            this.g = g;
            this.b = b;
            this.a = a;
        }
    }

    public class SpriteRenderer : Component
    {
        public Sprite sprite;
        public Color color = new Color(1f, 1f, 1f, 1f);
    }

    public class Animator : Component
    {
        /// <summary>
        /// Every bool set so far, for the host to read back.
        /// </summary>
        public readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();

        public void SetBool(string name, bool value)
        {
            bools[name] = value;
        }
    }

    public class Animation : Component
    {
        /// <summary>
        /// Length of the clip in frames; it plays from the scene's load.
        /// </summary>
        public int length;
        internal int played;

        public bool isPlaying
        {
            get { return played < length; }
        }
    }

    public class AudioSource : Component
    {
        /// <summary>
        /// Clips started since the host last cleared the list.
        /// </summary>
        public readonly List<AudioClip> played = new List<AudioClip>();

        public void PlayOneShot(AudioClip clip)
        {
            played.Add(clip);
        }
    }

    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }
    }

    public static class Random
    {
        static readonly System.Random random = new System.Random();

        public static int Range(int minInclusive, int maxExclusive)
        {
            return random.Next(minInclusive, maxExclusive);
        }
    }

    public static class Application
    {
        /// <summary>
        /// Set by Quit; the host ends the player when it sees it.
        /// </summary>
        public static bool quitted;
        static string path;

        public static void Quit()
        {
            quitted = true;
        }

        // As the Linux player: ~/.config/unity3d/company/product, made when first asked for.
        public static string persistentDataPath
        {
            get
            {
                path ??= Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.ApplicationData),
                    "unity3d", "DefaultCompany", Assembly.GetEntryAssembly().GetName().Name);
                Directory.CreateDirectory(path);
                return path;
            }
            set { path = value; }
        }
    }

    public static class JsonUtility
    {
        const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public;

        public static string ToJson(object obj)
        {
            Dictionary<string, object> values = new Dictionary<string, object>();
            foreach (FieldInfo field in obj.GetType().GetFields(Fields))
            {
                values[field.Name] = field.GetValue(obj);
            }
            return JsonSerializer.Serialize(values);
        }

        // The object is made without a constructor; fields the text lacks keep their defaults.
        public static T FromJson<T>(string json)
        {
            T obj = (T)RuntimeHelpers.GetUninitializedObject(typeof(T));
            try
            {
                using JsonDocument document = JsonDocument.Parse(json);
                foreach (FieldInfo field in typeof(T).GetFields(Fields))
                {
                    if (document.RootElement.TryGetProperty(field.Name, out JsonElement value))
                    {
                        field.SetValue(obj, value.Deserialize(field.FieldType));
                    }
                }
            }
            catch (Exception e) when (e is JsonException || e is InvalidOperationException)
            {
                throw new ArgumentException("JSON parse error: " + e.Message, e);
            }
            return obj;
        }
    }

    public enum TouchPhase { Began }

    public struct Touch
    {
        public TouchPhase phase;
        public Vector2 position;
    }

    public static class Input
    {
        /// <summary>
        /// Set by the host for one frame; the engine clears them after it.
        /// </summary>
        public static Touch[] touches = new Touch[0];
        public static bool mouseButtonDown;
        public static Vector3 mousePosition;

        public static int touchCount
        {
            get { return touches.Length; }
        }

        public static Touch GetTouch(int index)
        {
            return touches[index];
        }

        public static bool GetMouseButtonDown(int button)
        {
            return button == 0 && mouseButtonDown;
        }
    }

    public class Camera : Component
    {
        /// <summary>
        /// World point under the screen's bottom-left corner, and screen pixels to a world unit.
        /// </summary>
        public Vector2 origin;
        public float pixelsPerUnit = 100f;

        public static Camera main
        {
            get
            {
                return GameObject.Active<Camera>().FirstOrDefault();
            }
        }

        public Vector3 ScreenToWorldPoint(Vector3 position)
        {
            return new Vector3(origin.x + position.x / pixelsPerUnit, origin.y + position.y / pixelsPerUnit, 0f);
        }

        public Vector3 WorldToScreenPoint(Vector3 position)
        {
            return new Vector3((position.x - origin.x) * pixelsPerUnit, (position.y - origin.y) * pixelsPerUnit, 0f);
        }
    }

    public class Collider2D : Component
    {
        /// <summary>
        /// Centre and size of the box it covers, in world units.
        /// </summary>
        public Vector2 position;
        public Vector2 size;
    }

    public static class Physics2D
    {
        public static Collider2D OverlapPoint(Vector2 point)
        {
            return GameObject.Active<Collider2D>()
                .FirstOrDefault(c => Math.Abs(point.x - c.position.x) <= c.size.x / 2
                    && Math.Abs(point.y - c.position.y) <= c.size.y / 2);
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public int buildIndex;
    }

    public static class SceneManager
    {
        public static Scene GetActiveScene()
        {
            return new Scene { buildIndex = Engine.active };
        }

        // Takes effect at the end of the frame, as in Unity.
        public static void LoadScene(int sceneBuildIndex)
        {
            Engine.next = sceneBuildIndex;
        }
    }
}

namespace UnityEngine.UI
{
    public class Text : Component
    {
        public string text;
    }
}
