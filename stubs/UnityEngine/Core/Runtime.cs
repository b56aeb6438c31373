// Stand-in of Unity's runtime services: Time (advanced by HostLoop), Debug and ILogger (console output),
// PlayerPrefs (kept in a file), Resources (no assets), Application, HideFlags, UnityException, SceneManager.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
    public static partial class Time
    {
        internal static float s_time;
        internal static float s_deltaTime;
        internal static float s_unscaledTime;
        internal static float s_unscaledDeltaTime;
        internal static float s_realtime;
        internal static int s_frameCount;

        public static float time
        {
            get { return s_time; }
        }

        public static float deltaTime
        {
            get { return s_deltaTime; }
        }

        public static float unscaledTime
        {
            get { return s_unscaledTime; }
        }

        public static float unscaledDeltaTime
        {
            get { return s_unscaledDeltaTime; }
        }

        // Advanced by the host loop together with unscaled time (so runs are repeatable).
        public static float realtimeSinceStartup
        {
            get { return s_realtime; }
        }

        public static int frameCount
        {
            get { return s_frameCount; }
        }

        public static float timeScale { get; set; } = 1f;

        public static float fixedDeltaTime { get; set; } = 0.02f;

        internal static void Advance(float unscaledDelta)
        {
            s_frameCount++;
            s_unscaledDeltaTime = unscaledDelta;
            s_deltaTime = unscaledDelta * timeScale;
            s_unscaledTime += unscaledDelta;
            s_realtime += unscaledDelta;
            s_time += s_deltaTime;
        }

        internal static void Reset()
        {
            s_time = 0f;
            s_deltaTime = 0f;
            s_unscaledTime = 0f;
            s_unscaledDeltaTime = 0f;
            s_realtime = 0f;
            // The frame count keeps counting: the game's static fields, which keep frame numbers,
            // outlive a reset.
            timeScale = 1f;
            fixedDeltaTime = 0.02f;
        }
    }

    public enum LogType
    {
        Error = 0,
        Assert = 1,
        Warning = 2,
        Log = 3,
        Exception = 4
    }

    public partial interface ILogger
    {
        LogType filterLogType { get; set; }
        bool logEnabled { get; set; }
        bool IsLogTypeAllowed(LogType logType);
        void Log(LogType logType, object message);
        void Log(LogType logType, string tag, object message);
        void LogException(Exception exception);
    }

    // Writes each message to the console with its level, then tells Application.logMessageReceived.
    internal sealed class ConsoleLogger : ILogger
    {
        public LogType filterLogType { get; set; } = LogType.Log;

        public bool logEnabled { get; set; } = true;

        private static int Rank(LogType type)
        {
            switch (type)
            {
                case LogType.Log: return 0;
                case LogType.Warning: return 1;
                case LogType.Assert: return 2;
                case LogType.Error: return 3;
                default: return 4;
            }
        }

        public bool IsLogTypeAllowed(LogType logType)
        {
            return logEnabled && Rank(logType) >= Rank(filterLogType);
        }

        public void Log(LogType logType, object message)
        {
            Write(logType, message == null ? "Null" : message.ToString(), "");
        }

        public void Log(LogType logType, string tag, object message)
        {
            Write(logType, tag + ": " + (message == null ? "Null" : message.ToString()), "");
        }

        public void LogException(Exception exception)
        {
            if (exception == null)
            {
                return;
            }
            Write(LogType.Exception, exception.GetType().Name + ": " + exception.Message, exception.ToString());
        }

        private void Write(LogType type, string text, string stackTrace)
        {
            if (!IsLogTypeAllowed(type))
            {
                return;
            }
            Console.WriteLine("[" + type + "] " + (type == LogType.Exception ? stackTrace : text));
            Application.RaiseLogMessage(text, stackTrace, type);
        }
    }

    public static partial class Debug
    {
        private static readonly ConsoleLogger s_logger = new ConsoleLogger();

        public static ILogger logger
        {
            get { return s_logger; }
        }

        public static ILogger unityLogger
        {
            get { return s_logger; }
        }

        internal static void ResetLogger()
        {
            s_logger.filterLogType = LogType.Log;
            s_logger.logEnabled = true;
        }

        public static void Log(object message)
        {
            s_logger.Log(LogType.Log, message);
        }

        public static void Log(object message, Object context)
        {
            s_logger.Log(LogType.Log, message);
        }

        public static void LogWarning(object message)
        {
            s_logger.Log(LogType.Warning, message);
        }

        public static void LogWarning(object message, Object context)
        {
            s_logger.Log(LogType.Warning, message);
        }

        public static void LogError(object message)
        {
            s_logger.Log(LogType.Error, message);
        }

        public static void LogError(object message, Object context)
        {
            s_logger.Log(LogType.Error, message);
        }

        public static void LogException(Exception exception)
        {
            s_logger.LogException(exception);
        }

        public static void LogException(Exception exception, Object context)
        {
            s_logger.LogException(exception);
        }

        public static void LogFormat(string format, params object[] args)
        {
            s_logger.Log(LogType.Log, string.Format(format, args));
        }

        public static void LogWarningFormat(string format, params object[] args)
        {
            s_logger.Log(LogType.Warning, string.Format(format, args));
        }

        public static void LogErrorFormat(string format, params object[] args)
        {
            s_logger.Log(LogType.Error, string.Format(format, args));
        }

        public static void Assert(bool condition)
        {
            if (!condition)
            {
                s_logger.Log(LogType.Assert, "Assertion failed");
            }
        }

        public static void Assert(bool condition, object message)
        {
            if (!condition)
            {
                s_logger.Log(LogType.Assert, message);
            }
        }
    }

    // Kept in memory and written to <persistentDataPath>/PlayerPrefs.txt (one "type<TAB>key<TAB>value"
    // line each) on Save, at the end of each frame that changed something, and at exit.
    public static partial class PlayerPrefs
    {
        private static readonly object s_lock = new object();
        private static Dictionary<string, KeyValuePair<char, string>> s_values;
        private static bool s_dirty;
        private static bool s_exitHooked;

        private static string FilePath
        {
            get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); }
        }

        private static string Escape(string s)
        {
            return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r");
        }

        private static string Unescape(string s)
        {
            StringBuilder sb = new StringBuilder(s.Length);
            for (int i = 0; i < s.Length; i++)
            {
                char c = s[i];
                if (c == '\\' && i + 1 < s.Length)
                {
                    i++;
                    char n = s[i];
                    sb.Append(n == 't' ? '\t' : n == 'n' ? '\n' : n == 'r' ? '\r' : n);
                }
                else
                {
                    sb.Append(c);
                }
            }
            return sb.ToString();
        }

        private static Dictionary<string, KeyValuePair<char, string>> Values
        {
            get
            {
                if (s_values == null)
                {
                    s_values = new Dictionary<string, KeyValuePair<char, string>>();
                    string path = FilePath;
                    if (File.Exists(path))
                    {
                        foreach (string line in File.ReadAllLines(path, Encoding.UTF8))
                        {
                            string[] parts = line.Split('\t');
                            if (parts.Length == 3 && parts[0].Length == 1)
                            {
                                s_values[Unescape(parts[1])] = new KeyValuePair<char, string>(parts[0][0], Unescape(parts[2]));
                            }
                        }
                    }
                    if (!s_exitHooked)
                    {
                        s_exitHooked = true;
                        AppDomain.CurrentDomain.ProcessExit += (sender, e) => SaveAtExit();
                    }
                }
                return s_values;
            }
        }

        private static void Set(string key, char type, string value)
        {
            lock (s_lock)
            {
                Values[key] = new KeyValuePair<char, string>(type, value);
                s_dirty = true;
            }
        }

        private static bool TryGet(string key, char type, out string value)
        {
            lock (s_lock)
            {
                KeyValuePair<char, string> entry;
                if (key != null && Values.TryGetValue(key, out entry) && entry.Key == type)
                {
                    value = entry.Value;
                    return true;
                }
                value = null;
                return false;
            }
        }

        public static void SetInt(string key, int value)
        {
            Set(key, 'i', value.ToString(CultureInfo.InvariantCulture));
        }

        public static int GetInt(string key)
        {
            return GetInt(key, 0);
        }

        public static int GetInt(string key, int defaultValue)
        {
            string s;
            int result;
            return TryGet(key, 'i', out s) && int.TryParse(s, NumberStyles.Integer, CultureInfo.InvariantCulture, out result) ? result : defaultValue;
        }

        public static void SetFloat(string key, float value)
        {
            Set(key, 'f', value.ToString("R", CultureInfo.InvariantCulture));
        }

        public static float GetFloat(string key)
        {
            return GetFloat(key, 0f);
        }

        public static float GetFloat(string key, float defaultValue)
        {
            string s;
            float result;
            return TryGet(key, 'f', out s) && float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out result) ? result : defaultValue;
        }

        public static void SetString(string key, string value)
        {
            Set(key, 's', value ?? "");
        }

        public static string GetString(string key)
        {
            return GetString(key, "");
        }

        public static string GetString(string key, string defaultValue)
        {
            string s;
            return TryGet(key, 's', out s) ? s : defaultValue;
        }

        public static bool HasKey(string key)
        {
            lock (s_lock)
            {
                return key != null && Values.ContainsKey(key);
            }
        }

        public static void DeleteKey(string key)
        {
            lock (s_lock)
            {
                if (key != null && Values.Remove(key))
                {
                    s_dirty = true;
                }
            }
        }

        public static void DeleteAll()
        {
            lock (s_lock)
            {
                Values.Clear();
                s_dirty = true;
            }
        }

        public static void Save()
        {
            lock (s_lock)
            {
                if (!s_dirty || s_values == null)
                {
                    return;
                }
                StringBuilder sb = new StringBuilder();
                foreach (KeyValuePair<string, KeyValuePair<char, string>> pair in s_values)
                {
                    sb.Append(pair.Value.Key).Append('\t').Append(Escape(pair.Key)).Append('\t').Append(Escape(pair.Value.Value)).Append('\n');
                }
                string path = FilePath;
                string temp = path + ".tmp";
                File.WriteAllText(temp, sb.ToString(), new UTF8Encoding(false));
                File.Move(temp, path, true);
                s_dirty = false;
            }
        }

        private static void SaveAtExit()
        {
            try
            {
                Save();
            }
            catch (IOException)
            {
            }
            catch (UnauthorizedAccessException)
            {
            }
        }

        // Writes what is pending and forgets the cache, so the next use reads the file again.
        internal static void Unload()
        {
            lock (s_lock)
            {
                Save();
                s_values = null;
            }
        }
    }

    public partial class ResourceRequest : AsyncOperation
    {
        internal Object m_asset;

        public Object asset
        {
            get { return m_asset; }
        }
    }

    // No assets ship with the stand-in: a load finds only what the host gave HostLoop.RegisterResource.
    public static partial class Resources
    {
        internal static readonly Dictionary<string, Object> s_registered = new Dictionary<string, Object>();

        public static Object Load(string path)
        {
            return Load(path, typeof(Object));
        }

        public static Object Load(string path, Type systemTypeInstance)
        {
            Object asset;
            if (path != null && s_registered.TryGetValue(path, out asset) && asset && systemTypeInstance.IsInstanceOfType(asset))
            {
                return asset;
            }
            return null;
        }

        public static T Load<T>(string path) where T : Object
        {
            return (T)Load(path, typeof(T));
        }

        public static Object[] LoadAll(string path)
        {
            return LoadAll<Object>(path);
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            List<T> found = new List<T>();
            string prefix = string.IsNullOrEmpty(path) ? "" : path.TrimEnd('/') + "/";
            foreach (KeyValuePair<string, Object> pair in s_registered)
            {
                if ((pair.Key == path || pair.Key.StartsWith(prefix, StringComparison.Ordinal)) && pair.Value is T && pair.Value)
                {
                    found.Add((T)pair.Value);
                }
            }
            return found.ToArray();
        }

        public static ResourceRequest LoadAsync(string path)
        {
            return LoadAsync(path, typeof(Object));
        }

        public static ResourceRequest LoadAsync<T>(string path) where T : Object
        {
            return LoadAsync(path, typeof(T));
        }

        public static ResourceRequest LoadAsync(string path, Type type)
        {
            ResourceRequest request = new ResourceRequest();
            request.m_asset = Load(path, type);
            // The request is complete before it is returned, unlike Unity, where a load request
            // finishes on a later frame.
            request.Complete();
            return request;
        }

        public static AsyncOperation UnloadUnusedAssets()
        {
            AsyncOperation operation = new AsyncOperation();
            // Nothing is unloaded, and the operation is complete at once, while Unity frees assets
            // that are no longer referenced.
            operation.Complete();
            return operation;
        }

        public static Object[] FindObjectsOfTypeAll(Type type)
        {
            return Object.FindLive(type, true).ToArray();
        }

        public static T[] FindObjectsOfTypeAll<T>() where T : Object
        {
            List<Object> found = Object.FindLive(typeof(T), true);
            T[] result = new T[found.Count];
            for (int i = 0; i < found.Count; i++)
            {
                result[i] = (T)found[i];
            }
            return result;
        }
    }

    public static partial class Application
    {
        public delegate void LogCallback(string condition, string stackTrace, LogType type);

        public static event LogCallback logMessageReceived;

        public static bool isPlaying { get; internal set; }

        public static int targetFrameRate { get; set; } = -1;

        public static ThreadPriority backgroundLoadingPriority { get; set; }

        public static RuntimePlatform platform
        {
            // This is always LinuxPlayer, whatever system runs the host, whereas Unity reports the
            // platform it runs on.
            get { return RuntimePlatform.LinuxPlayer; }
        }

        public static SystemLanguage systemLanguage
        {
            // This is always English, unlike Unity, which reports the language of the operating
            // system.
            get { return SystemLanguage.English; }
        }

        // UNITY_PERSISTENT_DATA, or a folder under the system temp folder.
        public static string persistentDataPath
        {
            get
            {
                string path = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA");
                if (string.IsNullOrEmpty(path))
                {
                    path = Path.Combine(Path.GetTempPath(), "UnityPersistentData");
                }
                Directory.CreateDirectory(path);
                return path;
            }
        }

        public static void OpenURL(string url)
        {
            // The URL is only logged, while Unity opens it in the system's handler.
            Debug.Log("Application.OpenURL: " + url);
        }

        // Asks the host loop to stop after the current frame.
        public static void Quit()
        {
            HostLoop.RequestQuit();
        }

        internal static void RaiseLogMessage(string condition, string stackTrace, LogType type)
        {
            LogCallback handler = logMessageReceived;
            if (handler != null)
            {
                handler(condition, stackTrace, type);
            }
        }

        internal static void ResetEvents()
        {
            logMessageReceived = null;
        }
    }

    [Flags]
    public enum HideFlags
    {
        None = 0,
        HideInHierarchy = 1,
        HideInInspector = 2,
        DontSaveInEditor = 4,
        NotEditable = 8,
        DontSaveInBuild = 16,
        DontUnloadUnusedAsset = 32,
        DontSave = DontSaveInEditor | DontSaveInBuild | DontUnloadUnusedAsset,
        HideAndDontSave = HideInHierarchy | DontSave | NotEditable
    }

    public partial class UnityException : Exception
    {
        public UnityException()
        {
        }

        public UnityException(string message) : base(message)
        {
        }

        public UnityException(string message, Exception innerException) : base(message, innerException)
        {
        }
    }
}

namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single = 0,
        Additive = 1
    }

    public partial struct Scene
    {
        private readonly string m_name;
        private readonly int m_buildIndex;

        internal Scene(string name, int buildIndex)
        {
            m_name = name;
            m_buildIndex = buildIndex;
        }

        public string name
        {
            get { return m_name; }
        }

        public int buildIndex
        {
            get { return m_buildIndex; }
        }

        public bool isLoaded
        {
            get { return m_name != null && SceneManager.s_loaded.Contains(m_name); }
        }

        public bool IsValid()
        {
            return m_name != null;
        }
    }

    // Scenes are the builders the host registered (HostLoop.RegisterScene); loading one destroys the
    // root objects not kept by DontDestroyOnLoad (Single mode) and runs its builder.
    public static partial class SceneManager
    {
        internal const string DontDestroyOnLoadName = "DontDestroyOnLoad";
        internal static readonly List<KeyValuePair<string, Action>> s_registered = new List<KeyValuePair<string, Action>>();
        internal static readonly List<string> s_loaded = new List<string>();
        private static string s_activeScene = "";
        private static string s_building;

        internal static string CurrentSceneForNewObjects()
        {
            return s_building ?? s_activeScene;
        }

        internal static void Register(string name, Action build)
        {
            for (int i = 0; i < s_registered.Count; i++)
            {
                if (s_registered[i].Key == name)
                {
                    s_registered[i] = new KeyValuePair<string, Action>(name, build);
                    return;
                }
            }
            s_registered.Add(new KeyValuePair<string, Action>(name, build));
        }

        internal static void Reset()
        {
            s_registered.Clear();
            s_loaded.Clear();
            s_activeScene = "";
            s_building = null;
        }

        private static int IndexOf(string name)
        {
            for (int i = 0; i < s_registered.Count; i++)
            {
                if (s_registered[i].Key == name)
                {
                    return i;
                }
            }
            return -1;
        }

        private static string NameAt(int index)
        {
            return index >= 0 && index < s_registered.Count ? s_registered[index].Key : null;
        }

        public static Scene GetActiveScene()
        {
            return new Scene(s_activeScene, IndexOf(s_activeScene));
        }

        public static void LoadScene(string sceneName)
        {
            LoadScene(sceneName, LoadSceneMode.Single);
        }

        public static void LoadScene(string sceneName, LoadSceneMode mode)
        {
            if (!CheckRegistered(sceneName))
            {
                return;
            }
            if (HostLoop.InFrame)
            {
                HostLoop.QueueSceneLoad(() => PerformLoad(sceneName, mode, null));
            }
            else
            {
                PerformLoad(sceneName, mode, null);
            }
        }

        public static void LoadScene(int sceneBuildIndex)
        {
            LoadScene(sceneBuildIndex, LoadSceneMode.Single);
        }

        public static void LoadScene(int sceneBuildIndex, LoadSceneMode mode)
        {
            LoadScene(NameAt(sceneBuildIndex) ?? "#" + sceneBuildIndex, mode);
        }

        // Loads at the end of the current (or next) frame.
        public static AsyncOperation LoadSceneAsync(string sceneName)
        {
            return LoadSceneAsync(sceneName, LoadSceneMode.Single);
        }

        public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode)
        {
            if (!CheckRegistered(sceneName))
            {
                return null;
            }
            AsyncOperation operation = new AsyncOperation();
            HostLoop.QueueSceneLoad(() => PerformLoad(sceneName, mode, operation));
            return operation;
        }

        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex)
        {
            return LoadSceneAsync(sceneBuildIndex, LoadSceneMode.Single);
        }

        public static AsyncOperation LoadSceneAsync(int sceneBuildIndex, LoadSceneMode mode)
        {
            return LoadSceneAsync(NameAt(sceneBuildIndex) ?? "#" + sceneBuildIndex, mode);
        }

        public static bool UnloadScene(string sceneName)
        {
            if (!s_loaded.Contains(sceneName))
            {
                return false;
            }
            DestroyRoots(sceneName);
            s_loaded.Remove(sceneName);
            return true;
        }

        public static AsyncOperation UnloadSceneAsync(string sceneName)
        {
            AsyncOperation operation = new AsyncOperation();
            // The unload runs before the operation is returned, which is already complete, unlike
            // Unity, which unloads over later frames.
            UnloadScene(sceneName);
            operation.Complete();
            return operation;
        }

        private static bool CheckRegistered(string sceneName)
        {
            if (IndexOf(sceneName) >= 0)
            {
                return true;
            }
            Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been registered with HostLoop.RegisterScene.");
            return false;
        }

        private static void DestroyRoots(string onlyScene)
        {
            foreach (GameObject g in Object.s_gameObjects.ToArray())
            {
                if (g.m_destroyed || g.m_transform.m_parent is not null || g.m_scene == DontDestroyOnLoadName)
                {
                    continue;
                }
                if (onlyScene == null || g.m_scene == onlyScene)
                {
                    Object.DestroyNow(g);
                }
            }
        }

        private static void PerformLoad(string sceneName, LoadSceneMode mode, AsyncOperation operation)
        {
            int index = IndexOf(sceneName);
            if (index < 0)
            {
                return;
            }
            if (mode == LoadSceneMode.Single)
            {
                DestroyRoots(null);
                s_loaded.Clear();
                s_activeScene = sceneName;
            }
            if (!s_loaded.Contains(sceneName))
            {
                s_loaded.Add(sceneName);
            }
            s_building = sceneName;
            try
            {
                s_registered[index].Value();
            }
            catch (Exception e)
            {
                Debug.LogException(e);
            }
            finally
            {
                s_building = null;
            }
            if (operation != null)
            {
                operation.Complete();
            }
        }
    }
}
