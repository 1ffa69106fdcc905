// Stands in for the Unity player: the frame loop, scenes, input, Time, Screen, Application and SceneManager.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
    public static class Host
    {
        public static float FrameTime = 1f / 30f;
        public static string ResourcesRoot = "Assets/Resources";
        public static TextWriter Log = Console.Out;
        public static bool RethrowExceptions; // tests: let an exception in a game method escape instead of being logged

        internal static readonly List<GameObject> objects = new List<GameObject>();
        internal static readonly List<GameObject> assets = new List<GameObject>();
        internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
        internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
        internal static readonly List<Invocation> invokes = new List<Invocation>();
        static readonly List<Object> pendingDestroy = new List<Object>();
        static readonly List<Action> nextFrame = new List<Action>();
        static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
        internal static readonly List<string> sceneOrder = new List<string>();
        internal static string activeScene = "";
        static string pendingScene;
        static AsyncOperation pendingOp;
        internal static double time;
        internal static int frame;
        internal static bool loading;
        static HashSet<(Collider, Collider)> contacts = new HashSet<(Collider, Collider)>();

        internal class Invocation { public MonoBehaviour owner; public string method; public double at; }

        // ---- host entry points ----
        public static void Reset()
        {
            PlayerPrefs.Save();
            EndScene();
            foreach (var a in assets) MarkDestroyed(a);
            assets.Clear();
            behaviours.RemoveAll(b => b.destroyed);
            coroutines.Clear(); invokes.Clear(); nextFrame.Clear(); pendingDestroy.Clear();
            activeScene = ""; pendingScene = null; pendingOp = null;
            time = 0; frame = 0;
            Input.Clear();
            Resources.cache.Clear();
            Application.systemLanguage = SystemLanguage.English;
            Application.isQuitting = false;
            PlayerPrefs.Reload();
        }

        public static void RegisterScene(string name, Action build)
        {
            if (!scenes.ContainsKey(name)) sceneOrder.Add(name);
            scenes[name] = build;
        }

        public static void LoadScene(string name)
        {
            if (!scenes.TryGetValue(name, out var build)) throw new ArgumentException("Scene '" + name + "' is not registered");
            EndScene();
            activeScene = name;
            loading = true;
            try { build(); } finally { loading = false; }
            foreach (var g in objects.ToArray())
                if (g.tr.parentT == null && g.activeInHierarchy) ActivateTree(g);
        }

        public static void Step(int frames = 1) { for (int i = 0; i < frames; i++) Frame(); }
        public static void Wait(float seconds) => Step((int)Math.Ceiling(seconds / FrameTime - 1e-4));
        public static void NextFrame(Action action) => nextFrame.Add(action);
        public static void PressKey(KeyCode key) => Input.pendingKeys.Add(key);
        public static void TouchBegin(Vector2 screenPosition, int fingerId = 0) => Input.events.Enqueue((TouchPhase.Began, screenPosition, fingerId));
        public static void TouchMove(Vector2 screenPosition, int fingerId = 0) => Input.events.Enqueue((TouchPhase.Moved, screenPosition, fingerId));
        public static void TouchEnd(int fingerId = 0) => Input.events.Enqueue((TouchPhase.Ended, Vector2.zero, fingerId));

        public static Vector2 ScreenPoint(GameObject go)
        {
            if (go.tr is RectTransform rt)
            {
                var r = rt.rect;
                return rt.TransformPoint(new Vector3(r.x + r.width / 2, r.y + r.height / 2, 0));
            }
            var cam = Camera.main;
            return cam != null ? cam.WorldToScreenPoint(go.tr.position) : go.tr.position;
        }

        public static void Click(GameObject go)
        {
            if (go is null || !go.activeInHierarchy) return;
            Input.mouse = ScreenPoint(go);
            var button = go.GetComponent<UI.Button>();
            var toggle = go.GetComponent<UI.Toggle>();
            if (button != null) button.Press();
            else if (toggle != null) toggle.Press();
            else if (Array.Exists(go.GetComponents<Collider>(), c => c.enabled)) Send(go, "OnMouseDown", null, false);
            var handlers = go.GetComponents<EventSystems.IPointerClickHandler>();
            if (handlers.Length > 0)
            {
                var data = new EventSystems.PointerEventData(ScreenPoint(go));
                foreach (var h in handlers) if (!(h is Behaviour b) || b.isActiveAndEnabled) Guard(() => h.OnPointerClick(data));
            }
        }

        public static GameObject Prefab(string name)
        {
            var g = new GameObject(name, true, new Type[0]);
            assets.Add(g);
            return g;
        }

        public static IEnumerable<GameObject> SceneObjects { get { foreach (var g in objects.ToArray()) if (g.Live) yield return g; } }
        public static GameObject FindAny(string name)
        {
            foreach (var g in objects) if (g.Live && g.name == name) return g;
            return null;
        }

        // ---- the frame ----
        static void Frame()
        {
            frame++;
            time += FrameTime;
            Input.Advance();
            var actions = nextFrame.ToArray(); nextFrame.Clear();
            foreach (var a in actions) Guard(a);

            for (int i = 0; i < behaviours.Count; i++) // by index: what a Start makes starts this frame too
            {
                var b = behaviours[i];
                if (!b.started && b.onEnabled && !b.destroyed && b.go.activeInHierarchy)
                {
                    b.started = true;
                    if (Call(b, "Start") is IEnumerator e) StartCoroutine(b, e);
                }
            }
            var bs = behaviours.ToArray();
            foreach (var b in bs) if (b.started && b.onEnabled && !b.destroyed) Call(b, "Update");
            foreach (var b in bs) if (b.started && b.onEnabled && !b.destroyed) Call(b, "LateUpdate");

            // Animators and rigidbodies advance here, once per frame after LateUpdate, by
            // FrameTime; Unity steps physics on its own fixed timestep, with FixedUpdate, before
            // Update.
            foreach (var g in objects.ToArray())
                if (g.activeInHierarchy)
                    foreach (var c in g.comps.ToArray())
                        if (c is Animator an && an.enabled && !an.destroyed) an.Tick(FrameTime);
                        else if (c is Rigidbody rb && !rb.destroyed) rb.Tick(FrameTime);

            RunCoroutines(false);
            RunInvokes();
            Triggers();
            RunCoroutines(true);

            FlushDestroys();
            Compact();

            // A scene asked for with LoadSceneAsync is built completely at the end of the frame it
            // was requested in, and its operation is marked done in the same step; Unity loads it
            // asynchronously, so it may finish only on a later frame.
            if (pendingScene != null)
            {
                string s = pendingScene; var op = pendingOp; pendingScene = null; pendingOp = null;
                LoadScene(s);
                op.done = true;
            }
            PlayerPrefs.Flush();
        }

        static void Compact()
        {
            objects.RemoveAll(g => g.destroyed);
            behaviours.RemoveAll(b => b.destroyed);
            coroutines.RemoveAll(c => c.done);
            invokes.RemoveAll(i => i.owner == null);
        }

        // ---- lifecycle ----
        internal static void ComponentAdded(Component c)
        {
            if (!(c is MonoBehaviour mb)) return;
            behaviours.Add(mb);
            if (!loading && c.go.activeInHierarchy) Activate(mb);
        }

        static void Activate(MonoBehaviour mb)
        {
            if (mb.destroyed) return;
            if (!mb.awoken) { mb.awoken = true; Call(mb, "Awake"); }
            if (!mb.destroyed && mb.enabled && !mb.onEnabled && mb.go.activeInHierarchy) { mb.onEnabled = true; Call(mb, "OnEnable"); }
        }

        internal static void ActivateTree(GameObject g)
        {
            if (loading) return;
            foreach (var c in g.comps.ToArray())
            {
                if (!g.activeInHierarchy) return;
                if (c is MonoBehaviour mb) Activate(mb);
            }
            foreach (var ch in g.tr.children.ToArray()) if (ch.go.activeInHierarchy) ActivateTree(ch.go);
        }

        internal static void DeactivateTree(GameObject g)
        {
            foreach (var c in g.comps.ToArray())
                if (c is MonoBehaviour mb)
                {
                    foreach (var co in coroutines) if (ReferenceEquals(co.owner, mb)) co.done = true;
                    if (mb.onEnabled) { mb.onEnabled = false; Call(mb, "OnDisable"); }
                }
            foreach (var ch in g.tr.children.ToArray()) if (ch.go.active) DeactivateTree(ch.go);
        }

        internal static void EnabledChanged(MonoBehaviour mb)
        {
            if (loading || mb.go == null || !mb.awoken || !mb.go.activeInHierarchy) return;
            if (mb.enabled && !mb.onEnabled) { mb.onEnabled = true; Call(mb, "OnEnable"); }
            else if (!mb.enabled && mb.onEnabled) { mb.onEnabled = false; Call(mb, "OnDisable"); }
        }

        internal static void Reparented(GameObject g, bool wasActive)
        {
            var p = g.tr.parentT;
            if (p != null && p.go.isAsset != g.isAsset) SetAsset(g, p.go.isAsset);
            bool now = g.activeInHierarchy;
            if (wasActive && !now) DeactivateTree(g);
            else if (!wasActive && now) ActivateTree(g);
        }

        internal static void SetAsset(GameObject g, bool asset)
        {
            g.isAsset = asset;
            if (asset) objects.Remove(g); else objects.Add(g);
            foreach (var ch in g.tr.children) SetAsset(ch.go, asset);
        }

        internal static int RootIndex(Transform t)
        {
            int i = 0;
            foreach (var g in objects) { if (g.tr == t) return i; if (g.tr.parentT == null && !g.destroyed) i++; }
            return 0;
        }

        // ---- destroy ----
        internal static void QueueDestroy(Object o)
        {
            if (o.destroyQueued || o.destroyed) return;
            o.destroyQueued = true;
            pendingDestroy.Add(o);
        }

        static void FlushDestroys()
        {
            while (pendingDestroy.Count > 0)
            {
                var list = pendingDestroy.ToArray(); pendingDestroy.Clear();
                foreach (var o in list) DestroyNow(o);
            }
        }

        internal static void DestroyNow(Object o)
        {
            if (o is null || o.destroyed) return;
            if (o is GameObject g)
            {
                if (g.tr.parentT != null) { g.tr.parentT.children.Remove(g.tr); g.tr.parentT = null; }
                if (!g.isAsset)
                {
                    DeactivateTree(g);
                    SendDestroy(g);
                }
                MarkDestroyed(g);
            }
            else if (o is Transform) Debug.LogError("Destroying the Transform component is not permitted; destroy the GameObject instead.");
            else if (o is Component c)
            {
                if (c is MonoBehaviour mb)
                {
                    foreach (var co in coroutines) if (ReferenceEquals(co.owner, mb)) co.done = true;
                    if (mb.onEnabled) { mb.onEnabled = false; Call(mb, "OnDisable"); }
                    if (mb.awoken) Call(mb, "OnDestroy");
                }
                c.go?.comps.Remove(c);
                c.destroyed = true;
            }
            else o.destroyed = true;
        }

        static void SendDestroy(GameObject g)
        {
            foreach (var c in g.comps.ToArray()) if (c is MonoBehaviour mb && mb.awoken && !mb.destroyed) { mb.awoken = false; Call(mb, "OnDestroy"); }
            foreach (var ch in g.tr.children.ToArray()) SendDestroy(ch.go);
        }

        static void MarkDestroyed(GameObject g)
        {
            g.destroyed = true;
            foreach (var c in g.comps) c.destroyed = true;
            foreach (var ch in g.tr.children) MarkDestroyed(ch.go);
        }

        static void EndScene()
        {
            for (int pass = 0; pass < 5; pass++)
            {
                var roots = objects.FindAll(g => !g.destroyed && g.tr.parentT == null);
                if (roots.Count == 0) break;
                foreach (var g in roots) DestroyNow(g);
            }
            pendingDestroy.Clear();
            Compact();
            contacts.Clear();
        }

        // ---- reflection calls ----
        static readonly Dictionary<(Type, string), MethodInfo> methodCache = new Dictionary<(Type, string), MethodInfo>();

        internal static MethodInfo FindMethod(Type type, string name, object arg)
        {
            if (arg == null && methodCache.TryGetValue((type, name), out var cached)) return cached;
            MethodInfo found = null;
            for (var t = type; t != null && t != typeof(MonoBehaviour) && found == null; t = t.BaseType)
                foreach (var m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                {
                    if (m.Name != name || m.IsGenericMethodDefinition) continue;
                    var ps = m.GetParameters();
                    if (ps.Length == 0 && (found == null || arg == null)) found = m;
                    else if (ps.Length == 1 && (arg == null ? found == null : ps[0].ParameterType.IsInstanceOfType(arg))) { found = m; if (arg != null) break; }
                }
            if (arg == null) methodCache[(type, name)] = found;
            return found;
        }

        internal static object Call(MonoBehaviour mb, string name)
        {
            var m = FindMethod(mb.GetType(), name, null);
            if (m == null) return null;
            return Invoke(m, mb, m.GetParameters().Length == 1 ? new object[] { null } : null);
        }

        internal static object Invoke(MethodInfo m, object target, object[] args)
        {
            try { return m.Invoke(target, args); }
            catch (TargetInvocationException e)
            {
                if (RethrowExceptions) System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                Debug.LogException(e.InnerException);
                return null;
            }
        }

        static void Guard(Action a)
        {
            try { a(); }
            catch (Exception e) when (!RethrowExceptions) { Debug.LogException(e); }
        }

        internal static void Send(GameObject g, string name, object value, bool requireReceiver)
        {
            if (g is null || g.destroyed || !g.activeInHierarchy) return;
            bool got = false;
            foreach (var c in g.comps.ToArray())
            {
                if (!(c is MonoBehaviour mb) || mb.destroyed) continue;
                var m = FindMethod(mb.GetType(), name, value);
                if (m == null) continue;
                got = true;
                Invoke(m, mb, m.GetParameters().Length == 1 ? new[] { value } : null);
            }
            if (!got && requireReceiver) Debug.LogError("SendMessage " + name + " has no receiver!");
        }

        // ---- coroutines and invokes ----
        internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
        {
            if (routine == null) return null;
            if (!owner.go.activeInHierarchy)
            {
                Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
                return null;
            }
            var c = new Coroutine { owner = owner };
            c.stack.Push(routine);
            coroutines.Add(c);
            Advance(c);
            return c;
        }

        static void Advance(Coroutine c)
        {
            while (!c.done)
            {
                var top = c.stack.Peek();
                bool more;
                try { more = top.MoveNext(); }
                catch (Exception e) when (!RethrowExceptions) { Debug.LogException(e); c.done = true; return; }
                if (c.done) return;
                if (!more)
                {
                    c.stack.Pop();
                    if (c.stack.Count == 0)
                    {
                        c.done = true;
                        foreach (var wc in coroutines.ToArray()) if (!wc.done && ReferenceEquals(wc.wait, c)) { wc.wait = null; Advance(wc); }
                        return;
                    }
                    continue;
                }
                var y = top.Current;
                if (y is IEnumerator sub) { c.stack.Push(sub); continue; }
                if (y is Coroutine other && other.done) continue;
                c.wait = y;
                c.frame = frame;
                c.until = y is WaitForSeconds w ? time + w.seconds : 0;
                return;
            }
        }

        static void RunCoroutines(bool endOfFrame)
        {
            int n = coroutines.Count;
            for (int i = 0; i < n; i++)
            {
                var c = coroutines[i];
                if (c.done) continue;
                if (c.owner.destroyed || !c.owner.go.activeInHierarchy) { c.done = true; continue; }
                bool ready;
                switch (c.wait)
                {
                    case WaitForEndOfFrame _: ready = endOfFrame; break;
                    // WaitForSeconds counts the host's simulated time, which grows by exactly
                    // FrameTime per frame, and it never resumes in the frame it was yielded in, so
                    // a wait of zero still lasts one frame.
                    case WaitForSeconds _: ready = !endOfFrame && c.frame < frame && time + 1e-6 >= c.until; break;
                    case Coroutine other: ready = !endOfFrame && other.done; break;
                    case AsyncOperation op: ready = !endOfFrame && op.done; break;
                    default: ready = !endOfFrame && c.frame < frame; break;
                }
                if (ready) Advance(c);
            }
        }

        static void RunInvokes()
        {
            int n = invokes.Count;
            for (int i = 0; i < n; i++)
            {
                var inv = invokes[i];
                if (inv.owner == null) continue;
                if (inv.owner.destroyed) { inv.owner = null; continue; }
                if (time + 1e-6 < inv.at) continue;
                var owner = inv.owner;
                inv.owner = null;
                var m = FindMethod(owner.GetType(), inv.method, null);
                if (m == null) Debug.LogError("Trying to Invoke method: " + owner.GetType().Name + "." + inv.method + " couldn't be called.");
                else Invoke(m, owner, m.GetParameters().Length == 1 ? new object[] { null } : null);
            }
        }

        // ---- triggers ----
        static void Triggers()
        {
            var cols = new List<Collider>();
            foreach (var g in objects)
                if (g.activeInHierarchy)
                    foreach (var c in g.comps) if (c is Collider col && col.enabled && !col.destroyed) cols.Add(col);
            var boxes = new (Vector3 min, Vector3 max)[cols.Count];
            for (int i = 0; i < cols.Count; i++) boxes[i] = cols[i].WorldBox();
            var now = new HashSet<(Collider, Collider)>();
            for (int i = 0; i < cols.Count; i++)
                for (int j = i + 1; j < cols.Count; j++)
                {
                    Collider a = cols[i], b = cols[j];
                    // Unlike Unity, which sends trigger messages only when at least one of the two
                    // colliders has a Rigidbody, this stub pairs any two enabled colliders on
                    // different objects as soon as either is a trigger.
                    if (!(a.isTrigger || b.isTrigger) || a.go == b.go) continue;
                    var (amin, amax) = boxes[i]; var (bmin, bmax) = boxes[j];
                    // Overlap is tested only on the boxes returned by WorldBox, with strict
                    // comparisons, so colliders whose faces merely touch give no trigger message,
                    // whatever their real shape.
                    if (amin.x < bmax.x && bmin.x < amax.x && amin.y < bmax.y && bmin.y < amax.y && amin.z < bmax.z && bmin.z < amax.z)
                        now.Add((a, b));
                }
            foreach (var p in now)
                if (!contacts.Contains(p) && !contacts.Contains((p.Item2, p.Item1)))
                {
                    TriggerMessage(p.Item1, "OnTriggerEnter", p.Item2);
                    TriggerMessage(p.Item2, "OnTriggerEnter", p.Item1);
                }
            foreach (var p in contacts)
                if (!now.Contains(p) && !now.Contains((p.Item2, p.Item1)) && !p.Item1.destroyed && !p.Item2.destroyed
                    && p.Item1.enabled && p.Item2.enabled && p.Item1.go.activeInHierarchy && p.Item2.go.activeInHierarchy)
                {
                    TriggerMessage(p.Item1, "OnTriggerExit", p.Item2);
                    TriggerMessage(p.Item2, "OnTriggerExit", p.Item1);
                }
            contacts = now;
        }

        static void TriggerMessage(Collider self, string name, Collider other)
        {
            if (self.destroyed || other.destroyed) return;
            Send(self.go, name, other, false);
            var rb = self.attachedRigidbody;
            if (rb != null && rb.go != self.go) Send(rb.go, name, other, false);
        }

        // ---- finding ----
        internal static List<T> FindAll<T>() where T : Object
        {
            var l = new List<T>();
            foreach (var g in objects)
            {
                if (!g.activeInHierarchy) continue;
                if (g is T tg) { l.Add(tg); continue; }
                foreach (var c in g.comps) if (c is T t && !c.destroyed) l.Add(t);
            }
            return l;
        }

        // ---- scene loading ----
        internal static AsyncOperation LoadSceneAsync(string name)
        {
            if (!scenes.ContainsKey(name)) { Debug.LogError("Scene '" + name + "' couldn't be loaded: it is not registered"); return null; }
            pendingScene = name;
            pendingOp = new AsyncOperation();
            return pendingOp;
        }
    }

    public class YieldInstruction { }
    public sealed class WaitForEndOfFrame : YieldInstruction { }
    public sealed class WaitForSeconds : YieldInstruction
    {
        internal float seconds;
        public WaitForSeconds(float seconds) { this.seconds = seconds; }
    }
    public sealed class Coroutine : YieldInstruction
    {
        internal MonoBehaviour owner;
        internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
        internal object wait;
        internal int frame;
        internal double until;
        internal bool done;
    }
    public class AsyncOperation : YieldInstruction
    {
        internal bool done;
    }

    public static class Time
    {
        public static float time => (float)Host.time;
        /// <summary>
        /// deltaTime is always the fixed FrameTime in this stub, where Unity reports the measured,
        /// varying length of the last frame.
        /// </summary>
        public static float deltaTime => Host.FrameTime;
    }

    public enum KeyCode { None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32 }
    public enum TouchPhase { Began = 0, Moved = 1, Stationary = 2, Ended = 3 }

    public struct Touch
    {
        public int fingerId { get; set; }
        public Vector2 position { get; set; }
        public Vector2 deltaPosition { get; set; }
        public float deltaTime { get; set; }
        public TouchPhase phase { get; set; }
    }

    public static class Input
    {
        internal static HashSet<KeyCode> pendingKeys = new HashSet<KeyCode>(), keys = new HashSet<KeyCode>();
        internal static readonly Queue<(TouchPhase phase, Vector2 pos, int finger)> events = new Queue<(TouchPhase, Vector2, int)>();
        static readonly List<Touch> touches = new List<Touch>(); // in the order the fingers went down
        internal static Vector3 mouse;

        public static bool GetKeyDown(KeyCode key) => keys.Contains(key);
        public static int touchCount => touches.Count;
        public static Touch GetTouch(int index)
        {
            if (index < 0 || index >= touches.Count) throw new ArgumentException("Index out of bounds.");
            return touches[index];
        }
        /// <summary>
        /// The position changes only when Click moves it onto a clicked object or when a touch is
        /// active, in which case it follows the first finger down; Unity reads the real pointer.
        /// </summary>
        public static Vector3 mousePosition => mouse;

        internal static void Clear() { pendingKeys.Clear(); keys.Clear(); events.Clear(); touches.Clear(); mouse = Vector3.zero; }

        // Each frame: ended touches go, the others turn Stationary; then the queued events apply, one per finger.
        internal static void Advance()
        {
            keys = pendingKeys; pendingKeys = new HashSet<KeyCode>();
            touches.RemoveAll(t => t.phase == TouchPhase.Ended);
            for (int i = 0; i < touches.Count; i++)
                touches[i] = new Touch { fingerId = touches[i].fingerId, position = touches[i].position, deltaTime = Host.FrameTime, phase = TouchPhase.Stationary };
            var done = new HashSet<int>();
            while (events.Count > 0 && done.Add(events.Peek().finger))
            {
                var (phase, pos, finger) = events.Dequeue();
                int i = touches.FindIndex(t => t.fingerId == finger);
                var touch = i >= 0 ? touches[i] : default;
                if (phase == TouchPhase.Began)
                {
                    touch = new Touch { fingerId = finger, position = pos, deltaTime = Host.FrameTime, phase = TouchPhase.Began };
                    if (i < 0) touches.Add(touch); else touches[i] = touch;
                }
                else if (i >= 0 && phase == TouchPhase.Moved) { touch.deltaPosition = pos - touch.position; touch.position = pos; touch.phase = TouchPhase.Moved; touches[i] = touch; }
                else if (i >= 0 && phase == TouchPhase.Ended) { touch.phase = TouchPhase.Ended; touches[i] = touch; }
            }
            if (touches.Count > 0) mouse = touches[0].position;
        }
    }

    public sealed class Screen
    {
        /// <summary>
        /// Width, height and dpi are fixed at 1920, 1080 and 320 here, where Unity reports the real
        /// screen or window size and the device's density.
        /// </summary>
        public static int width => 1920;
        public static int height => 1080;
        public static float dpi => 320;
        public static int sleepTimeout { get; set; } = SleepTimeout.SystemSetting;
    }
    public sealed class SleepTimeout
    {
        public const int NeverSleep = -1;
        public const int SystemSetting = -2;
    }

    public enum RuntimePlatform { OSXPlayer = 1, IPhonePlayer = 8, Android = 11 }
    public enum SystemLanguage { English = 10, Russian = 30 }

    public sealed class Application
    {
        /// <summary>
        /// systemLanguage and platform can be set here, and Reset puts the language back to
        /// English; in Unity both are read-only and come from the device.
        /// </summary>
        public static SystemLanguage systemLanguage { get; set; } = SystemLanguage.English;
        public static RuntimePlatform platform { get; set; } = RuntimePlatform.Android;
        /// <summary>
        /// The index comes from the order in which scenes were registered with RegisterScene, and
        /// it is -1 before any scene has been loaded, since activeScene is then an empty string.
        /// </summary>
        public static int loadedLevel => Host.sceneOrder.IndexOf(Host.activeScene);
        public static bool isQuitting;
        /// <summary>
        /// Quit only sets isQuitting, saves PlayerPrefs and writes a line to the log; the frame
        /// loop keeps running, where a Unity player would close.
        /// </summary>
        public static void Quit()
        {
            isQuitting = true;
            PlayerPrefs.Save();
            Host.Log.WriteLine("Application.Quit");
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public struct Scene
    {
        /// <summary>
        /// The stub Scene carries only a name, which is empty until a scene is loaded; Unity's
        /// Scene has further members, such as buildIndex and isLoaded.
        /// </summary>
        public string name { get; internal set; }
    }

    public class SceneManager
    {
        public static Scene GetActiveScene() => new Scene { name = Host.activeScene };
        public static AsyncOperation LoadSceneAsync(string sceneName) => Host.LoadSceneAsync(sceneName);
    }
}
