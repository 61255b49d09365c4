// Stand-in for the rest of the Unity engine that the game's scripts call: time, keys, log, assets,
// audio, rendering, physics components, attributes, UI and scenes. Nothing is drawn or heard.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
    public static class Time
    {
        /// <summary>
        /// Every frame lasts exactly 0.02 s here, for both deltaTime and fixedDeltaTime, where
        /// Unity measures real frame time.
        /// </summary>
        public static float deltaTime => 0.02f;
        public static float fixedDeltaTime => 0.02f;
        public static float time => Host.frameCount * 0.02f;
    }

    public enum KeyCode { None, Space, Return, W, A, S, D, UpArrow, DownArrow, RightArrow, LeftArrow, F5 }

    // The keys the host holds for the frame.
    public static class Input
    {
        static HashSet<KeyCode> s_held = new HashSet<KeyCode>();
        static HashSet<KeyCode> s_before = new HashSet<KeyCode>();

        public static bool GetKey(KeyCode a_key) => s_held.Contains(a_key);
        public static bool GetKeyDown(KeyCode a_key) => s_held.Contains(a_key) && !s_before.Contains(a_key);

        internal static void Hold(IEnumerable<KeyCode> a_keys)
        {
            s_before = s_held;
            s_held = new HashSet<KeyCode>(a_keys);
        }
    }

    public static class Debug
    {
        public static void Log(object a_message) => Console.WriteLine(a_message);
    }

    // A placeholder file at the path under Resources/ beside the program gives a blank object of
    // the asked type, named after the file; prefabs are added by the host.
    public static class Resources
    {
        static Dictionary<string, GameObject> s_prefabs = new Dictionary<string, GameObject>();
        static Dictionary<(Type, string), Object> s_loaded = new Dictionary<(Type, string), Object>();

        public static void Add(string a_path, GameObject a_prefab) => s_prefabs[a_path] = a_prefab;

        internal static void Clear()
        {
            s_prefabs.Clear();
            s_loaded.Clear();
        }

        public static T Load<T>(string a_path) where T : Object
        {
            if (typeof(T) == typeof(GameObject))
            {
                return s_prefabs.GetValueOrDefault(a_path) as T;
            }
            if (!s_loaded.TryGetValue((typeof(T), a_path), out Object L_asset))
            {
                string L_folder = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(a_path));
                string L_name = Path.GetFileName(a_path);
                if (Directory.Exists(L_folder) && Directory.EnumerateFiles(L_folder).Any(f => Path.GetFileNameWithoutExtension(f) == L_name))
                {
                    L_asset = (T)Activator.CreateInstance(typeof(T), true);
                    L_asset.name = L_name;
                }
                s_loaded[(typeof(T), a_path)] = L_asset;
            }
            return (T)L_asset;
        }

        public static T[] LoadAll<T>(string a_path) where T : Object
        {
            string L_folder = a_path.TrimEnd('/') + "/";
            // Only prefabs added with Add are found here, sorted by path, so other asset types
            // give an empty array, unlike Unity, which loads them from the folder.
            return s_prefabs.Where(p => p.Key.StartsWith(L_folder)).OrderBy(p => p.Key).Select(p => p.Value).OfType<T>().ToArray();
        }
    }

    public class AudioClip : Object { }
    public class Material : Object { }
    public class Sprite : Object { }

    // Clips last 0 s: a one-shot or unlooped play ends at once, a looped play lasts until Stop.
    public class AudioSource : Component
    {
        public AudioClip clip;
        public float volume = 1;
        public bool loop;
        bool m_playing;
        // Host side: the clip this source last started, to show what is heard.
        public AudioClip lastPlayed;

        public bool isPlaying => m_playing;

        public void Play()
        {
            lastPlayed = clip;
            m_playing = loop && clip != null;
        }

        /// <summary>
        /// The delay is ignored and play starts at once, whereas Unity's Play(ulong) delays the
        /// start.
        /// </summary>
        public void Play(ulong a_delay) => Play();

        public void PlayOneShot(AudioClip a_clip) => lastPlayed = a_clip;

        public void PlayOneShot(AudioClip a_clip, float a_volume) => lastPlayed = a_clip;

        public void Stop() => m_playing = false;
    }

    public class Animator : Component
    {
        Dictionary<string, object> m_parameters = new Dictionary<string, object>();

        public void SetFloat(string a_name, float a_value) => m_parameters[a_name] = a_value;
        public float GetFloat(string a_name) => m_parameters.TryGetValue(a_name, out object L_value) ? (float)L_value : 0;
        public void SetBool(string a_name, bool a_value) => m_parameters[a_name] = a_value;
    }

    public class Mesh : Object
    {
        public Vector3[] vertices = new Vector3[0];
        public Vector2[] uv = new Vector2[0];
        public int[] triangles = new int[0];

        public void Clear()
        {
            vertices = new Vector3[0];
            uv = new Vector2[0];
            triangles = new int[0];
        }
    }

    public class MeshFilter : Component
    {
        Mesh m_mesh;
        public Mesh mesh => m_mesh ??= new Mesh();
    }

    public class Renderer : Component
    {
        public Material material;
    }

    public class MeshRenderer : Renderer { }
    public class SkinnedMeshRenderer : Renderer { }

    public class Collider : Component
    {
        public bool isTrigger;
        public Rigidbody attachedRigidbody => GetComponent<Rigidbody>();
        internal virtual bool Contains(Vector3 a_point) => false;
    }

    public class SphereCollider : Collider
    {
        public float radius = 0.5f;
        /// <summary>
        /// Only the radius counts here; the transform's scale and a centre offset are not applied,
        /// unlike Unity's SphereCollider.
        /// </summary>
        internal override bool Contains(Vector3 a_point) => (a_point - transform.position).magnitude <= radius;
    }

    public class BoxCollider : Collider
    {
        public Vector3 size = Vector3.one;

        internal override bool Contains(Vector3 a_point)
        {
            Vector3 L_offset = a_point - transform.position;
            return Math.Abs(L_offset.x) <= size.x / 2 && Math.Abs(L_offset.y) <= size.y / 2 && Math.Abs(L_offset.z) <= size.z / 2;
        }
    }

    public class CharacterController : Collider
    {
        /// <summary>
        /// Moves by the full motion with no collision or sliding, where Unity's CharacterController
        /// stops at colliders.
        /// </summary>
        public void Move(Vector3 a_motion) => transform.position += a_motion;
    }

    // Mass 1: a force changes the velocity by force x dt.
    public class Rigidbody : Component
    {
        public Vector3 velocity;
        public Vector3 angularVelocity;

        public void AddForce(Vector3 a_force) => velocity += a_force * Time.fixedDeltaTime;
        public void AddTorque(Vector3 a_torque) => angularVelocity += a_torque * Time.fixedDeltaTime;
    }

    public class SerializeField : Attribute { }
    public class HideInInspector : Attribute { }
    public class ExecuteInEditMode : Attribute { }

    public class RangeAttribute : Attribute
    {
        public RangeAttribute(float a_min, float a_max) { }
    }

    public class RequireComponent : Attribute
    {
        /// <summary>
        /// Does nothing here. In Unity, adding a component with this attribute also adds the
        /// required component.
        /// </summary>
        public RequireComponent(Type a_type) { }
    }
}

namespace UnityEngine.UI
{
    public class Text : MonoBehaviour
    {
        public string text;
    }

    public class Image : MonoBehaviour
    {
        public Sprite sprite;
    }

    public class Slider : MonoBehaviour
    {
        /// <summary>
        /// Not clamped here, whereas Unity's Slider keeps value between its minimum and maxValue.
        /// </summary>
        public float value;
        public float maxValue = 1;
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        public string name;
    }

    public enum LoadSceneMode { Single }

    // Loads at the start of the next frame, with the builder the host added under that name or index.
    public static class SceneManager
    {
        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        public static void LoadScene(string a_name) => Host.LoadScene(a_name);
        public static void LoadScene(int a_index) => Host.LoadScene(a_index);

        internal static void Loaded(Scene a_scene) => sceneLoaded?.Invoke(a_scene, LoadSceneMode.Single);
        internal static void Clear() => sceneLoaded = null;
    }
}
