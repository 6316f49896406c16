// The Unity stand-in's engine loop: what the Unity player does for a scene, driven by a host (the
// player program or a test). It boots scene objects, steps frames at a fixed time step (Start, Update,
// the trigger pass, coroutines, frame hooks, LateUpdate, end-of-frame coroutines, destruction), carries
// the input the host sets (keys and buttons for one frame, a tap at a screen point, the pointer held
// down until released), and ends the game on Application.Quit. The trigger pass stands for Unity's 2D
// physics as far as triggers go: every pair of live colliders (enabled, on active scene objects, on
// different objects) that overlaps now and did not in the last pass calls OnTriggerEnter2D on every
// MonoBehaviour of both objects, the pairs taken in the order the colliders came alive. Left out:
// scenes, rendering, fixed-update physics, Rigidbody2D (Unity needs one on a side; here none is needed),
// isTrigger as a filter, collisions, OnTriggerStay2D/OnTriggerExit2D, hit-testing a tap (the top-most
// handler takes it wherever the point is).
using System;
using System.Collections;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;

namespace UnityEngine.StandIn
{
    public sealed class Engine
    {
        private static Engine current;

        private readonly List<GameObject> sceneObjects = new List<GameObject>();
        private readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        private readonly List<MonoBehaviour> pendingStart = new List<MonoBehaviour>();
        private readonly List<Collider2D> colliders = new List<Collider2D>();
        private HashSet<(int, int)> touching = new HashSet<(int, int)>();
        private readonly List<Coroutine> coroutines = new List<Coroutine>();
        private readonly List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
        private readonly Queue<Action> mainThreadQueue = new Queue<Action>();
        private readonly Thread mainThread;
        private bool inEndOfFrame;
        internal int assetDepth;
        internal readonly Input.State input = new Input.State();
        internal readonly PlayerPrefs.Store prefs;
        internal readonly Dictionary<string, Object> resourceCache = new Dictionary<string, Object>();
        internal Dictionary<string, string[]> prefabs;
        /// <summary>The references prefabs.txt keeps empty ("member=null"): no placeholder fills them.</summary>
        internal readonly HashSet<(Object, string)> keptEmpty = new HashSet<(Object, string)>();

        /// <summary>Called every frame after the coroutines (tweens and the like hook in here).</summary>
        public readonly List<Action> FrameHooks = new List<Action>();

        public readonly string PersistentDataPath;
        public readonly string ResourcesRoot;
        public readonly float FrameTime;

        public bool QuitRequested { get; private set; }

        public Engine(string persistentDataPath = null, string resourcesRoot = null, int seed = 0, float frameTime = 1f / 60f)
        {
            PersistentDataPath = System.IO.Path.GetFullPath(persistentDataPath ?? System.IO.Path.Combine(System.IO.Path.GetTempPath(), "unity-standin"));
            ResourcesRoot = resourcesRoot ?? "Resources";
            FrameTime = frameTime;
            mainThread = Thread.CurrentThread;
            prefs = new PlayerPrefs.Store(System.IO.Path.Combine(PersistentDataPath, "PlayerPrefs.json"));
            current = this;
            Time.Reset();
            Random.InitState(seed);
        }

        public static Engine Current
        {
            get { return current ?? (current = new Engine()); }
        }

        internal bool BuildingAssets
        {
            get { return assetDepth > 0; }
        }

        internal bool OnMainThread
        {
            get { return Thread.CurrentThread == mainThread; }
        }

        /// <summary>
        /// Raised as a scene boots. Unity starts each play session in a fresh domain; a host that plays
        /// several sessions in one process (the tests) resets here what a session leaves in statics.
        /// </summary>
        public static event Action Booting;

        /// <summary>Creates a scene object carrying the given components (Awake and OnEnable run now).</summary>
        public GameObject Boot(string name, params Type[] components)
        {
            if (Booting != null) Booting();
            return new GameObject(name, components);
        }

        public void PressKey(KeyCode key)
        {
            input.PressKey(key);
        }

        /// <summary>Next frame the pointer (button 0) goes down at the screen point and stays down until released.</summary>
        public void PressPointer(Vector3 position)
        {
            input.PressPointer(position);
        }

        /// <summary>Next frame the held pointer is up.</summary>
        public void ReleasePointer()
        {
            input.ReleasePointer();
        }

        /// <summary>
        /// Next frame the pointer goes down and up on the top-most active object that takes pointer
        /// events (the last such object in hierarchy order, as later UI is drawn over earlier).
        /// </summary>
        public void Tap()
        {
            Tap(new Vector3(Screen.width / 2f, Screen.height / 2f, 0f));
        }

