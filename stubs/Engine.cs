// Stands in for the rest of UnityEngine the game uses: logging, prefs, resources, physics, camera, animation, audio, rendering, IMGUI, attributes.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public class Debug
    {
        public static void Log(object message) => Host.Log.WriteLine(message?.ToString() ?? "Null");
        public static void LogError(object message) => Console.Error.WriteLine("Error: " + message);
        public static void LogException(Exception e) => Console.Error.WriteLine("Exception: " + e);
    }

    public class PlayerPrefs
    {
        /// <summary>
        /// Prefs live in this tab-separated text file, one type, key and value per line, unlike
        /// Unity, which keeps them in a platform store such as the registry.
        /// </summary>
        static string path = "PlayerPrefs.txt";
        static Dictionary<string, object> data;
        static bool dirty;
        static PlayerPrefs() { AppDomain.CurrentDomain.ProcessExit += (s, e) => Flush(); }

        public static string Path { get => path; set { path = value; Reload(); } }
        static Dictionary<string, object> D { get { if (data == null) Reload(); return data; } }

        internal static void Reload()
        {
            data = new Dictionary<string, object>();
            dirty = false;
            if (!File.Exists(path)) return;
            foreach (var line in File.ReadAllLines(path))
            {
                var p = line.Split('\t');
                if (p.Length != 3) continue;
                string k = Unescape(p[1]), v = Unescape(p[2]);
                data[k] = p[0] == "i" ? int.Parse(v, CultureInfo.InvariantCulture) : p[0] == "f" ? float.Parse(v, CultureInfo.InvariantCulture) : (object)v;
            }
        }
        public static void Save()
        {
            var sb = new StringBuilder();
            foreach (var kv in D)
            {
                string t = kv.Value is int ? "i" : kv.Value is float ? "f" : "s";
                string v = kv.Value is float f ? f.ToString("R", CultureInfo.InvariantCulture) : Convert.ToString(kv.Value, CultureInfo.InvariantCulture);
                sb.Append(t).Append('\t').Append(Escape(kv.Key)).Append('\t').Append(Escape(v)).Append('\n');
            }
            var dir = System.IO.Path.GetDirectoryName(System.IO.Path.GetFullPath(path));
            if (!string.IsNullOrEmpty(dir)) Directory.CreateDirectory(dir);
            File.WriteAllText(path, sb.ToString());
            dirty = false;
        }
        internal static void Flush() { if (dirty) Save(); }
        static string Escape(string s) => s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
        static string Unescape(string s)
        {
            var sb = new StringBuilder();
            for (int i = 0; i < s.Length; i++)
            {
                if (s[i] != '\\' || i + 1 == s.Length) { sb.Append(s[i]); continue; }
                char c = s[++i];
                sb.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
            }
            return sb.ToString();
        }

        public static bool HasKey(string key) => D.ContainsKey(key);
        public static void DeleteKey(string key) { if (D.Remove(key)) dirty = true; }
        public static void DeleteAll() { D.Clear(); dirty = true; }
        public static int GetInt(string key, int defaultValue = 0) => D.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
        public static string GetString(string key, string defaultValue = "") => D.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
        public static void SetInt(string key, int value) { D[key] = value; dirty = true; }
        public static void SetString(string key, string value) { D[key] = value ?? ""; dirty = true; }
    }

    public class TextAsset : Object
    {
        readonly string content;
        public TextAsset(string text) { content = text ?? ""; }
        public string text => content;
        public override string ToString() => content;
    }

    public static class Resources
    {
        internal static readonly Dictionary<string, Object[]> cache = new Dictionary<string, Object[]>();

        /// <summary>
        /// Only path plus .txt under Host.ResourcesRoot is found, always as a TextAsset; Unity's
        /// Resources.Load finds any asset type at the path given without extension.
        /// </summary>
        public static Object Load(string path)
        {
            var file = System.IO.Path.Combine(Host.ResourcesRoot, path + ".txt");
            if (!File.Exists(file)) return null;
            return new TextAsset(File.ReadAllText(file)) { name = System.IO.Path.GetFileName(path) };
        }
        /// <summary>
        /// Only TextAsset and GameObject types yield items here, read once per type and path and
        /// then cached; Unity loads every asset of type T in the folder.
        /// </summary>
        public static T[] LoadAll<T>(string path) where T : Object
        {
            string key = typeof(T).Name + "|" + path;
            if (!cache.TryGetValue(key, out var items))
            {
                var list = new List<Object>();
                var dir = System.IO.Path.Combine(Host.ResourcesRoot, path);
                if (Directory.Exists(dir))
                {
                    var files = Directory.GetFiles(dir);
                    Array.Sort(files, StringComparer.Ordinal);
                    foreach (var f in files)
                    {
                        if (f.EndsWith(".meta") || System.IO.Path.GetFileName(f).StartsWith(".")) continue;
                        string n = System.IO.Path.GetFileNameWithoutExtension(f);
                        if (typeof(T) == typeof(TextAsset)) list.Add(new TextAsset(File.ReadAllText(f)) { name = n });
                        else if (typeof(T).IsAssignableFrom(typeof(GameObject))) list.Add(Host.Prefab(n));
                    }
                }
                cache[key] = items = list.ToArray();
            }
            var r = new List<T>();
            foreach (var o in items) if (o is T t && o) r.Add(t);
            return r.ToArray();
        }
    }

    // ---- physics ----
    public class Collider : Component
    {
        public bool enabled { get; set; } = true;
        public bool isTrigger;
        public Vector3 center;
        public Vector3 size = Vector3.one;
        public Rigidbody attachedRigidbody { get { for (var t = transform; t != null; t = t.parent) { var r = t.go.GetComponent<Rigidbody>(); if (r != null) return r; } return null; } }
        internal (Vector3, Vector3) WorldBox()
        {
            var s = transform.lossyScale;
            var c = transform.position + Vector3.Scale(center, s);
            var h = Vector3.Scale(size, s);
            h = new Vector3(Math.Abs(h.x) / 2, Math.Abs(h.y) / 2, Math.Abs(h.z) / 2);
            return (c - h, c + h);
        }
    }
    public class BoxCollider : Collider { }

    public enum RigidbodyConstraints { None = 0, FreezeAll = 126 }

    // keeps its state
    public class Rigidbody : Component
    {
        public Vector3 velocity { get; set; }
        public Vector3 angularVelocity { get; set; }
        public float drag { get; set; }
        public float angularDrag { get; set; } = 0.05f;
        public float mass { get; set; } = 1;
        public bool isKinematic { get; set; }
        public RigidbodyConstraints constraints { get; set; }
        public void AddForce(float x, float y, float z)
        {
            if (constraints == RigidbodyConstraints.FreezeAll || isKinematic) return;
            velocity = velocity + new Vector3(x, y, z) * (Host.FrameTime / mass);
        }
        // Plain physics for a frame: moves by velocity and slows by drag (no gravity, no collisions).
        internal void Tick(float dt)
        {
            if (constraints == RigidbodyConstraints.FreezeAll || isKinematic) return;
            transform.position += velocity * dt;
            velocity *= 1 / (1 + drag * dt);
            angularVelocity *= 1 / (1 + angularDrag * dt);
        }
    }

    public sealed class Camera : Behaviour
    {
        const float PixelsPerUnit = 40;
        /// <summary>
        /// Falls back to the first enabled camera of any tag; Unity's Camera.main gives null when
        /// no enabled camera is tagged MainCamera.
        /// </summary>
        public static Camera main
        {
            get
            {
                Camera any = null;
                foreach (var c in Host.FindAll<Camera>())
                    if (c.enabled) { if (c.go.tag == "MainCamera") return c; if (any == null) any = c; }
                return any;
            }
        }
        /// <summary>
        /// Uses a fixed 40 pixels per world unit from the screen centre and ignores rotation and
        /// field of view, so a point 3 units right of the camera lands 120 pixels right of centre;
        /// Unity projects through the camera's real view.
        /// </summary>
        public Vector3 WorldToScreenPoint(Vector3 p)
        {
            var c = transform.position;
            return new Vector3((p.x - c.x) * PixelsPerUnit + Screen.width / 2f, (p.y - c.y) * PixelsPerUnit + Screen.height / 2f, p.z - c.z);
        }
    }

    // ---- animation ----
    public struct AnimatorStateInfo
    {
        public int fullPathHash { get; internal set; }
    }

    public class ScriptableObject : Object
    {
        public static T CreateInstance<T>() where T : ScriptableObject => (T)Activator.CreateInstance(typeof(T), true);
    }

    public abstract class StateMachineBehaviour : ScriptableObject
    {
        public virtual void OnStateEnter(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
        public virtual void OnStateExit(Animator animator, AnimatorStateInfo stateInfo, int layerIndex) { }
    }

    public class Animator : Behaviour
    {
        class State { public string name; public int hash; public float length; public string eventMethod; public StateMachineBehaviour[] behaviours; }
        List<State> states = new List<State>();
        State current;
        float stateTime;
        bool ended;
        Dictionary<int, object> parameters = new Dictionary<int, object>();
        public float speed { get; set; } = 1;

        public static int StringToHash(string name)
        {
            unchecked
            {
                uint h = 2166136261;
                foreach (char c in name) { h ^= c; h *= 16777619; }
                return (int)h;
            }
        }

        // host side: a state of `length` seconds; when it ends, eventMethod is sent to the object, then the behaviours' OnStateExit run
        public void AddState(string name, float length, string eventMethod = null, params StateMachineBehaviour[] behaviours)
        {
            int hash = StringToHash(name);
            states.RemoveAll(s => s.hash == hash);
            states.Add(new State { name = name, hash = hash, length = length, eventMethod = eventMethod, behaviours = behaviours ?? new StateMachineBehaviour[0] });
        }

        public void Play(string stateName) => Play(StringToHash(stateName));
        /// <summary>
        /// An unknown hash starts an endless, empty state here; Unity instead warns that the state
        /// could not be found.
        /// </summary>
        public void Play(int stateNameHash)
        {
            var s = states.Find(x => x.hash == stateNameHash || StringToHash(ShortName(x.name)) == stateNameHash);
            current = s ?? new State { name = "", hash = stateNameHash, length = float.PositiveInfinity, behaviours = new StateMachineBehaviour[0] };
            stateTime = 0;
            ended = false;
            foreach (var b in current.behaviours) b.OnStateEnter(this, Info(), 0);
        }
        static string ShortName(string n) { int i = n.LastIndexOf('.'); return i < 0 ? n : n.Substring(i + 1); }
        AnimatorStateInfo Info() => current == null ? default : new AnimatorStateInfo
        {
            fullPathHash = current.hash
        };
        public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) => Info();

        internal void Tick(float dt)
        {
            if (current == null || ended) return;
            stateTime += dt * speed;
            if (stateTime + 1e-5f < current.length) return;
            ended = true;
            var s = current;
            if (!string.IsNullOrEmpty(s.eventMethod)) go.SendMessage(s.eventMethod);
            foreach (var b in s.behaviours) b.OnStateExit(this, Info(), 0);
        }

        T Get<T>(int id) => parameters.TryGetValue(id, out var v) && v is T t ? t : default;
        public void SetBool(string name, bool value) => parameters[StringToHash(name)] = value;
        public void SetBool(int id, bool value) => parameters[id] = value;
        public void SetInteger(string name, int value) => parameters[StringToHash(name)] = value;
        public void SetFloat(string name, float value) => parameters[StringToHash(name)] = value;
        public float GetFloat(string name) => Get<float>(StringToHash(name));
    }

    // ---- audio ----
    public class AudioBehaviour : Behaviour { }
    public sealed class AudioClip : Object
    {
        public float length { get; set; } = 1;
    }
    public sealed class AudioSource : AudioBehaviour
    {
        public AudioClip clip { get; set; }
        public float volume { get; set; } = 1;
        public bool mute { get; set; }
        public bool loop { get; set; }
        bool playing;
        double startTime;
        public bool isPlaying => playing && clip != null && go.activeInHierarchy && (loop || Host.time - startTime < clip.length);
        public void Play() { playing = true; startTime = Host.time; }
        public void PlayOneShot(AudioClip clip) => PlayOneShot(clip, 1);
        /// <summary>
        /// Plays nothing and leaves isPlaying unchanged here; Unity plays the clip.
        /// </summary>
        public void PlayOneShot(AudioClip clip, float volumeScale) { }
    }

    // ---- particles ----
    public sealed class ParticleSystem : Component
    {
        internal int emitted;
        public bool enableEmission { get; set; } = true;
        public float emissionRate { get; set; } = 10;
        public Color startColor { get; set; } = new Color(1, 1, 1, 1);
        public EmissionModule emission => new EmissionModule(this);
        /// <summary>
        /// Play, Stop and Pause do nothing and Emit only counts; Unity simulates and draws
        /// particles.
        /// </summary>
        public void Play() { }
        public void Stop() { }
        public void Pause() { }
        public void Emit(EmitParams emitParams, int count) => emitted += count;

        public struct EmissionModule
        {
            readonly ParticleSystem ps;
            internal EmissionModule(ParticleSystem ps) { this.ps = ps; }
            public bool enabled { get => ps.enableEmission; set => ps.enableEmission = value; }
        }
        public struct EmitParams
        {
            public float startLifetime { get; set; }
        }
    }

    // ---- rendering (state only) ----
    public class Renderer : Component
    {
        public bool enabled { get; set; } = true;
        public Material sharedMaterial { get; set; }
    }
    public sealed class SpriteRenderer : Renderer
    {
        public Color color { get; set; } = new Color(1, 1, 1, 1);
    }
    public class SkinnedMeshRenderer : Renderer
    {
        public Mesh sharedMesh { get; set; }
    }
    public sealed class LineRenderer : Renderer { }
    public sealed class Light : Behaviour
    {
    }
    public sealed class Material : Object
    {
    }
    public sealed class Mesh : Object { }
    public sealed class Sprite : Object { }
    public class Texture : Object
    {
    }
    public sealed class RenderSettings : Object
    {
        public static bool fog { get; set; }
        public static Color fogColor { get; set; }
        public static float ambientIntensity { get; set; } = 1;
    }

    // ---- fonts and text measuring ----
    public struct CharacterInfo
    {
        public int advance { get; set; }
    }
    public sealed class Font : Object
    {
        // every glyph advances half the font size
        public bool GetCharacterInfo(char ch, out CharacterInfo info, int size)
        {
            info = new CharacterInfo { advance = Math.Max(1, size / 2) };
            return true;
        }
    }
    public sealed class TextGenerator
    {
        /// <summary>
        /// Fixed at 14 here; Unity reports the size best fit picked once text is generated.
        /// </summary>
        public int fontSizeUsedForBestFit { get; internal set; } = 14;
    }

    // ---- IMGUI (nothing is drawn) ----
    public enum TextAnchor { UpperLeft }
    public class GUI
    {
        public static void DrawTexture(Rect position, Texture image) { }
        public static void Label(Rect position, string text, GUIStyle style) { }
    }
    public sealed class GUIStyleState
    {
        public Color textColor { get; set; }
    }
    public sealed class GUIStyle
    {
        public GUIStyleState normal { get; set; } = new GUIStyleState();
        public int fontSize { get; set; }
        public TextAnchor alignment { get; set; }
    }
    public class GUIUtility
    {
        public static void RotateAroundPivot(float angle, Vector2 pivotPoint) { }
    }

    public sealed class RectTransformUtility
    {
        /// <summary>
        /// Compares world corners with the point directly and ignores cam, which in Unity holds
        /// only for a null camera; with a camera, Unity projects the corners first.
        /// </summary>
        public static bool RectangleContainsScreenPoint(RectTransform rect, Vector2 screenPoint, Camera cam = null)
        {
            var c = new Vector3[4];
            rect.GetWorldCorners(c);
            float x0 = Math.Min(c[0].x, c[2].x), x1 = Math.Max(c[0].x, c[2].x), y0 = Math.Min(c[0].y, c[2].y), y1 = Math.Max(c[0].y, c[2].y);
            return screenPoint.x >= x0 && screenPoint.x <= x1 && screenPoint.y >= y0 && screenPoint.y <= y1;
        }
    }

    // ---- attributes ----
    [AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
    [AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
    [AttributeUsage(AttributeTargets.Field, Inherited = true, AllowMultiple = false)] public abstract class PropertyAttribute : Attribute { }
    public sealed class RangeAttribute : PropertyAttribute
    {
        public readonly float min, max;
        public RangeAttribute(float min, float max) { this.min = min; this.max = max; }
    }
    public class TooltipAttribute : PropertyAttribute
    {
        public readonly string tooltip;
        public TooltipAttribute(string tooltip) { this.tooltip = tooltip; }
    }
    [AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
    public sealed class RequireComponent : Attribute
    {
        public Type m_Type0;
        public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
    }
}

namespace UnityEngine.Audio
{
    public class AudioMixer : Object
    {
        readonly Dictionary<string, float> values = new Dictionary<string, float>();
        /// <summary>
        /// Every name is accepted and read back; Unity returns false for a name that is not an
        /// exposed mixer parameter.
        /// </summary>
        public bool SetFloat(string name, float value) { values[name] = value; return true; }
        public bool GetFloat(string name, out float value) => values.TryGetValue(name, out value);
    }
}
