// Stand-in for the Unity engine's player loop, scene loading and physics: the host-side part that
// the engine does for the game's scripts, plain, with what they need and no more.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Host
    {
        internal static List<GameObject> s_objects = new List<GameObject>();
        internal static List<Object> s_destroyed = new List<Object>();
        internal static bool s_loading;
        internal static bool s_makingAssets;
        static List<Coroutine> s_coroutines = new List<Coroutine>();
        static List<(string m_name, Action m_build)> s_scenes = new List<(string, Action)>();
        static int s_sceneToLoad = -1;
        static HashSet<(Collider, Collider)> s_inside = new HashSet<(Collider, Collider)>();
        static Dictionary<(Type, string), MethodInfo> s_messages = new Dictionary<(Type, string), MethodInfo>();

        public static int frameCount { get; private set; }

        // The next scene's build index is the number of scenes added before it.
        public static void AddScene(string a_name, Action a_build)
        {
            s_scenes.Add((a_name, a_build));
        }

        // Objects made in here are assets: outside the running scene, sent no messages.
        public static void MakeAssets(Action a_make)
        {
            s_makingAssets = true;
            try { a_make(); } finally { s_makingAssets = false; }
        }

        public static void Reset()
        {
            foreach (GameObject L_object in s_objects)
            {
                L_object.m_destroyed = true;
                L_object.m_components.ForEach(c => c.m_destroyed = true);
            }
            s_objects.Clear();
            s_destroyed.Clear();
            s_coroutines.Clear();
            s_scenes.Clear();
            s_inside.Clear();
            s_sceneToLoad = -1;
            s_loading = false;
            frameCount = 0;
            Resources.Clear();
            SceneManager.Clear();
            Input.Hold(new KeyCode[0]);
            Input.Hold(new KeyCode[0]);
            // A fixed seed makes every run repeat the same random numbers, where Unity seeds its
            // generator differently each run.
            Random.s_random = new System.Random(0);
        }

        internal static void LoadScene(string a_name)
        {
            int L_index = s_scenes.FindIndex(s => s.m_name == a_name);
            if (L_index < 0)
            {
                throw new ArgumentException("No scene named " + a_name);
            }
            LoadScene(L_index);
        }

        internal static void LoadScene(int a_index)
        {
            s_sceneToLoad = a_index;
        }

        // One frame of 0.02 s with these keys held.
        public static void Frame(IEnumerable<KeyCode> a_keys)
        {
            Input.Hold(a_keys);
            if (s_sceneToLoad >= 0)
            {
                Load(s_sceneToLoad);
            }
            // FixedUpdate runs exactly once per frame before Update, whereas Unity may run it zero
            // or several times depending on elapsed time.
            SendAll("FixedUpdate");
            PhysicsStep();
            SendAll("Update");
            foreach (Coroutine L_coroutine in s_coroutines.ToList())
            {
                if (Time.time + 1e-4f >= L_coroutine.m_wakeTime && L_coroutine.m_frame < frameCount)
                {
                    Resume(L_coroutine);
                }
            }
            SendAll("LateUpdate");
            foreach (Object L_object in s_destroyed.ToList())
            {
                DestroyNow(L_object);
            }
            s_destroyed.Clear();
            frameCount++;
        }

        static void Load(int a_index)
        {
            s_sceneToLoad = -1;
            s_loading = true;
            foreach (GameObject L_object in s_objects.Where(g => g.transform.parent == null && !g.m_keep).ToList())
            {
                DestroyNow(L_object);
            }
            int L_first = s_objects.Count;
            s_scenes[a_index].m_build();
            s_loading = false;
            foreach (GameObject L_object in s_objects.Skip(L_first).Where(g => g.activeInHierarchy).ToList())
            {
                L_object.m_components.ToList().ForEach(Enable);
            }
            SceneManager.Loaded(new Scene { name = s_scenes[a_index].m_name });
            SendAll("OnLevelWasLoaded", a_index);
        }

        internal static void Enable(Component a_component)
        {
            if (!a_component.m_awoken)
            {
                a_component.m_awoken = true;
                Send(a_component, "Awake");
            }
            if (!a_component.m_destroyed)
            {
                Send(a_component, "OnEnable");
            }
        }

        static IEnumerable<MonoBehaviour> Live()
        {
            return s_objects.ToList().SelectMany(g => g.m_components.ToList()).OfType<MonoBehaviour>();
        }

        static bool Runs(MonoBehaviour a_behaviour)
        {
            return !a_behaviour.m_destroyed && a_behaviour.gameObject.activeInHierarchy;
        }

        // Start goes once to each behaviour before its first frame message.
        static void SendAll(string a_message, params object[] a_arguments)
        {
            bool L_started = true;
            while (L_started)
            {
                L_started = false;
                foreach (MonoBehaviour L_behaviour in Live().Where(b => !b.m_started && b.m_awoken && Runs(b)))
                {
                    L_behaviour.m_started = L_started = true;
                    Send(L_behaviour, "Start");
                }
            }
            foreach (MonoBehaviour L_behaviour in Live())
            {
                if (Runs(L_behaviour) && (L_behaviour.m_started || a_arguments.Length > 0))
                {
                    Send(L_behaviour, a_message, a_arguments);
                }
            }
        }

        // Messages are found by name at any access level, the most derived first.
        internal static void Send(Component a_component, string a_message, params object[] a_arguments)
        {
            if (!(a_component is MonoBehaviour))
            {
                return;
            }
            Type L_type = a_component.GetType();
            if (!s_messages.TryGetValue((L_type, a_message), out MethodInfo L_method))
            {
                for (Type t = L_type; L_method == null && t != typeof(MonoBehaviour); t = t.BaseType)
                {
                    L_method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == a_message && m.GetParameters().Length == a_arguments.Length);
                }
                s_messages[(L_type, a_message)] = L_method;
            }
            // An exception from a script propagates out of Frame and ends the run, where Unity
            // logs it and carries on with the next script.
            try
            {
                L_method?.Invoke(a_component, a_arguments);
            }
            catch (TargetInvocationException e)
            {
                ExceptionDispatchInfo.Capture(e.InnerException).Throw();
            }
        }

        internal static void Resume(Coroutine a_coroutine)
        {
            s_coroutines.Remove(a_coroutine);
            if (Runs(a_coroutine.m_owner) && a_coroutine.m_routine.MoveNext())
            {
                // Only WaitForSeconds delays here. Any other yielded value, including a nested
                // coroutine or WaitForEndOfFrame, just resumes the next frame, unlike Unity.
                a_coroutine.m_wakeTime = Time.time + (a_coroutine.m_routine.Current is WaitForSeconds L_wait ? L_wait.m_seconds : 0);
                a_coroutine.m_frame = frameCount;
                s_coroutines.Add(a_coroutine);
            }
        }

        /// <summary>
        /// OnDisable is sent but OnDestroy never is, unlike Unity, which sends OnDestroy to each
        /// destroyed behaviour that was awoken.
        /// </summary>
        static void DestroyNow(Object a_object)
        {
            GameObject L_root = (GameObject)a_object;
            if (L_root.m_destroyed)
            {
                return;
            }
            foreach (GameObject L_object in L_root.Tree().ToList())
            {
                if (L_object.activeInHierarchy)
                {
                    L_object.m_components.Where(c => c.m_awoken).ToList().ForEach(c => Send(c, "OnDisable"));
                }
                L_object.m_destroyed = true;
                L_object.m_components.ForEach(c => c.m_destroyed = true);
                s_objects.Remove(L_object);
            }
            L_root.transform.m_parent?.m_children.Remove(L_root.transform);
            s_coroutines.RemoveAll(c => c.m_owner.m_destroyed);
        }

        // A copy of the object with its children and components; references into the copied
        // hierarchy point at the copies.
        internal static T Copy<T>(T a_original, Action<Transform> a_place) where T : Object
        {
            GameObject L_original = (GameObject)(Object)a_original;
            Dictionary<Object, Object> L_copies = new Dictionary<Object, Object>();
            GameObject L_copy = CopyTree(L_original, null, L_copies);
            L_copy.name = L_original.name + "(Clone)";
            foreach (KeyValuePair<Object, Object> L_pair in L_copies.Where(p => p.Key is Component && !(p.Key is Transform)))
            {
                // Every field is copied here, private and non-serialized ones included, whereas
                // Unity's Instantiate copies only serialized fields.
                for (Type t = L_pair.Key.GetType(); t != typeof(MonoBehaviour) && t != typeof(Component); t = t.BaseType)
                {
                    foreach (FieldInfo L_field in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        L_field.SetValue(L_pair.Value, Remap(L_field.GetValue(L_pair.Key), L_copies));
                    }
                }
            }
            a_place?.Invoke(L_copy.transform);
            if (!s_loading && !L_copy.m_asset)
            {
                foreach (GameObject L_object in L_copy.Tree().Where(g => g.activeInHierarchy).ToList())
                {
                    L_object.m_components.ToList().ForEach(Enable);
                }
            }
            return (T)L_copies[a_original];
        }

        static GameObject CopyTree(GameObject a_original, Transform a_parent, Dictionary<Object, Object> a_copies)
        {
            GameObject L_copy = new GameObject(a_original.name) { tag = a_original.tag, m_active = a_original.m_active };
            a_copies[a_original] = L_copy;
            a_copies[a_original.transform] = L_copy.transform;
            L_copy.transform.localPosition = a_original.transform.localPosition;
            L_copy.transform.localRotation = a_original.transform.localRotation;
            L_copy.transform.localScale = a_original.transform.localScale;
            L_copy.transform.m_parent = a_parent;
            a_parent?.m_children.Add(L_copy.transform);
            foreach (Component L_component in a_original.m_components.Where(c => !(c is Transform)))
            {
                a_copies[L_component] = L_copy.Attach((Component)Activator.CreateInstance(L_component.GetType(), true));
            }
            foreach (Transform L_child in a_original.transform.m_children)
            {
                CopyTree(L_child.gameObject, L_copy.transform, a_copies);
            }
            return L_copy;
        }

        static object Remap(object a_value, Dictionary<Object, Object> a_copies)
        {
            if (a_value is Object L_object)
            {
                return a_copies.TryGetValue(L_object, out Object L_copy) ? L_copy : L_object;
            }
            if (a_value is Array L_array)
            {
                Array L_newArray = (Array)L_array.Clone();
                for (int i = 0; i < L_array.Length; i++)
                {
                    L_newArray.SetValue(Remap(L_array.GetValue(i), a_copies), i);
                }
                return L_newArray;
            }
            if (a_value is IList L_list && a_value.GetType().IsGenericType)
            {
                IList L_newList = (IList)Activator.CreateInstance(a_value.GetType());
                foreach (object L_item in L_list)
                {
                    L_newList.Add(Remap(L_item, a_copies));
                }
                return L_newList;
            }
            return a_value;
        }

        // Gravity pulls every rigidbody, each moves by its velocity and comes to rest on top of a
        // solid box it sinks into; then trigger enters and exits are sent to both objects.
        static void PhysicsStep()
        {
            // Bodies only fall, move and land on solid boxes: they don't hit spheres, each other
            // or CharacterControllers, and angularVelocity never turns them. Triggers test the
            // other object's position alone, so two triggers never meet, unlike Unity's shape
            // overlaps.
            List<Collider> L_colliders = Object.FindObjectsOfType<Collider>().ToList();
            foreach (Rigidbody L_body in Object.FindObjectsOfType<Rigidbody>())
            {
                L_body.velocity += new Vector3(0, -9.81f, 0) * Time.fixedDeltaTime;
                Vector3 L_position = L_body.transform.position + L_body.velocity * Time.fixedDeltaTime;
                foreach (BoxCollider L_box in L_colliders.OfType<BoxCollider>().Where(b => !b.isTrigger && b.Contains(L_position)))
                {
                    L_position.y = L_box.transform.position.y + L_box.size.y / 2;
                    L_body.velocity = Vector3.zero;
                }
                L_body.transform.position = L_position;
            }
            HashSet<(Collider, Collider)> L_inside = new HashSet<(Collider, Collider)>();
            foreach (Collider L_trigger in L_colliders.Where(c => c.isTrigger))
            {
                foreach (Collider L_other in L_colliders.Where(c => !c.isTrigger && (c.attachedRigidbody != null || c is CharacterController)))
                {
                    if (L_other.gameObject != L_trigger.gameObject && L_trigger.Contains(L_other.transform.position))
                    {
                        L_inside.Add((L_trigger, L_other));
                    }
                }
            }
            foreach ((Collider, Collider) L_pair in L_inside.Except(s_inside).ToList())
            {
                TriggerMessage("OnTriggerEnter", L_pair.Item1, L_pair.Item2);
            }
            foreach ((Collider, Collider) L_pair in s_inside.Except(L_inside).ToList())
            {
                TriggerMessage("OnTriggerExit", L_pair.Item1, L_pair.Item2);
            }
            s_inside = L_inside;
        }

        static void TriggerMessage(string a_message, Collider a_trigger, Collider a_other)
        {
            foreach ((Collider L_self, Collider L_with) in new[] { (a_trigger, a_other), (a_other, a_trigger) })
            {
                if (!L_self.m_destroyed && L_self.gameObject.activeInHierarchy)
                {
                    foreach (MonoBehaviour L_behaviour in L_self.gameObject.m_components.OfType<MonoBehaviour>().Where(Runs).ToList())
                    {
                        Send(L_behaviour, a_message, L_with);
                    }
                }
            }
        }
    }
}