        /// <summary>As Tap(), with the pointer at the screen point.</summary>
        public void Tap(Vector3 position)
        {
            tapPending = true;
            tapPosition = position;
            input.PressMouseButton(0, position);
        }

        private bool tapPending;
        private Vector3 tapPosition;

        private void DeliverTap()
        {
            if (!tapPending) return;
            tapPending = false;
            EventSystems.IEventSystemHandler target = null;
            foreach (var go in sceneObjects.Where(g => g.transform.parentValue == null).ToArray())
            {
                target = TopHandler(go) ?? target;
            }
            if (target == null) return;
            var data = new EventSystems.PointerEventData { position = tapPosition };
            var down = target as EventSystems.IPointerDownHandler;
            var click = target as EventSystems.IPointerClickHandler;
            if (down != null) down.OnPointerDown(data);
            if (click != null) click.OnPointerClick(data);
        }

        private static EventSystems.IEventSystemHandler TopHandler(GameObject go)
        {
            if (!go.activeInHierarchy) return null;
            EventSystems.IEventSystemHandler found = go.components.OfType<EventSystems.IEventSystemHandler>()
                .LastOrDefault(c => !(c is Behaviour) || ((Behaviour)c).enabled);
            foreach (var child in go.transform.children.ToArray())
            {
                found = TopHandler(child.gameObject) ?? found;
            }
            return found;
        }

        /// <summary>Runs frames until they are done or the game asked to quit.</summary>
        public void Step(int frames = 1)
        {
            for (int i = 0; i < frames && !QuitRequested; i++)
            {
                Frame();
            }
        }

        private void Frame()
        {
            Time.Advance(FrameTime);
            input.BeginFrame();
            RunMainThreadQueue();
            DeliverTap();
            foreach (var b in pendingStart.ToArray())
            {
                if (!b.destroyed && b.isActiveAndEnabled) RunStart(b);
            }
            RunMessage("Update");
            RunTriggers();
            RunCoroutines();
            foreach (var hook in FrameHooks.ToArray())
            {
                hook();
            }
            RunMessage("LateUpdate");
            inEndOfFrame = true;
            RunCoroutines();
            inEndOfFrame = false;
            RunDestroys();
            input.EndFrame();
        }

        private void RunStart(MonoBehaviour b)
        {
            pendingStart.Remove(b);
            b.started = true;
            var routine = Messages.Send(b, "Start") as IEnumerator;
            if (routine != null && b.isActiveAndEnabled) StartCoroutine(b, routine, null);
        }

        private void RunMessage(string message)
        {
            foreach (var b in behaviours.ToArray())
            {
                if (b.started && !b.destroyed && b.isActiveAndEnabled) Messages.Send(b, message);
            }
        }

        private static bool Live(Collider2D c)
        {
            return !c.destroyed && c.isActiveAndEnabled;
        }

        /// <summary>
        /// The trigger pass: OnTriggerEnter2D on both sides of every pair of live colliders that overlaps
        /// now and did not in the last pass, each pair checked again just before it is delivered.
        /// </summary>
        private void RunTriggers()
        {
            var live = colliders.Where(Live).ToArray();
            var shapes = live.Select(c => c.WorldShape()).ToArray();
            var now = new HashSet<(int, int)>();
            var entering = new List<KeyValuePair<Collider2D, Collider2D>>();
            for (int i = 0; i < live.Length; i++)
            {
                for (int j = i + 1; j < live.Length; j++)
                {
                    if (ReferenceEquals(live[i].gameObject, live[j].gameObject) || !Collider2D.Overlap(shapes[i], shapes[j])) continue;
                    var key = (live[i].GetInstanceID(), live[j].GetInstanceID());
                    if (touching.Contains(key)) now.Add(key);
                    else entering.Add(new KeyValuePair<Collider2D, Collider2D>(live[i], live[j]));
                }
            }
            touching = now;
            foreach (var pair in entering)
            {
                if (!Live(pair.Key) || !Live(pair.Value)) continue;
                touching.Add((pair.Key.GetInstanceID(), pair.Value.GetInstanceID()));
                SendTrigger(pair.Key.gameObject, pair.Value);
                SendTrigger(pair.Value.gameObject, pair.Key);
            }
        }

        private static void SendTrigger(GameObject go, Collider2D other)
        {
            foreach (var b in go.components.OfType<MonoBehaviour>().ToArray())
            {
                if (!b.destroyed) Messages.Send(b, "OnTriggerEnter2D", other);
            }
        }

        /// <summary>A collider that goes out of play loses its contacts, so touching again later is a new contact.</summary>
        private void DropContacts(Collider2D c)
        {
            int id = c.GetInstanceID();
            touching.RemoveWhere(key => key.Item1 == id || key.Item2 == id);
        }

