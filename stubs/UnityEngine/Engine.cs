// Stand-in for the game engine's runtime: the frame loop, coroutines, scenes, Resources, Time,
// Application, Debug and PlayerPrefs. `Engine` is this stand-in's own entry point: the host
// registers its scenes and Resources builders there and drives the frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Engine
    {
        public const float FrameTime = 0.02f;
        internal static int Loading;
        internal static int BuildingAssets;
        internal static readonly List<GameObject> Objects = new List<GameObject>();
        internal static readonly List<Object> PendingDestroy = new List<Object>();
        internal static readonly List<Coroutine> Coroutines = new List<Coroutine>();
        internal static readonly List<AsyncOperation> Loads = new List<AsyncOperation>();
        static readonly Dictionary<string, Action> Scenes = new Dictionary<string, Action>();
        static readonly Dictionary<string, Func<Object>> Builders = new Dictionary<string, Func<Object>>();
        internal static readonly Dictionary<string, Object> Assets = new Dictionary<string, Object>();
        static float _fixedTime;

        /// <summary>Exceptions thrown by scripts during messages; the engine logs them and goes on.</summary>
        public static readonly List<Exception> Errors = new List<Exception>();

        /// <summary>Where PlayerPrefs and other saved files live.</summary>
        public static string DataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "Aircraft");

        public static void AddScene(string name, Action build) { Scenes[name] = build; }
        public static void AddResource(string path, Func<Object> build) { Builders[path] = build; }
        public static IEnumerable<GameObject> SceneObjects { get { return LiveObjects(); } }

        internal static void Register(GameObject go) { Objects.Add(go); }

        internal static IEnumerable<GameObject> LiveObjects()
        {
            return Objects.Where(g => !g.Destroyed && !g.transform.root.gameObject.IsAsset).ToList();
        }

        internal static void Report(Exception e, string where)
        {
            Errors.Add(e);
            Console.Error.WriteLine("Exception in {0}: {1}", where, e);
        }

        internal static Object LoadAsset(string path)
        {
            Object asset;
            if (Assets.TryGetValue(path, out asset)) return asset;
            Func<Object> build;
            if (!Builders.TryGetValue(path, out build)) return null;
            BuildingAssets++;
            try { asset = build(); }
            finally { BuildingAssets--; }
            asset.name = Path.GetFileName(path);
            return Assets[path] = asset;
        }

        internal static void Activate(GameObject root)
        {
            foreach (var g in root.Subtree().ToList())
                foreach (var b in g.Components.OfType<MonoBehaviour>().ToList())
                    if (!b.Destroyed && g.Running) b.Wake();
        }

        /// <summary>Destroys every object, persistent ones too, and forgets built assets and time.</summary>
        public static void Reset()
        {
            Loads.Clear();
            PendingDestroy.AddRange(Objects.Where(g => g.transform.parent == null));
            DestroyPending();
            Objects.Clear();
            Coroutines.Clear();
            Assets.Clear();
            Errors.Clear();
            SceneManager.Active = new Scene();
            SceneManager.ClearHandlers();
            Time.time = 0;
            Time.timeScale = 1;
            Application.IsQuitting = false;
            _fixedTime = 0;
        }

        /// <summary>Loads the first scene and runs its first frame.</summary>
        public static void Start(string scene)
        {
            SceneManager.LoadScene(scene);
            Step();
        }

        public static void Run(float seconds)
        {
            for (var t = 0f; t < seconds - 1e-4f; t += FrameTime) Step();
        }

        public static void Step()
        {
            // Each frame here lasts a fixed FrameTime of unscaled time, so deltaTime is always
            // 0.02 times timeScale, whereas Unity measures the real time between frames.
            Time.deltaTime = FrameTime * Time.timeScale;
            Time.time += Time.deltaTime;
            foreach (var op in Loads.ToList()) op.Tick();
            foreach (var b in Behaviours().Where(b => !b.Started && b.enabled).ToList())
            {
                if (b.Destroyed || !b.gameObject.Running || b.Started) continue;
                b.Started = true;
                b.Send("Start");
            }
            for (_fixedTime += Time.deltaTime; _fixedTime >= Time.fixedDeltaTime - 1e-5f; _fixedTime -= Time.fixedDeltaTime)
            {
                var frameDelta = Time.deltaTime;
                Time.deltaTime = Time.fixedDeltaTime;
                Each("FixedUpdate");
                Physics2D.Simulate(Time.fixedDeltaTime);
                Time.deltaTime = frameDelta;
            }
            Each("Update");
            RunCoroutines(false);
            Each("LateUpdate");
            Camera.UpdateVisibility();
            RunCoroutines(true);
            DestroyPending();
        }

        static IEnumerable<MonoBehaviour> Behaviours()
        {
            return LiveObjects().SelectMany(g => g.Components).OfType<MonoBehaviour>();
        }

        static void Each(string message)
        {
            foreach (var b in Behaviours().Where(b => b.Has(message)).ToList())
                if (!b.Destroyed && b.Started && b.enabled && b.gameObject.Running) b.Send(message);
        }

        internal static void StopCoroutines(MonoBehaviour owner)
        {
            foreach (var c in Coroutines.Where(c => c.Owner == (object) owner)) c.Done = true;
        }

        static void RunCoroutines(bool endOfFrame)
        {
            foreach (var c in Coroutines.ToList())
            {
                if (c.Done || (endOfFrame != c.Waiting is WaitForEndOfFrame)) continue;
                if (c.Owner.Destroyed || !c.Owner.gameObject.Running) { c.Done = true; continue; }
                var op = c.Waiting as AsyncOperation;
                var nested = c.Waiting as Coroutine;
                if (c.Waiting is WaitForSeconds && Time.time < c.ResumeTime - 1e-5f) continue;
                if (op != null && !op.isDone) continue;
                if (nested != null && !nested.Done) continue;
                Advance(c);
            }
            Coroutines.RemoveAll(c => c.Done);
        }

        internal static void Advance(Coroutine c)
        {
            while (c.Routine.Count > 0)
            {
                var top = c.Routine.Peek();
                bool moved;
                try { moved = top.MoveNext(); }
                catch (Exception e)
                {
                    Report(e, c.Owner.GetType().Name + " coroutine");
                    break;
                }
                if (!moved)
                {
                    c.Routine.Pop();
                    continue;
                }
                var nested = top.Current as IEnumerator;
                if (nested != null)
                {
                    c.Routine.Push(nested);
                    continue;
                }
                c.Waiting = top.Current;
                var wait = c.Waiting as WaitForSeconds;
                if (wait != null) c.ResumeTime = Time.time + wait.Seconds;
                return;
            }
            c.Done = true;
        }

        internal static void DestroyPending()
        {
            while (PendingDestroy.Count > 0)
            {
                var batch = PendingDestroy.ToList();
                PendingDestroy.Clear();
                foreach (var obj in batch) DestroyNow(obj);
            }
        }

        static void DestroyNow(Object obj)
        {
            if (obj.Destroyed) return;
            var go = obj as GameObject;
            if (go == null)
            {
                var c = (Component) obj;
                var b = c as MonoBehaviour;
                if (b != null && b.Awoken)
                {
                    if (b.enabled && c.gameObject.Running) b.Send("OnDisable");
                    b.Send("OnDestroy");
                }
                c.Destroyed = true;
                if (b != null) StopCoroutines(b);
                c.gameObject.Components.Remove(c);
                return;
            }
            var tree = go.Subtree().ToList();
            foreach (var g in tree.Where(g => g.Running)) g.SendDisable();
            foreach (var g in tree)
                foreach (var b in g.Components.OfType<MonoBehaviour>().Where(b => b.Awoken).ToList())
                    b.Send("OnDestroy");
            foreach (var g in tree)
            {
                g.Destroyed = true;
                foreach (var c in g.Components) c.Destroyed = true;
                Objects.Remove(g);
            }
            if (go.transform.parent != null) go.transform.parent.Children.Remove(go.transform);
        }

        internal static void LoadScene(string name, LoadSceneMode mode)
        {
            Action build;
            if (!Scenes.TryGetValue(name, out build))
            {
                Debug.LogErrorFormat("Scene '{0}' couldn't be loaded", name);
                return;
            }
            if (mode == LoadSceneMode.Single)
            {
                PendingDestroy.AddRange(Objects.Where(g => g.transform.parent == null && !g.Persistent && !g.IsAsset));
                DestroyPending();
                SceneManager.Active = new Scene {name = name};
            }
            var before = new HashSet<GameObject>(Objects);
            Loading++;
            try { build(); }
            finally { Loading--; }
            foreach (var g in Objects.Where(g => !before.Contains(g) && g.transform.parent == null).ToList()) Activate(g);
            SceneManager.RaiseLoaded(new Scene {name = name}, mode);
        }
    }

    public class YieldInstruction { }

    public class WaitForSeconds : YieldInstruction
    {
        internal readonly float Seconds;
        public WaitForSeconds(float seconds) { Seconds = seconds; }
    }

    public class WaitForEndOfFrame : YieldInstruction { }

    public class AsyncOperation : YieldInstruction
    {
        internal string Scene;
        internal LoadSceneMode Mode;
        internal bool Async;
        public float progress { get; private set; }
        public bool isDone { get; private set; }

        internal void Tick()
        {
            if (Async && progress < 0.9f)
            {
                // Progress climbs 0.3 per Step to a cap of 0.9, and the scene loads on the fourth
                // Tick whatever its size; Unity's progress follows the real load instead.
                progress = Mathf.Min(0.9f, progress + 0.3f);
                return;
            }
            Engine.Loads.Remove(this);
            Engine.LoadScene(Scene, Mode);
            progress = 1f;
            isDone = true;
        }
    }

    public static class Time
    {
        public static float deltaTime { get; internal set; }
        /// <summary>
        /// This stub fixes the value at 0.02 with no setter, whereas Unity lets scripts change
        /// fixedDeltaTime.
        /// </summary>
        public static float fixedDeltaTime { get { return 0.02f; } }
        public static float time { get; internal set; }
        public static float timeScale { get; set; } = 1f;
    }

    public enum SystemLanguage
    {
        Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian,
        Faroese, Finnish, French, German, Greek, Hebrew, Hungarian, Icelandic, Indonesian, Italian, Japanese, Korean,
        Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian,
        Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, ChineseSimplified, ChineseTraditional, Unknown
    }

    public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

    public static class Application
    {
        /// <summary>A built player, not the editor; a test may say otherwise.</summary>
        public static bool isEditor { get; set; }
        /// <summary>
        /// Stored but ignored, since frames advance only when the host calls Engine.Step; in Unity
        /// this value paces the player's frame rate.
        /// </summary>
        public static int targetFrameRate { get; set; }
        public static bool IsQuitting { get; internal set; }
        /// <summary>The machine's own network state; a test may set it.</summary>
        public static NetworkReachability internetReachability { get; set; } = System.Net.NetworkInformation.NetworkInterface.GetIsNetworkAvailable()
            ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable;

        /// <summary>
        /// Taken from the .NET UI culture by matching the first word of its English name to the
        /// enum; a name that does not match gives English here, where Unity reports Unknown.
        /// </summary>
        public static SystemLanguage systemLanguage
        {
            get
            {
                var culture = CultureInfo.CurrentUICulture;
                if (culture.Name == "zh-TW" || culture.Name == "zh-HK") return SystemLanguage.ChineseTraditional;
                if (culture.TwoLetterISOLanguageName == "zh") return SystemLanguage.ChineseSimplified;
                SystemLanguage language;
                return Enum.TryParse(culture.EnglishName.Split(' ')[0], out language) ? language : SystemLanguage.English;
            }
        }

        /// <summary>
        /// This only sets IsQuitting: the frame loop keeps running and no quit messages reach
        /// scripts, unlike Unity's Quit, which ends the player.
        /// </summary>
        public static void Quit() { IsQuitting = true; }
    }

    public static class Debug
    {
        /// <summary>Always a release build: no debug path is open.</summary>
        public static bool isDebugBuild { get { return false; } }
        public static bool Quiet;

        public static void Log(object message) { if (!Quiet) Console.Error.WriteLine(message); }
        public static void LogFormat(string format, params object[] args) { Log(string.Format(format, args)); }
        /// <summary>
        /// Errors go through Log with an "Error: " prefix, so Quiet silences them too; Unity logs
        /// them under their own error type.
        /// </summary>
        public static void LogError(object message) { Log("Error: " + message); }
        public static void LogErrorFormat(string format, params object[] args) { LogError(string.Format(format, args)); }
    }

    public class TextAsset : Object
    {
        public string text { get; internal set; }
    }

    public static class Resources
    {
        public static Object Load(string path)
        {
            var asset = Engine.LoadAsset(path);
            if (asset != null) return asset;
            var dir = Path.Combine(AppContext.BaseDirectory, "Resources", Path.GetDirectoryName(path) ?? "");
            var file = Directory.Exists(dir) ? Directory.GetFiles(dir, Path.GetFileName(path) + ".*").FirstOrDefault() : null;
            if (file == null) return null;
            // A file found on disk always comes back as a TextAsset holding its text, whatever its
            // extension, while Unity returns the imported asset of its own type.
            return Engine.Assets[path] = new TextAsset {name = Path.GetFileName(path), text = File.ReadAllText(file)};
        }

        public static T Load<T>(string path) where T : Object { return Load(path) as T; }
    }

    /// <summary>Kept in a file under Engine.DataPath between runs.</summary>
    public static class PlayerPrefs
    {
        static Dictionary<string, string> _values;
        static string FilePath { get { return Path.Combine(Engine.DataPath, "PlayerPrefs.json"); } }

        static Dictionary<string, string> Values
        {
            get
            {
                if (_values != null) return _values;
                _values = File.Exists(FilePath)
                    ? System.Text.Json.JsonSerializer.Deserialize<Dictionary<string, string>>(File.ReadAllText(FilePath))
                    : new Dictionary<string, string>();
                return _values;
            }
        }

        public static string GetString(string key, string defaultValue = "")
        {
            string value;
            return Values.TryGetValue(key, out value) ? value : defaultValue;
        }

        /// <summary>
        /// Changes stay in memory until Save is called; Unity also writes them when the application
        /// quits, which Application.Quit here does not do.
        /// </summary>
        public static void SetString(string key, string value) { Values[key] = value; }
        public static void DeleteAll() { Values.Clear(); }

        public static void Save()
        {
            Directory.CreateDirectory(Engine.DataPath);
            File.WriteAllText(FilePath, System.Text.Json.JsonSerializer.Serialize(Values));
        }

        /// <summary>Forgets what is in memory, so the next read comes from the file, as a new run would.</summary>
        public static void Reload() { _values = null; }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode { Single, Additive }

    public struct Scene
    {
        string _name;
        public string name { get { return _name ?? ""; } internal set { _name = value; } }
    }

    public static class SceneManager
    {
        internal static Scene Active;
        public static event Action<Scene, LoadSceneMode> sceneLoaded;

        internal static void ClearHandlers() { sceneLoaded = null; }

        internal static void RaiseLoaded(Scene scene, LoadSceneMode mode)
        {
            if (sceneLoaded != null) sceneLoaded(scene, mode);
        }

        public static Scene GetActiveScene() { return Active; }

        public static void LoadScene(string name, LoadSceneMode mode = LoadSceneMode.Single)
        {
            Engine.Loads.Add(new AsyncOperation {Scene = name, Mode = mode});
        }

        public static AsyncOperation LoadSceneAsync(string name, LoadSceneMode mode = LoadSceneMode.Single)
        {
            var op = new AsyncOperation {Scene = name, Mode = mode, Async = true};
            Engine.Loads.Add(op);
            return op;
        }
    }
}
