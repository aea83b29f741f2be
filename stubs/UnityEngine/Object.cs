// Stand-in for the Unity engine's object model (UnityEngine.Object, GameObject, Component,
// Behaviour, MonoBehaviour, Transform). The engine itself can't be had here; this keeps the
// semantics that the game's scripts rely on: lifecycle messages, deferred Destroy, Instantiate's
// deep clone and objects under an inactive parent getting no messages.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    public class Object
    {
        string objectName = "";
        internal bool destroyed;

        public virtual string name { get { return objectName; } set { objectName = value; } }

        /// <summary>
        /// The == operator is not overloaded here, so a destroyed object still differs from null,
        /// while in Unity it equals null. Only this bool test sees destruction.
        /// </summary>
        public static implicit operator bool(Object obj)
        {
            return obj != null && !obj.destroyed;
        }

        public override string ToString()
        {
            return name + " (" + GetType().FullName + ")";
        }

        public static T Instantiate<T>(T original) where T : Object
        {
            GameObject source = original as GameObject ?? (original as Component).gameObject;
            var map = new Dictionary<Object, Object>();
            GameObject copy = source.CloneTree(map);
            foreach (var component in map.Values.OfType<Component>())
            {
                component.RemapReferences(map);
            }
            copy.name = source.name + "(Clone)";
            EngineHost.Register(copy);
            GameObject.Refresh(copy);
            return (T)map[original];
        }

        public static void Destroy(Object obj, float t = 0f)
        {
            EngineHost.ScheduleDestroy(obj, t);
        }

        public static T[] FindObjectsOfType<T>() where T : Object
        {
            // Only components are searched, so passing GameObject as T gives an empty array here.
            // Unity returns the active GameObjects for that type.
            return EngineHost.Live().Where(go => go.activeInHierarchy)
                .SelectMany(go => go.Components<T>()).ToArray();
        }
    }

    public class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        bool active = true;

        public GameObject() : this("New Game Object") { }

        public GameObject(string name) : this(name, true) { }

        GameObject(string name, bool register)
        {
            this.name = name;
            components.Add(new Transform { gameObject = this });
            if (register)
            {
                EngineHost.Register(this);
            }
        }

        public Transform transform { get { return (Transform)components[0]; } }

        public bool activeSelf { get { return active; } }

        public bool activeInHierarchy
        {
            get { return active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
        }

        public void SetActive(bool value)
        {
            active = value;
            Refresh(this);
        }

        public T GetComponent<T>()
        {
            return Components<T>().FirstOrDefault();
        }

        internal IEnumerable<T> Components<T>()
        {
            return components.Where(c => !c.destroyed).OfType<T>();
        }

        public T AddComponent<T>() where T : Component, new()
        {
            var component = new T { gameObject = this };
            components.Add(component);
            Refresh(this);
            return component;
        }

        public static GameObject Find(string name)
        {
            return EngineHost.Live().FirstOrDefault(go => go.name == name && go.activeInHierarchy);
        }

        internal GameObject CloneTree(Dictionary<Object, Object> map)
        {
            var copy = new GameObject(name, false) { active = active };
            map[this] = copy;
            map[transform] = copy.transform;
            copy.transform.localPosition = transform.localPosition;
            copy.transform.localScale = transform.localScale;
            foreach (var component in components.Skip(1).Where(c => !c.destroyed))
            {
                Component clone = component.Clone(copy);
                copy.components.Add(clone);
                map[component] = clone;
            }
            foreach (Transform child in transform.children)
            {
                child.gameObject.CloneTree(map).transform.SetParentQuietly(copy.transform);
            }
            return copy;
        }

        /// <summary>
        /// Delivers Awake, OnEnable and OnDisable to the behaviours of go and its children whose
        /// state in the hierarchy changed.
        /// </summary>
        internal static void Refresh(GameObject go)
        {
            bool live = go.activeInHierarchy;
            foreach (var behaviour in go.components.OfType<MonoBehaviour>().ToList())
            {
                behaviour.Refresh(live);
            }
            foreach (Transform child in go.transform.children.ToList())
            {
                Refresh(child.gameObject);
            }
        }
    }

    public class Component : Object
    {
        public GameObject gameObject { get; internal set; }

        public Transform transform { get { return gameObject.transform; } }

        public override string name { get { return gameObject.name; } set { gameObject.name = value; } }

        public T GetComponent<T>()
        {
            return gameObject.GetComponent<T>();
        }

        internal Component Clone(GameObject owner)
        {
            // Every field is copied here, including private and non-serialized ones, and
            // collections are shared with the original. Unity's Instantiate copies only serialized
            // fields and gives each collection its own copy.
            var clone = (Component)MemberwiseClone();
            clone.gameObject = owner;
            clone.Cloned();
            return clone;
        }

        /// <summary>Lets a clone drop the state that must not be shared with its original.</summary>
        protected internal virtual void Cloned() { }

        internal void RemapReferences(Dictionary<Object, Object> map)
        {
            for (Type type = GetType(); type != typeof(Component); type = type.BaseType)
            {
                foreach (var field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    // A list or array of objects is not redirected here. Unity also remaps
                    // references inside serialized collections.
                    if (field.GetValue(this) is Object value && map.TryGetValue(value, out Object mapped))
                    {
                        field.SetValue(this, mapped);
                    }
                }
            }
        }
    }

    public class Behaviour : Component
    {
        bool isEnabled = true;

        public bool enabled
        {
            get { return isEnabled; }
            set { isEnabled = value; GameObject.Refresh(gameObject); }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();

        bool awoken;
        internal bool onEnabled;
        internal bool started;

        protected internal override void Cloned()
        {
            awoken = onEnabled = started = false;
        }

        internal void Refresh(bool live)
        {
            if (live && !destroyed && !awoken)
            {
                awoken = true;
                SendMessage("Awake");
            }
            bool shouldRun = live && enabled && !destroyed;
            if (shouldRun != onEnabled)
            {
                onEnabled = shouldRun;
                SendMessage(shouldRun ? "OnEnable" : "OnDisable");
            }
        }

        /// <summary>
        /// Unity's public SendMessage reaches every MonoBehaviour on the object and logs an error
        /// when no method answers. This one calls only this behaviour and ignores a missing method.
        /// </summary>
        internal void SendMessage(string message, params object[] args)
        {
            MethodInfo method;
            var key = (GetType(), message);
            if (!messages.TryGetValue(key, out method))
            {
                for (Type type = GetType(); method == null && type != typeof(MonoBehaviour); type = type.BaseType)
                {
                    method = type.GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly,
                        null, args.Select(a => a.GetType()).ToArray(), null);
                }
                messages[key] = method;
            }
            if (method != null)
            {
                try
                {
                    method.Invoke(this, args);
                }
                catch (TargetInvocationException e)
                {
                    System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                }
            }
        }

        public Coroutine StartCoroutine(IEnumerator routine)
        {
            // Unity refuses to start a coroutine on an inactive object and logs an error. Here its
            // first step runs anyway.
            return EngineHost.StartCoroutine(this, routine);
        }
    }

    public class Transform : Component
    {
        Transform parentTransform;
        internal readonly List<Transform> children = new List<Transform>();

        public Vector3 localPosition;
        public Vector3 localScale = Vector3.one;

        public Transform parent
        {
            get { return parentTransform; }
            set
            {
                Vector3 world = position;
                SetParentQuietly(value);
                position = world;
                GameObject.Refresh(gameObject);
            }
        }

        internal void SetParentQuietly(Transform value)
        {
            parentTransform?.children.Remove(this);
            parentTransform = value;
            value?.children.Add(this);
        }

        public Vector3 position
        {
            // Parent rotation and scale don't act on the offset here, unlike in Unity.
            get { return parentTransform == null ? localPosition : parentTransform.position + localPosition; }
            set { localPosition = parentTransform == null ? value : value - parentTransform.position; }
        }

        public int childCount { get { return children.Count; } }

        public Transform GetChild(int index)
        {
            return children[index];
        }

        public Transform Find(string childName)
        {
            return children.FirstOrDefault(child => child.name == childName);
        }

        public Transform FindChild(string childName)
        {
            return Find(childName);
        }
    }
}