        internal void RunOnMainThread(Action action)
        {
            lock (mainThreadQueue)
            {
                mainThreadQueue.Enqueue(action);
            }
        }

        private void RunMainThreadQueue()
        {
            while (true)
            {
                Action action;
                lock (mainThreadQueue)
                {
                    if (mainThreadQueue.Count == 0) return;
                    action = mainThreadQueue.Dequeue();
                }
                action();
            }
        }

        /// <summary>Sends a message to every live behaviour, e.g. OnApplicationPause(true).</summary>
        public void Broadcast(string message, params object[] args)
        {
            foreach (var b in behaviours.ToArray())
            {
                if (!b.destroyed) Messages.Send(b, message, args);
            }
        }

        internal void RequestQuit()
        {
            QuitRequested = true;
        }

        /// <summary>Ends the game as Unity does on quit: OnApplicationQuit, then every object is destroyed.</summary>
        public void Shutdown()
        {
            QuitRequested = true;
            Broadcast("OnApplicationQuit");
            foreach (var go in sceneObjects.ToArray())
            {
                if (!go.destroyed && go.transform.parentValue == null) DestroyNow(go);
            }
        }

        internal void Register(GameObject go)
        {
            sceneObjects.Add(go);
        }

        internal IEnumerable<GameObject> SceneObjects()
        {
            return sceneObjects.ToArray();
        }

        /// <summary>Brings a component alive: Awake, OnEnable, and Start before its first Update.</summary>
        internal void Enliven(Component c)
        {
            if (c.destroyed) return;
            if (!c.awoken)
            {
                c.awoken = true;
                var mb = c as MonoBehaviour;
                if (mb != null)
                {
                    behaviours.Add(mb);
                    pendingStart.Add(mb);
                }
                var collider = c as Collider2D;
                if (collider != null) colliders.Add(collider);
                Messages.Send(c, "Awake");
            }
            var b = c as Behaviour;
            if (b != null && b.enabled && !b.enabledState && !b.destroyed && b.gameObject.activeInHierarchy) CallEnable(b);
        }

        internal void CallEnable(Behaviour b)
        {
            b.enabledState = true;
            Messages.Send(b, "OnEnable");
        }

        internal void CallDisable(Behaviour b)
        {
            b.enabledState = false;
            var collider = b as Collider2D;
            if (collider != null) DropContacts(collider);
            Messages.Send(b, "OnDisable");
        }

        internal void ActivateTree(GameObject go)
        {
            if (!go.activeInHierarchy) return;
            foreach (var c in go.components.ToArray())
            {
                if (!go.activeInHierarchy) return;
                Enliven(c);
            }
            foreach (var child in go.transform.children.ToArray())
            {
                ActivateTree(child.gameObject);
            }
        }

        internal void DeactivateTree(GameObject go)
        {
            foreach (var c in go.components.ToArray())
            {
                Quiet(c);
            }
            foreach (var child in go.transform.children.ToArray())
            {
                DeactivateTree(child.gameObject);
            }
        }

        /// <summary>After a change to the object's place or active flag: its tree wakes up or goes quiet when its active state changed.</summary>
        internal void ActiveChanged(GameObject go, bool was)
        {
            bool now = go.activeInHierarchy;
            if (!was && now) ActivateTree(go);
            else if (was && !now) DeactivateTree(go);
        }

        /// <summary>An enabled behaviour gets OnDisable, and a MonoBehaviour's coroutines stop.</summary>
        private void Quiet(Component c)
        {
            var b = c as Behaviour;
            if (b != null && b.enabledState) CallDisable(b);
            var mb = c as MonoBehaviour;
            if (mb != null) StopCoroutines(mb, co => true);
        }

        internal void ScheduleDestroy(Object obj, float delay)
        {
            destroyQueue.Add(new KeyValuePair<Object, float>(obj, Time.time + delay));
        }

        private void RunDestroys()
        {
            foreach (var entry in destroyQueue.ToArray())
            {
                if (entry.Value > Time.time) continue;
                destroyQueue.Remove(entry);
                if (!Object.IsNull(entry.Key)) DestroyNow(entry.Key);
            }
        }

        internal void DestroyNow(Object obj)
        {
            var go = obj as GameObject;
            if (go != null)
            {
                go.transform.AttachTo(null);
                DestroyTree(go);
                return;
            }
            var c = obj as Component;
            if (c == null)
            {
                obj.destroyed = true;
                return;
            }
            if (c is Transform) throw new InvalidOperationException("Destroying the transform component is not permitted.");
            DestroyComponent(c);
            c.gameObject.components.Remove(c);
        }

