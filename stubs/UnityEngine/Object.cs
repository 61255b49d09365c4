// Stand-in for the Unity engine's object model: objects, components and transforms, written from
// what the game's scripts call. Host.cs runs their messages.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool m_destroyed;

        // A destroyed object compares equal to null and converts to false.
        public static bool operator ==(Object a, Object b)
        {
            bool L_aGone = (object)a == null || a.m_destroyed;
            bool L_bGone = (object)b == null || b.m_destroyed;
            return L_aGone || L_bGone ? L_aGone && L_bGone : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object a) => a != null;
        public override bool Equals(object a_other) => ReferenceEquals(this, a_other);
        public override int GetHashCode() => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);

        // Takes effect at the end of the frame.
        public static void Destroy(Object a_object)
        {
            Host.s_destroyed.Add(a_object);
        }

        public static void DontDestroyOnLoad(Object a_object)
        {
            // Passing a Component throws an InvalidCastException here, unlike Unity, which accepts
            // a Component and keeps its GameObject.
            Transform L_root = ((GameObject)a_object).transform;
            while (L_root.parent != null)
            {
                L_root = L_root.parent;
            }
            L_root.gameObject.m_keep = true;
        }

        public static T Instantiate<T>(T a_original) where T : Object
        {
            return Host.Copy(a_original, null);
        }

        public static T Instantiate<T>(T a_original, Vector3 a_position, Quaternion a_rotation) where T : Object
        {
            return Host.Copy(a_original, t => { t.position = a_position; t.rotation = a_rotation; });
        }

        // Active objects of the running scene only, never assets.
        public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            return Host.s_objects.Where(g => g.activeInHierarchy).SelectMany(g => g.m_components).OfType<T>().ToArray();
        }
    }

    public sealed class GameObject : Object
    {
        public string tag = "Untagged";
        internal List<Component> m_components = new List<Component>();
        internal bool m_active = true;
        internal bool m_asset;
        internal bool m_keep;

        public Transform transform { get; }

        public GameObject(string a_name = "GameObject")
        {
            name = a_name;
            m_asset = Host.s_makingAssets;
            transform = (Transform)Attach(new Transform());
            if (!m_asset)
            {
                Host.s_objects.Add(this);
            }
        }

        internal Component Attach(Component a_component)
        {
            a_component.m_gameObject = this;
            m_components.Add(a_component);
            return a_component;
        }

        public bool activeSelf => m_active;
        public bool activeInHierarchy => m_active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

        // Awake and OnEnable follow at once on an active object, unless a scene is being built.
        public Component AddComponent(Type a_type)
        {
            Component L_component = Attach((Component)Activator.CreateInstance(a_type, true));
            if (!Host.s_loading && !m_asset && activeInHierarchy)
            {
                Host.Enable(L_component);
            }
            return L_component;
        }

        // By assignable type: GetComponent<Renderer>() finds a MeshRenderer.
        public T GetComponent<T>() => m_components.OfType<T>().FirstOrDefault();

        /// <summary>
        /// Inactive children are searched too, unlike Unity, where GetComponentInChildren() skips
        /// inactive GameObjects unless told to include them.
        /// </summary>
        public T GetComponentInChildren<T>() => Tree().SelectMany(g => g.m_components).OfType<T>().FirstOrDefault();

        internal IEnumerable<GameObject> Tree() => transform.m_children.SelectMany(c => c.gameObject.Tree()).Prepend(this);

        public void SetActive(bool a_value)
        {
            List<GameObject> L_tree = Tree().ToList();
            List<bool> L_before = L_tree.Select(g => g.activeInHierarchy).ToList();
            m_active = a_value;
            if (m_asset || Host.s_loading)
            {
                return;
            }
            for (int i = 0; i < L_tree.Count; i++)
            {
                if (L_tree[i].activeInHierarchy != L_before[i])
                {
                    foreach (Component L_component in L_tree[i].m_components.ToList())
                    {
                        if (a_value)
                        {
                            Host.Enable(L_component);
                        }
                        else if (L_component.m_awoken)
                        {
                            Host.Send(L_component, "OnDisable");
                        }
                    }
                }
            }
        }

        public static GameObject[] FindGameObjectsWithTag(string a_tag)
        {
            // A tag that no object uses gives an empty array here, while Unity throws a
            // UnityException for a tag that is not defined in its tag manager.
            return Host.s_objects.Where(g => g.activeInHierarchy && g.tag == a_tag).ToArray();
        }
    }

    public class Component : Object
    {
        internal GameObject m_gameObject;
        internal bool m_awoken;
        internal bool m_started;

        public GameObject gameObject => m_gameObject;
        public Transform transform => m_gameObject.transform;
        public string tag { get => m_gameObject.tag; set => m_gameObject.tag = value; }
        public T GetComponent<T>() => m_gameObject.GetComponent<T>();
    }

    public class MonoBehaviour : Component
    {
        // Runs the routine to its first yield at once; the rest runs after Update each frame.
        public Coroutine StartCoroutine(IEnumerator a_routine)
        {
            Coroutine L_coroutine = new Coroutine { m_owner = this, m_routine = a_routine };
            Host.Resume(L_coroutine);
            return L_coroutine;
        }
    }

    public sealed class Coroutine
    {
        internal MonoBehaviour m_owner;
        internal IEnumerator m_routine;
        internal float m_wakeTime;
        internal int m_frame;
    }

    public sealed class WaitForSeconds
    {
        internal float m_seconds;

        public WaitForSeconds(float a_seconds)
        {
            m_seconds = a_seconds;
        }
    }

    public class Transform : Component
    {
        public Vector3 localPosition;
        public Quaternion localRotation = Quaternion.identity;
        public Vector3 localScale = Vector3.one;
        internal Transform m_parent;
        internal List<Transform> m_children = new List<Transform>();

        // Keeps the world position and rotation, as the engine does.
        public Transform parent
        {
            get => m_parent;
            set
            {
                Vector3 L_position = position;
                Quaternion L_rotation = rotation;
                m_parent?.m_children.Remove(this);
                m_parent = value;
                value?.m_children.Add(this);
                // Only the position and rotation are kept, and localScale stays as it was, unlike
                // Unity, which also changes the local scale to keep the world scale.
                position = L_position;
                rotation = L_rotation;
            }
        }

        public Vector3 position
        {
            get => m_parent == null ? localPosition : m_parent.ToWorld(localPosition);
            set => localPosition = m_parent == null ? value : m_parent.ToLocal(value);
        }

        public Quaternion rotation
        {
            get => m_parent == null ? localRotation : m_parent.rotation * localRotation;
            set => localRotation = m_parent == null ? value : Quaternion.Inverse(m_parent.rotation) * value;
        }

        public Vector3 localEulerAngles
        {
            get => localRotation.eulerAngles;
            set => localRotation = Quaternion.Euler(value);
        }

        public Vector3 forward => rotation * Vector3.forward;

        Vector3 ToWorld(Vector3 a_point)
        {
            Vector3 L_point = localRotation * Vector3.Scale(localScale, a_point) + localPosition;
            return m_parent == null ? L_point : m_parent.ToWorld(L_point);
        }

        Vector3 ToLocal(Vector3 a_point)
        {
            Vector3 L_point = Quaternion.Inverse(localRotation) * ((m_parent == null ? a_point : m_parent.ToLocal(a_point)) - localPosition);
            return new Vector3(L_point.x / localScale.x, L_point.y / localScale.y, L_point.z / localScale.z);
        }
    }
}
