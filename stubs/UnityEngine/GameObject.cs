// Stand-in for UnityEngine.GameObject, Component, Behaviour and MonoBehaviour.
// What it really does: components on game objects, the active/enabled state with Unity's lifecycle
// (Awake and OnEnable when a component comes alive, Start before its first Update, OnDisable/OnDestroy),
// component lookups up and down the hierarchy, coroutines run by the engine loop.
// Left out: tags and layers beyond plain values, SendMessage, Invoke, scenes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public sealed class GameObject : Object
    {
        internal readonly List<Component> components = new List<Component>();
        internal bool activeSelfValue = true;
        internal readonly bool isAsset;
        private Transform transformValue;

        public GameObject() : this("New Game Object")
        {
        }

        public GameObject(string name)
        {
            this.name = name;
            isAsset = Engine.Current.BuildingAssets;
            transformValue = new Transform();
            Attach(transformValue);
            if (!isAsset) Engine.Current.Register(this);
        }

        public GameObject(string name, params Type[] components) : this(name)
        {
            foreach (var type in components)
            {
                AddComponent(type);
            }
        }

        public Transform transform
        {
            get { return transformValue; }
        }

        public GameObject gameObject
        {
            get { return this; }
        }

        public bool activeSelf
        {
            get { return activeSelfValue; }
        }

        public bool activeInHierarchy
        {
            get
            {
                if (destroyed || isAsset || !activeSelfValue) return false;
                var parent = transformValue.parentValue;
                return parent == null || parent.gameObject.activeInHierarchy;
            }
        }

        public void SetActive(bool value)
        {
            if (activeSelfValue == value) return;
            bool was = activeInHierarchy;
            activeSelfValue = value;
            Engine.Current.ActiveChanged(this, was);
        }

        internal void Attach(Component c)
        {
            c.gameObjectValue = this;
            components.Add(c);
        }

        public T AddComponent<T>() where T : Component
        {
            return (T)AddComponent(typeof(T));
        }

        /// <summary>
        /// Adds the component and first those it requires ([RequireComponent]); a RectTransform takes
        /// the place of the plain Transform.
        /// </summary>
        public Component AddComponent(Type componentType)
        {
            foreach (RequireComponent require in componentType.GetCustomAttributes(typeof(RequireComponent), true))
            {
                foreach (var required in require.Types)
                {
                    if (GetComponent(required) == null) AddComponent(required);
                }
            }
            if (componentType == typeof(RectTransform))
            {
                return UseRectTransform();
            }
            var c = (Component)Activator.CreateInstance(componentType, true);
            Attach(c);
            if (activeInHierarchy) Engine.Current.Enliven(c);
            return c;
        }

        private RectTransform UseRectTransform()
        {
            var old = transformValue;
            var rect = new RectTransform();
            rect.gameObjectValue = this;
            components[components.IndexOf(old)] = rect;
            rect.localPosition = old.localPosition;
            rect.localRotation = old.localRotation;
            rect.localScale = old.localScale;
            if (old.parentValue != null)
            {
                var siblings = old.parentValue.children;
                siblings[siblings.IndexOf(old)] = rect;
                rect.parentValue = old.parentValue;
            }
            foreach (var child in old.children)
            {
                child.parentValue = rect;
                rect.children.Add(child);
            }
            old.destroyed = true;
            transformValue = rect;
            return rect;
        }

        public T GetComponent<T>()
        {
            foreach (var c in components)
            {
                if (!c.destroyed && c is T) return (T)(object)c;
            }
            return default(T);
        }

        public Component GetComponent(Type type)
        {
            return components.FirstOrDefault(c => !c.destroyed && type.IsInstanceOfType(c));
        }

        public T[] GetComponents<T>()
        {
            return components.Where(c => !c.destroyed).OfType<T>().ToArray();
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            return GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            var found = new List<T>();
            Collect(this, includeInactive, found);
            return found.ToArray();
        }

        private static void Collect<T>(GameObject go, bool includeInactive, List<T> found)
        {
            if (!includeInactive && !go.activeInHierarchy && !go.isAsset) return;
            found.AddRange(go.GetComponents<T>());
            foreach (var child in go.transformValue.children)
            {
                Collect(child.gameObject, includeInactive, found);
            }
        }

        /// <summary>
        /// Walks up from this object through every parent and never checks whether they are active,
        /// so it can return a component on an inactive game object; Unity's GetComponentInParent
        /// without includeInactive returns only components on active game objects.
        /// </summary>
        public T GetComponentInParent<T>()
        {
            for (var t = transformValue; t != null; t = t.parentValue)
            {
                var c = t.gameObject.GetComponent<T>();
                if (c != null) return c;
            }
            return default(T);
        }

        /// <summary>
        /// Finds an active game object by name, or by a path of names ("/Root/Child" starts at a root).
        /// </summary>
        public static GameObject Find(string name)
        {
            bool fromRoot = name.StartsWith("/");
            var parts = name.TrimStart('/').Split('/');
            foreach (var go in Engine.Current.SceneObjects())
            {
                if (go.name != parts[0] || !go.activeInHierarchy) continue;
                if (fromRoot && go.transformValue.parentValue != null) continue;
                var t = parts.Length > 1 ? go.transformValue.Find(string.Join("/", parts.Skip(1))) : go.transformValue;
                if (t != null && t.gameObject.activeInHierarchy) return t.gameObject;
            }
            return null;
        }
    }

    public class Component : Object
    {
        internal GameObject gameObjectValue;
        internal bool awoken;
        internal bool enabledState;
        internal bool started;

        public GameObject gameObject
        {
            get { return gameObjectValue; }
        }

        public Transform transform
        {
            get { return gameObjectValue.transform; }
        }

        public override string name
        {
            get { return gameObjectValue != null ? gameObjectValue.name : base.name; }
            set
            {
                if (gameObjectValue != null) gameObjectValue.name = value;
                else base.name = value;
            }
        }

        public T GetComponent<T>()
        {
            return gameObjectValue.GetComponent<T>();
        }

        public Component GetComponent(Type type)
        {
            return gameObjectValue.GetComponent(type);
        }

        public T[] GetComponents<T>()
        {
            return gameObjectValue.GetComponents<T>();
        }

        public T GetComponentInChildren<T>(bool includeInactive = false)
        {
            return gameObjectValue.GetComponentInChildren<T>(includeInactive);
        }

        public T[] GetComponentsInChildren<T>(bool includeInactive = false)
        {
            return gameObjectValue.GetComponentsInChildren<T>(includeInactive);
        }

        public T GetComponentInParent<T>()
        {
            return gameObjectValue.GetComponentInParent<T>();
        }
    }

    public class Behaviour : Component
    {
        [SerializeField] private bool enabledValue = true;

        public bool enabled
        {
            get { return enabledValue; }
            set
            {
                if (enabledValue == value) return;
                enabledValue = value;
                if (gameObjectValue != null && gameObjectValue.activeInHierarchy && awoken)
                {
                    if (value) Engine.Current.CallEnable(this);
                    else Engine.Current.CallDisable(this);
                }
            }
        }

        public bool isActiveAndEnabled
        {
            get { return enabledValue && gameObjectValue != null && gameObjectValue.activeInHierarchy; }
        }
    }

    public class MonoBehaviour : Behaviour
    {
        public Coroutine StartCoroutine(IEnumerator routine)
        {
            if (routine == null) throw new NullReferenceException("routine is null");
            return Engine.Current.StartCoroutine(this, routine, null);
        }

        public Coroutine StartCoroutine(string methodName)
        {
            return StartCoroutine(methodName, null);
        }

        public Coroutine StartCoroutine(string methodName, object value)
        {
            var method = Messages.Find(GetType(), methodName, value == null ? 0 : 1);
            if (method == null)
            {
                Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
                return null;
            }
            var routine = (IEnumerator)method.Invoke(this, value == null ? null : new[] { value });
            return Engine.Current.StartCoroutine(this, routine, methodName);
        }

        public void StopCoroutine(IEnumerator routine)
        {
            Engine.Current.StopCoroutines(this, co => co.routine == routine);
        }

        public void StopCoroutine(Coroutine routine)
        {
            Engine.Current.StopCoroutines(this, co => co == routine);
        }

        public void StopCoroutine(string methodName)
        {
            Engine.Current.StopCoroutines(this, co => co.methodName == methodName);
        }
    }
}
