// Stand-in for the Unity engine: objects, components, the lifecycle (Awake, OnLevelWasLoaded, Start,
// Update, OnDestroy), Instantiate, Destroy and the host's frame step. Only what the game's scripts
// and the host call is here. Rotation is kept but not applied to children.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine
{
    [AttributeUsage(AttributeTargets.Field)]
    public class SerializeField : Attribute { }

    public class Object
    {
        public string name;
        internal bool destroyed;

        public static bool operator ==(Object a, Object b)
        {
            bool aNull = a is null || a.destroyed, bNull = b is null || b.destroyed;
            if (aNull || bNull) return aNull && bNull;
            return ReferenceEquals(a, b);
        }

        public static bool operator !=(Object a, Object b) { return !(a == b); }
        public override bool Equals(object other) { return ReferenceEquals(this, other); }
        public override int GetHashCode() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }

        public static Object Instantiate(Object original)
        {
            // Only a GameObject can be cloned here: passing a Component fails the cast, while
            // Unity clones the component's GameObject and returns the matching component.
            return Engine.instantiate((GameObject)original);
        }

        public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
        {
            // The rotation argument is ignored, unlike Unity, which sets the copy's rotation.
            var copy = Engine.instantiate((GameObject)original);
            copy.transform.position = position;
            return copy;
        }

        public static void Destroy(Object obj)
        {
            if (!(obj is null)) Engine.destroyQueue.Add(obj);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            var go = target as GameObject ?? ((Component)target).gameObject;
            go.kept = true;
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }
        public Transform transform { get { return gameObject.transform; } }
        public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
        internal virtual void added() { }
    }

    public class Behaviour : Component { }

    public class MonoBehaviour : Behaviour
    {
        internal bool awoken;
        internal bool started;
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool prefab;
        internal bool kept;
        private bool mActive = true;
        public int layer;
        public Transform transform { get; private set; }

        public GameObject() : this("New Game Object") { }

        public GameObject(string name)
        {
            this.name = name;
            prefab = Engine.makingPrefab;
            if (!prefab) Engine.objects.Add(this);
            transform = new Transform();
            attach(transform);
        }

        public bool activeSelf { get { return mActive; } }

        public bool activeInHierarchy
        {
            get { return mActive && (transform.parent is null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            mActive = value;
            // Unlike Unity, no OnEnable or OnDisable is sent; turning an object on only runs Awake
            // for behaviours not yet woken, and turning it off calls nothing.
            if (value) Engine.wake(this);
        }

        public T GetComponent<T>()
        {
            foreach (var component in components)
                if (!component.destroyed && component is T found) return found;
            return default(T);
        }

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T();
            attach(component);
            component.added();
            if (component is MonoBehaviour behaviour) Engine.wake(behaviour);
            return component;
        }

        internal void attach(Component component)
        {
            component.gameObject = this;
            // The name is copied once, so renaming the GameObject later leaves its components'
            // names behind, while in Unity a component's name always reads its GameObject's.
            component.name = name;
            components.Add(component);
            if (component is MonoBehaviour behaviour && !prefab) Engine.behaviours.Add(behaviour);
        }

        public void SendMessage(string methodName)
        {
            send(methodName, new object[0]);
        }

        public void SendMessage(string methodName, object value)
        {
            send(methodName, new[] { value });
        }

        private void send(string methodName, object[] args)
        {
            if (!activeInHierarchy) return;
            bool received = false;
            // Only a method with exactly as many parameters as arguments is found, so a
            // one-argument message skips a parameterless receiver that Unity would call.
            foreach (var behaviour in components.OfType<MonoBehaviour>().ToArray())
                received |= !behaviour.destroyed && Engine.call(behaviour, methodName, args);
            // A missing receiver is only logged as a message here; Unity reports it as an error by
            // default.
            if (!received) Debug.Log("SendMessage " + methodName + " has no receiver on " + name);
        }
    }

    /// <summary>
    /// The host's side of the engine: a fresh world, prefabs, the frame step and what it prints.
    /// </summary>
    public static class Engine
    {
        internal static List<GameObject> objects = new List<GameObject>();
        internal static List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static List<Object> destroyQueue = new List<Object>();
        internal static bool makingPrefab;
        internal static int building;
        private static readonly Dictionary<(Type, string, int), MethodInfo> sMethods = new Dictionary<(Type, string, int), MethodInfo>();

        public static TextWriter Out = Console.Out;

        public static IEnumerable<GameObject> Objects { get { return objects.Where(o => !o.destroyed); } }

        /// <summary>Drops the whole world; what it held now compares equal to null.</summary>
        public static void Reset(string prefsPath)
        {
            foreach (var go in objects)
            {
                go.destroyed = true;
                foreach (var component in go.components) component.destroyed = true;
            }
            objects = new List<GameObject>();
            behaviours = new List<MonoBehaviour>();
            destroyQueue = new List<Object>();
            SceneManagement.SceneManager.reset();
            Resources.registered.Clear();
            PlayerPrefs.reset(prefsPath);
            Input.Set(Vector3.zero, false, false, false);
            Purchasing.UnityPurchasing.paysForTests = false;
        }

        /// <summary>Builds a prefab: what is made inside is never woken, updated, hit or unloaded.</summary>
        public static GameObject Prefab(Func<GameObject> build)
        {
            makingPrefab = true;
            try { return build(); }
            finally { makingPrefab = false; }
        }

        /// <summary>Builds a scene: fields are set before any Awake, then each active one wakes in order.</summary>
        internal static void buildScene(Action build, int level)
        {
            building++;
            try { build(); }
            finally { building--; }
            foreach (var behaviour in behaviours.ToArray())
                wake(behaviour);
            flushDestroys();
            foreach (var behaviour in behaviours.ToArray())
                if (isLive(behaviour)) call(behaviour, "OnLevelWasLoaded", new object[] { level });
        }

        /// <summary>One frame: pending Starts, Update, destroys, then a pending scene load.</summary>
        public static void Step(float deltaTime)
        {
            Time.deltaTime = deltaTime;
            runStarts();
            foreach (var behaviour in behaviours.ToArray())
                if (behaviour.started && isLive(behaviour)) call(behaviour, "Update", new object[0]);
            flushDestroys();
            SceneManagement.SceneManager.endOfFrame();
            flushDestroys();
        }

        private static void runStarts()
        {
            while (true)
            {
                var pending = behaviours.Where(b => b.awoken && !b.started && isLive(b)).ToArray();
                if (pending.Length == 0) return;
                foreach (var behaviour in pending)
                {
                    if (behaviour.started || !isLive(behaviour)) continue;
                    behaviour.started = true;
                    call(behaviour, "Start", new object[0]);
                }
            }
        }

        internal static bool isLive(MonoBehaviour behaviour)
        {
            return !behaviour.destroyed && behaviour.gameObject.activeInHierarchy;
        }

        internal static void wake(GameObject go)
        {
            foreach (var component in go.components.ToArray())
                if (component is MonoBehaviour behaviour) wake(behaviour);
            foreach (var child in go.transform.children.ToArray())
                wake(child.gameObject);
        }

        internal static void wake(MonoBehaviour behaviour)
        {
            if (building > 0 || behaviour.awoken || behaviour.gameObject.prefab || !isLive(behaviour)) return;
            behaviour.awoken = true;
            call(behaviour, "Awake", new object[0]);
        }

        /// <summary>Calls a method of that name, public or not, with that many arguments, if it has one.</summary>
        internal static bool call(MonoBehaviour behaviour, string name, object[] args)
        {
            var key = (behaviour.GetType(), name, args.Length);
            if (!sMethods.TryGetValue(key, out var method))
            {
                for (var type = behaviour.GetType(); method == null && type != null; type = type.BaseType)
                    method = type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == args.Length);
                sMethods[key] = method;
            }
            if (method == null) return false;
            try { method.Invoke(behaviour, args); }
            catch (TargetInvocationException e) { ExceptionDispatchInfo.Capture(e.InnerException).Throw(); }
            return true;
        }

        internal static void flushDestroys()
        {
            while (destroyQueue.Count > 0)
            {
                var queued = destroyQueue.ToArray();
                destroyQueue.Clear();
                foreach (var obj in queued)
                {
                    if (obj is GameObject go) destroyNow(go);
                    else if (obj is Component component && !component.destroyed) destroyComponent(component);
                }
            }
        }

        internal static void destroyNow(GameObject go)
        {
            if (go.destroyed) return;
            foreach (var child in go.transform.children.ToArray())
                destroyNow(child.gameObject);
            foreach (var component in go.components.ToArray())
                destroyComponent(component);
            go.destroyed = true;
            go.transform.detach();
            objects.Remove(go);
        }

        private static void destroyComponent(Component component)
        {
            if (component is MonoBehaviour behaviour)
            {
                if (behaviour.awoken) call(behaviour, "OnDestroy", new object[0]);
                behaviours.Remove(behaviour);
            }
            component.destroyed = true;
            component.gameObject.components.Remove(component);
        }

        /// <summary>
        /// Copies a GameObject with its children and components. Public and [SerializeField] fields are
        /// copied, references into the copied hierarchy point at the copy; private fields and delegates
        /// keep their initial values.
        /// </summary>
        internal static GameObject instantiate(GameObject original)
        {
            var map = new Dictionary<Object, Object>();
            var pairs = new List<(Component, Component)>();
            building++;
            GameObject copy;
            try
            {
                copy = copyHierarchy(original, null, map, pairs);
                copy.name = original.name + "(Clone)";
                foreach (var (from, to) in pairs)
                    copyFields(from, to, map);
            }
            finally { building--; }
            wake(copy);
            return copy;
        }

        private static GameObject copyHierarchy(GameObject original, Transform parent, Dictionary<Object, Object> map, List<(Component, Component)> pairs)
        {
            var copy = new GameObject(original.name);
            copy.layer = original.layer;
            copy.SetActive(original.activeSelf);
            map[original] = copy;
            map[original.transform] = copy.transform;
            copy.transform.localPosition = original.transform.localPosition;
            copy.transform.localScale = original.transform.localScale;
            copy.transform.localEulerAngles = original.transform.localEulerAngles;
            if (parent != null) copy.transform.attachTo(parent);
            foreach (var component in original.components)
            {
                if (component is Transform) continue;
                var made = (Component)Activator.CreateInstance(component.GetType());
                copy.attach(made);
                map[component] = made;
                pairs.Add((component, made));
            }
            foreach (var child in original.transform.children)
                copyHierarchy(child.gameObject, copy.transform, map, pairs);
            return copy;
        }

        private static void copyFields(Component from, Component to, Dictionary<Object, Object> map)
        {
            bool script = from is MonoBehaviour;
            for (var type = from.GetType(); type != typeof(MonoBehaviour) && type != typeof(Component); type = type.BaseType)
            {
                foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (script && (typeof(Delegate).IsAssignableFrom(field.FieldType) ||
                        !(field.IsPublic || field.IsDefined(typeof(SerializeField)))))
                        continue;
                    field.SetValue(to, remap(field.GetValue(from), map));
                }
            }
        }

        private static object remap(object value, Dictionary<Object, Object> map)
        {
            if (value is Object obj && map.TryGetValue(obj, out var mapped)) return mapped;
            if (value is Array array && typeof(Object).IsAssignableFrom(array.GetType().GetElementType()))
            {
                var copy = (Array)array.Clone();
                for (int i = 0; i < copy.Length; i++) copy.SetValue(remap(copy.GetValue(i), map), i);
                return copy;
            }
            // Lists and other reference values come back as the same instance, so the original and
            // the copy share them; Unity gives the copy its own serialized lists, with references
            // into the cloned hierarchy remapped.
            return value;
        }
    }
}