        private void DestroyTree(GameObject go)
        {
            foreach (var child in go.transform.children.ToArray())
            {
                DestroyTree(child.gameObject);
            }
            foreach (var c in go.components.ToArray())
            {
                DestroyComponent(c);
            }
            go.destroyed = true;
            sceneObjects.Remove(go);
        }

        private void DestroyComponent(Component c)
        {
            Quiet(c);
            var mb = c as MonoBehaviour;
            if (c.awoken) Messages.Send(c, "OnDestroy");
            c.destroyed = true;
            if (mb != null)
            {
                behaviours.Remove(mb);
                pendingStart.Remove(mb);
            }
            var collider = c as Collider2D;
            if (collider != null)
            {
                colliders.Remove(collider);
                DropContacts(collider);
            }
        }

        internal Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string methodName)
        {
            if (!owner.gameObject.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var co = new Coroutine(owner, routine, methodName);
            coroutines.Add(co);
            Advance(co);
            return co;
        }

        internal void StopCoroutines(MonoBehaviour owner, Func<Coroutine, bool> which)
        {
            foreach (var co in coroutines.ToArray())
            {
                if (co.owner == (object)owner && which(co)) Finish(co);
            }
        }

        private void Finish(Coroutine co)
        {
            co.finished = true;
            coroutines.Remove(co);
        }

        private void RunCoroutines()
        {
            foreach (var co in coroutines.ToArray())
            {
                if (co.finished) continue;
                if (co.owner.destroyed || !co.owner.gameObject.activeInHierarchy)
                {
                    Finish(co);
                    continue;
                }
                bool ready;
                switch (co.wait)
                {
                    case Coroutine.Wait.Seconds:
                        ready = !inEndOfFrame && Time.time >= co.resumeTime;
                        break;
                    case Coroutine.Wait.EndOfFrame:
                        ready = inEndOfFrame && Time.frameCount >= co.resumeFrame;
                        break;
                    case Coroutine.Wait.Coroutine:
                        ready = !inEndOfFrame && co.awaited.finished;
                        break;
                    default:
                        ready = !inEndOfFrame && Time.frameCount >= co.resumeFrame;
                        break;
                }
                if (ready) Advance(co);
            }
        }

        private void Advance(Coroutine co)
        {
            while (!co.finished)
            {
                var top = co.stack.Peek();
                bool more;
                try
                {
                    more = top.MoveNext();
                }
                catch (Exception e)
                {
                    Finish(co);
                    Debug.LogException(e);
                    return;
                }
                if (co.finished) return;
                if (!more)
                {
                    co.stack.Pop();
                    if (co.stack.Count == 0)
                    {
                        Finish(co);
                        return;
                    }
                    continue;
                }
                var yielded = top.Current;
                var nested = yielded as IEnumerator;
                if (nested != null)
                {
                    co.stack.Push(nested);
                    continue;
                }
                var seconds = yielded as WaitForSeconds;
                var other = yielded as Coroutine;
                if (seconds != null)
                {
                    co.wait = Coroutine.Wait.Seconds;
                    co.resumeTime = Time.time + seconds.seconds;
                }
                else if (yielded is WaitForEndOfFrame)
                {
                    co.wait = Coroutine.Wait.EndOfFrame;
                    co.resumeFrame = inEndOfFrame ? Time.frameCount + 1 : Time.frameCount;
                }
                else if (other != null)
                {
                    co.wait = Coroutine.Wait.Coroutine;
                    co.awaited = other;
                }
                else
                {
                    co.wait = Coroutine.Wait.Frame;
                    co.resumeFrame = Time.frameCount + 1;
                }
                return;
            }
        }
    }

    /// <summary>
    /// Unity's message methods (Awake, Update, OnApplicationPause, …), found by name on the most derived
    /// type at any access level and called with exceptions logged, as Unity does.
    /// </summary>
    internal static class Messages
    {
        private static readonly ConcurrentDictionary<(Type, string, int), MethodInfo> cache = new ConcurrentDictionary<(Type, string, int), MethodInfo>();

        internal static MethodInfo Find(Type type, string name, int parameterCount)
        {
            return cache.GetOrAdd((type, name, parameterCount), key =>
            {
                MethodInfo method = null;
                for (var t = type; t != null && method == null; t = t.BaseType)
                {
                    method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
                        .FirstOrDefault(m => m.Name == name && m.GetParameters().Length == parameterCount && !m.IsGenericMethodDefinition);
                }
                return method;
            });
        }

        internal static object Send(Component target, string name, params object[] args)
        {
            var method = Find(target.GetType(), name, args.Length);
            if (method == null) return null;
            try
            {
                return method.Invoke(target, args.Length == 0 ? null : args);
            }
            catch (TargetInvocationException e)
            {
                Debug.LogException(e.InnerException ?? e, target);
                return null;
            }
        }
    }
}
