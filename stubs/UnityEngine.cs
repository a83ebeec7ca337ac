// Stand-in for the Unity engine's core (UnityEngine): objects, the scene hierarchy, the lifecycle
// calls, coroutines, time and the few services the scripts use. It draws nothing; Engine runs the
// frames and scenes that the real engine would run.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        public string name;
        internal bool destroyed;

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.destroyed;
            bool bNull = b is null || b.destroyed;
            return aNull || bNull ? aNull && bNull : ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => o != null;
        public override bool Equals(object other) => ReferenceEquals(this, other);
        public override int GetHashCode() => base.GetHashCode();

        public static T FindObjectOfType<T>() where T : Object
        {
            return Engine.objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components).OfType<T>().FirstOrDefault();
        }

        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
        {
            var map = new Dictionary<Object, Object>();
            var source = original as GameObject ?? (original as Component).gameObject;
            Engine.building++;
            GameObject copy = Copy(source, parent, map);
            foreach (var pair in map.Where(p => p.Key is Component).ToList())
            {
                CopyFields((Component)pair.Key, (Component)pair.Value, map);
            }
            copy.transform.position = position;
            Engine.building--;
            if (copy.activeInHierarchy)
            {
                Engine.Activate(copy);
            }
            return (T)map[original];
        }

        static GameObject Copy(GameObject source, Transform parent, Dictionary<Object, Object> map)
        {
            var copy = new GameObject(source.name) { activeSelf = source.activeSelf };
            copy.transform.SetParent(parent);
            copy.transform.position = source.transform.position;
            map[source] = copy;
            foreach (Component component in source.components)
            {
                map[component] = copy.Add((Component)Activator.CreateInstance(component.GetType()));
            }
            foreach (Transform child in source.transform.children)
            {
                Copy(child.gameObject, copy.transform, map);
            }
            return copy;
        }

        /// <summary>
        /// Copies the fields the engine serializes; references into the copied hierarchy point at
        /// the copies, and a UnityEvent keeps its persistent calls but not its runtime listeners.
        /// </summary>
        static void CopyFields(Component source, Component copy, Dictionary<Object, Object> map)
        {
            for (Type type = source.GetType(); type != typeof(Component); type = type.BaseType)
            {
                foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (field.IsPublic || field.IsDefined(typeof(SerializeField)))
                    {
                        object value = field.GetValue(source);
                        // Values that are not Unity objects, such as arrays, lists and
                        // serializable classes, are shared with the original rather than copied,
                        // and references inside them are not remapped. Unity's Instantiate copies
                        // them through serialization.
                        field.SetValue(copy, value is Events.UnityEvent e ? e.Copy(map) : Engine.Remap(value, map));
                    }
                }
            }
        }

        public static void Destroy(Object obj)
        {
            Engine.destroying.Add(obj);
        }
    }

    public class GameObject : Object
    {
        public Transform transform;
        public bool activeSelf { get; internal set; } = true;
        internal List<Component> components = new List<Component>();

        public GameObject(string name)
        {
            this.name = name;
            // The Transform is not put in the components list, so GetComponent<Transform>() gives
            // null here. In Unity, every GameObject's Transform is one of its components.
            transform = new Transform { gameObject = this };
            Engine.objects.Add(this);
        }

        public bool activeInHierarchy => !destroyed && activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

        public void SetActive(bool value)
        {
            bool wasActive = activeInHierarchy;
            activeSelf = value;
            if (Engine.building > 0 || wasActive == activeInHierarchy)
            {
                return;
            }
            if (value)
            {
                Engine.Activate(this);
            }
            else
            {
                Engine.Deactivate(this);
            }
        }

        public T AddComponent<T>() where T : Component, new()
        {
            var component = (T)Add(new T());
            if (Engine.building == 0 && activeInHierarchy)
            {
                Engine.Wake(component);
            }
            return component;
        }

        internal Component Add(Component component)
        {
            component.gameObject = this;
            components.Add(component);
            return component;
        }

        public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
        public T GetComponentInChildren<T>() => GetComponentsInChildren<T>().FirstOrDefault();

        /// <summary>
        /// Depth first, this object first; inactive children are left out, as in the engine.
        /// </summary>
        public T[] GetComponentsInChildren<T>()
        {
            var found = components.OfType<T>().ToList();
            foreach (Transform child in transform.children.Where(c => c.gameObject.activeSelf))
            {
                found.AddRange(child.gameObject.GetComponentsInChildren<T>());
            }
            return found.ToArray();
        }
    }

    public class Component : Object
    {
        public GameObject gameObject;
        public Transform transform => gameObject.transform;
        public T GetComponent<T>() => gameObject.GetComponent<T>();
        public T GetComponentInChildren<T>() => gameObject.GetComponentInChildren<T>();
        public T[] GetComponentsInChildren<T>() => gameObject.GetComponentsInChildren<T>();
    }

    public class Transform : Component
    {
        /// <summary>
        /// A plain value: moving a parent does not move its children, unlike Unity, where a child's
        /// world position follows its parent's.
        /// </summary>
        public Vector3 position;
        public Transform parent { get; private set; }
        internal List<Transform> children = new List<Transform>();

        public Transform GetChild(int index) => children[index];

        public void SetParent(Transform newParent)
        {
            // Reparenting calls no OnEnable or OnDisable here, even when it changes
            // activeInHierarchy; Unity calls them when a move activates or deactivates the object.
            parent?.children.Remove(this);
            parent = newParent;
            newParent?.children.Add(this);
        }
    }

    public class Behaviour : Component
    {
    }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken, enabledNow, started;

        public void StartCoroutine(IEnumerator routine)
        {
            // Starts even on an object inactive in the hierarchy, where Unity refuses and logs an
            // error. It also returns nothing, where Unity returns a Coroutine.
            var coroutine = new Engine.Coroutine { owner = this, routine = routine };
            Engine.coroutines.Add(coroutine);
            Engine.Step(coroutine);
        }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject, new()
        {
            // Neither Awake nor OnEnable is called on the new asset, unlike Unity's
            // CreateInstance.
            var asset = new T();
            Engine.assets.Add(asset);
            return asset;
        }
    }

    /// <summary>
    /// Runs what the engine runs: scene loads, the lifecycle calls, frames and coroutines. An
    /// exception thrown by a call it makes is logged and the game goes on.
    /// </summary>
    public static class Engine
    {
        public const float step = 0.02f;
        public static List<GameObject> objects = new List<GameObject>();
        public static List<ScriptableObject> assets = new List<ScriptableObject>();
        public static Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        public static string sceneName;
        public static long frame;
        internal static string pendingScene;
        internal static int building;
        internal static List<Object> destroying = new List<Object>();
        internal static List<Coroutine> coroutines = new List<Coroutine>();
        static List<MonoBehaviour> pendingStarts = new List<MonoBehaviour>();

        internal class Coroutine
        {
            public MonoBehaviour owner;
            public IEnumerator routine;
            public double resumeAt;
        }

        public static double time => frame * (double)step;

        /// <summary>
        /// Forgets every object, asset, scene, bank and setting, as a fresh start of the game.
        /// </summary>
        public static void Reset()
        {
            objects.Clear();
            assets.Clear();
            scenes.Clear();
            destroying.Clear();
            coroutines.Clear();
            pendingStarts.Clear();
            sceneName = pendingScene = null;
            frame = 0;
            Screen.fullScreen = Application.quitRequested = false;
            Debug.logs.Clear();
            FMODUnity.RuntimeManager.banks.Clear();
        }

        /// <summary>
        /// Builds the scene with its builder, then wakes what is active in it.
        /// </summary>
        public static void LoadScene(string name)
        {
            Roots().ForEach(DestroyNow);
            coroutines.Clear();
            pendingStarts.Clear();
            sceneName = name;
            building++;
            scenes[name]();
            building--;
            foreach (GameObject root in Roots().Where(o => o.activeSelf))
            {
                Activate(root);
            }
        }

        static List<GameObject> Roots() => objects.Where(o => o.transform.parent == null).ToList();

        public static void Run(float seconds)
        {
            for (long end = frame + (long)Math.Round(seconds / step); frame < end;)
            {
                Frame();
            }
        }

        public static void Frame()
        {
            frame++;
            RunStarts();
            Call("Update");
            RunStarts();
            Call("LateUpdate");
            // Coroutines resume after LateUpdate here; Unity resumes those waiting on null or
            // WaitForSeconds after Update and before LateUpdate.
            foreach (Coroutine coroutine in coroutines.ToList())
            {
                if (coroutines.Contains(coroutine) && coroutine.resumeAt <= time + 1e-6)
                {
                    Step(coroutine);
                }
            }
            for (int i = 0; i < destroying.Count; i++)
            {
                if (destroying[i] is GameObject gameObject && !gameObject.destroyed)
                {
                    DestroyNow(gameObject);
                }
                // A destroyed component only gets this flag: it stays in its object's list and
                // receives neither OnDisable nor OnDestroy, whereas Unity removes it and calls
                // both.
                destroying[i].destroyed = true;
            }
            destroying.Clear();
            if (pendingScene != null)
            {
                string name = pendingScene;
                pendingScene = null;
                LoadScene(name);
            }
        }

        /// <summary>
        /// A click on a button, between frames.
        /// </summary>
        public static void Click(UI.Button button)
        {
            Try(() => button.onClick.Invoke());
        }

        static void DestroyNow(GameObject gameObject)
        {
            // Enabled behaviours get OnDisable here, but none gets OnDestroy, which Unity calls on
            // the behaviours of a destroyed object.
            if (gameObject.activeInHierarchy)
            {
                Deactivate(gameObject);
            }
            gameObject.transform.SetParent(null);
            foreach (Transform t in Descendants(gameObject).ToList())
            {
                t.gameObject.destroyed = true;
                t.gameObject.components.ForEach(c => c.destroyed = true);
                objects.Remove(t.gameObject);
            }
        }

        static IEnumerable<Transform> Descendants(GameObject gameObject)
        {
            return new[] { gameObject.transform }.Concat(gameObject.transform.children.SelectMany(c => Descendants(c.gameObject)));
        }

        internal static void Activate(GameObject gameObject)
        {
            foreach (MonoBehaviour behaviour in gameObject.components.OfType<MonoBehaviour>().ToList())
            {
                Wake(behaviour);
            }
            foreach (Transform child in gameObject.transform.children.ToList())
            {
                if (child.gameObject.activeSelf && gameObject.activeInHierarchy)
                {
                    Activate(child.gameObject);
                }
            }
        }

        internal static void Wake(Component component)
        {
            if (component is MonoBehaviour behaviour && !behaviour.enabledNow && behaviour.gameObject.activeInHierarchy)
            {
                if (!behaviour.awoken)
                {
                    behaviour.awoken = true;
                    Call(behaviour, "Awake");
                }
                behaviour.enabledNow = true;
                Call(behaviour, "OnEnable");
                if (!behaviour.started)
                {
                    pendingStarts.Add(behaviour);
                }
            }
        }

        internal static void Deactivate(GameObject gameObject)
        {
            foreach (MonoBehaviour behaviour in gameObject.components.OfType<MonoBehaviour>().Where(b => b.enabledNow).ToList())
            {
                behaviour.enabledNow = false;
                coroutines.RemoveAll(c => c.owner == behaviour);
                Call(behaviour, "OnDisable");
            }
            foreach (Transform child in gameObject.transform.children.Where(c => c.gameObject.activeSelf).ToList())
            {
                Deactivate(child.gameObject);
            }
        }

        static void RunStarts()
        {
            while (pendingStarts.Count > 0)
            {
                MonoBehaviour behaviour = pendingStarts[0];
                pendingStarts.RemoveAt(0);
                if (!behaviour.started && behaviour.enabledNow && !behaviour.destroyed)
                {
                    behaviour.started = true;
                    Call(behaviour, "Start");
                }
            }
        }

        static void Call(string method)
        {
            var behaviours = objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components).OfType<MonoBehaviour>().ToList();
            foreach (MonoBehaviour behaviour in behaviours.Where(b => b.started))
            {
                if (behaviour.enabledNow && !behaviour.destroyed)
                {
                    Call(behaviour, method);
                }
            }
        }

        static void Call(MonoBehaviour behaviour, string method)
        {
            MethodInfo info = behaviour.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes);
            if (info != null)
            {
                Try(() => info.Invoke(behaviour, null));
            }
        }

        internal static void Step(Coroutine coroutine)
        {
            bool more = false;
            Try(() => more = coroutine.routine.MoveNext());
            if (!more)
            {
                coroutines.Remove(coroutine);
                return;
            }
            var wait = coroutine.routine.Current as WaitForSeconds;
            coroutine.resumeAt = time + (wait == null ? step : wait.seconds);
        }

        internal static void Try(Action action)
        {
            try
            {
                action();
            }
            catch (Exception e)
            {
                Exception inner = e is TargetInvocationException ? e.InnerException : e;
                Debug.LogError(inner.GetType().Name + ": " + inner.Message);
            }
        }

        internal static object Remap(object value, Dictionary<Object, Object> map)
        {
            return value is Object o && map.TryGetValue(o, out Object copy) ? copy : value;
        }
    }

    public struct Vector2
    {
        public float x, y;
        public Vector2(float x, float y) { this.x = x; this.y = y; }
        public static implicit operator Vector3(Vector2 v) => new Vector3(v.x, v.y, 0);
    }

    public struct Vector3
    {
        public float x, y, z;
        public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
    }

    public struct Quaternion
    {
        public static Quaternion identity => new Quaternion();
    }

    public struct Color
    {
        public float r, g, b, a;
        public Color(float r, float g, float b, float a = 1) { this.r = r; this.g = g; this.b = b; this.a = a; }
        public static Color white => new Color(1, 1, 1);
        public static Color black => new Color(0, 0, 0);
        public static Color gray => new Color(0.5f, 0.5f, 0.5f);
        public static Color clear => new Color(0, 0, 0, 0);

        public static Color Lerp(Color from, Color to, float t)
        {
            t = Math.Clamp(t, 0, 1);
            return new Color(from.r + (to.r - from.r) * t, from.g + (to.g - from.g) * t, from.b + (to.b - from.b) * t, from.a + (to.a - from.a) * t);
        }

        /// <summary>
        /// Approximate, as the engine's: colours this close count as equal.
        /// </summary>
        public static bool operator ==(Color x, Color y)
        {
            float dr = x.r - y.r, dg = x.g - y.g, db = x.b - y.b, da = x.a - y.a;
            return dr * dr + dg * dg + db * db + da * da < 1e-10f;
        }

        public static bool operator !=(Color x, Color y) => !(x == y);
        public override bool Equals(object other) => other is Color c && this == c;
        public override int GetHashCode() => 0;
    }

    public static class Mathf
    {
        public static float Lerp(float a, float b, float t) => a + (b - a) * Math.Clamp(t, 0, 1);
    }

    public static class Time
    {
        /// <summary>
        /// Fixed at 0.02 s for every frame, whereas Unity reports each frame's measured length.
        /// </summary>
        public static float deltaTime => Engine.step;
    }

    public static class Screen
    {
        /// <summary>
        /// Fixed at 1080, whereas Unity reports the current screen or window height.
        /// </summary>
        public static int height = 1080;
        public static bool fullScreen;
    }

    public static class Application
    {
        public static string persistentDataPath = Path.GetTempPath();
        public static bool quitRequested;

        public static void Quit()
        {
            // Only records the request, whereas Unity shuts the player down.
            quitRequested = true;
        }
    }

    public static class Debug
    {
        public static List<string> logs = new List<string>();

        public static void Log(object message)
        {
            logs.Add(message.ToString());
            Console.Error.WriteLine(message);
        }

        public static void LogError(object message) => Log(message);
    }

    public static class Resources
    {
        public static Object[] FindObjectsOfTypeAll(Type type)
        {
            var all = Engine.assets.Cast<Object>().Concat(Engine.objects).Concat(Engine.objects.SelectMany(o => o.components));
            return all.Where(type.IsInstanceOfType).ToArray();
        }
    }

    public class Animator : Behaviour
    {
        public string trigger, playing;
        /// <summary>
        /// These only record names: no animation state runs and no clip plays, unlike Unity's
        /// Animator.
        /// </summary>
        public void SetTrigger(string name) => trigger = name;
        public void Play(string stateName) => playing = stateName;
        public void StopPlayback() => playing = null;
    }

    public class AnimationClip : Object
    {
        public float length;
    }

    public class CanvasGroup : Behaviour
    {
    }

    public class Sprite : Object
    {
    }

    public class WaitForSeconds
    {
        public float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }

    public class SerializeField : Attribute
    {
    }

    public class TextAreaAttribute : Attribute
    {
        public TextAreaAttribute(int minLines, int maxLines) { }
    }

    public class TooltipAttribute : Attribute
    {
        public TooltipAttribute(string tooltip) { }
    }

    public class CreateAssetMenuAttribute : Attribute
    {
        public string fileName, menuName;
        public int order;
    }
}

namespace UnityEngine.SceneManagement
{
    public static class SceneManager
    {
        /// <summary>
        /// The scene loads at the end of the frame, as in the engine.
        /// </summary>
        public static void LoadScene(string sceneName)
        {
            Engine.pendingScene = sceneName;
        }
    }
}
