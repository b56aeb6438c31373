// The stand-in's own entry (not a Unity API) through which a host program registers scenes and drives
// frames: Start calls, FixedUpdate, Update, coroutines, LateUpdate, then pending destroys and scene loads.
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Threading;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static partial class HostLoop
    {
        private struct PendingDestroy
        {
            public Object Target;
            public float DueTime;
        }

        private static readonly List<PendingDestroy> s_pendingDestroys = new List<PendingDestroy>();
        private static readonly List<Action> s_pendingSceneLoads = new List<Action>();
        private static bool s_inFrame;
        private static bool s_quitRequested;
        private static float s_fixedTime;

        internal static bool InFrame
        {
            get { return s_inFrame; }
        }

        public static bool QuitRequested
        {
            get { return s_quitRequested; }
        }

        public static void RegisterScene(string name, Action build)
        {
            SceneManager.Register(name, build);
        }

        // Makes an asset (e.g. a ScriptableObject made in code) loadable by Resources.Load(path).
        public static void RegisterResource(string path, Object asset)
        {
            Resources.s_registered[path] = asset;
        }

        public static void Start()
        {
            Application.isPlaying = true;
            s_quitRequested = false;
        }

        public static void RunFrame(float deltaTime)
        {
            if (!Application.isPlaying)
            {
                Start();
            }
            s_inFrame = true;
            try
            {
                Time.Advance(deltaTime);
                RunStarts();
                if (Time.fixedDeltaTime > 0f)
                {
                    int steps = 0;
                    // At most 8 fixed steps run in one frame, and any backlog left is dropped by
                    // snapping s_fixedTime to Time.time. Unity bounds catch-up through
                    // Time.maximumDeltaTime instead. Example: with a fixedDeltaTime of 0.02 and a
                    // 0.5 s frame, 8 FixedUpdate calls run and s_fixedTime jumps to Time.time.
                    while (s_fixedTime + Time.fixedDeltaTime <= Time.time && steps < 8)
                    {
                        s_fixedTime += Time.fixedDeltaTime;
                        steps++;
                        CallOnLive("FixedUpdate");
                    }
                    if (s_fixedTime + Time.fixedDeltaTime <= Time.time)
                    {
                        s_fixedTime = Time.time;
                    }
                }
                CallOnLive("Update");
                Coroutine.TickAll();
                CallOnLive("LateUpdate");
                RunPendingDestroys();
                while (s_pendingSceneLoads.Count > 0)
                {
                    Action load = s_pendingSceneLoads[0];
                    s_pendingSceneLoads.RemoveAt(0);
                    load();
                }
                // PlayerPrefs are saved at the end of every frame, while Unity writes them only on
                // Save or when the application quits.
                PlayerPrefs.Save();
            }
            finally
            {
                s_inFrame = false;
            }
        }

        // Runs frames of frameTime seconds, paced to the wall clock, until the seconds are over or
        // Application.Quit was called (then OnApplicationQuit is sent to the live behaviours).
        public static void Run(double seconds, float frameTime = 1f / 30f)
        {
            Start();
            Stopwatch clock = Stopwatch.StartNew();
            double simulated = 0;
            while (!s_quitRequested && simulated < seconds)
            {
                RunFrame(frameTime);
                simulated += frameTime;
                double ahead = simulated - clock.Elapsed.TotalSeconds;
                if (ahead > 0 && !s_quitRequested)
                {
                    Thread.Sleep(TimeSpan.FromSeconds(ahead));
                }
            }
            if (s_quitRequested)
            {
                foreach (Component component in Object.s_components.ToArray())
                {
                    MonoBehaviour behaviour = component as MonoBehaviour;
                    if (behaviour is not null && !behaviour.m_destroyed && behaviour.m_awoken)
                    {
                        MonoBehaviour.CallMessage(behaviour, "OnApplicationQuit");
                    }
                }
            }
            PlayerPrefs.Save();
        }

        // Clears every live object, pending work, time, scenes, registered resources and log listeners.
        public static void Reset()
        {
            foreach (GameObject g in Object.s_gameObjects.ToArray())
            {
                if (!g.m_destroyed && g.m_transform.m_parent is null)
                {
                    Object.DestroyNow(g);
                }
            }
            foreach (GameObject g in Object.s_gameObjects)
            {
                g.m_destroyed = true;
            }
            foreach (Component c in Object.s_components)
            {
                c.m_destroyed = true;
            }
            foreach (ScriptableObject s in Object.s_scriptables)
            {
                s.m_destroyed = true;
            }
            Object.s_gameObjects.Clear();
            Object.s_components.Clear();
            Object.s_scriptables.Clear();
            Coroutine.Clear();
            s_pendingDestroys.Clear();
            s_pendingSceneLoads.Clear();
            s_quitRequested = false;
            s_fixedTime = 0f;
            Time.Reset();
            SceneManager.Reset();
            Resources.s_registered.Clear();
            Application.isPlaying = false;
            Application.ResetEvents();
            Debug.ResetLogger();
            PlayerPrefs.Unload();
        }

        internal static void RequestQuit()
        {
            s_quitRequested = true;
        }

        internal static void ScheduleDestroy(Object target, float delay)
        {
            s_pendingDestroys.Add(new PendingDestroy { Target = target, DueTime = Time.time + Math.Max(0f, delay) });
        }

        internal static void QueueSceneLoad(Action load)
        {
            s_pendingSceneLoads.Add(load);
        }

        private static void RunPendingDestroys()
        {
            List<PendingDestroy> due = new List<PendingDestroy>();
            for (int i = s_pendingDestroys.Count - 1; i >= 0; i--)
            {
                if (s_pendingDestroys[i].DueTime <= Time.time)
                {
                    due.Insert(0, s_pendingDestroys[i]);
                    s_pendingDestroys.RemoveAt(i);
                }
            }
            foreach (PendingDestroy pending in due)
            {
                Object.DestroyNow(pending.Target);
            }
        }

        // Start runs once for each awake, enabled behaviour before its first Update.
        private static void RunStarts()
        {
            for (int pass = 0; pass < 8; pass++)
            {
                bool any = false;
                foreach (Component component in Object.s_components.ToArray())
                {
                    MonoBehaviour behaviour = component as MonoBehaviour;
                    if (behaviour is not null && !behaviour.m_started && behaviour.m_awoken && behaviour.isActiveAndEnabled)
                    {
                        any = true;
                        behaviour.RunStart();
                    }
                }
                if (!any)
                {
                    return;
                }
            }
        }

        private static void CallOnLive(string message)
        {
            foreach (Component component in Object.s_components.ToArray())
            {
                MonoBehaviour behaviour = component as MonoBehaviour;
                if (behaviour is not null && behaviour.m_started && behaviour.isActiveAndEnabled)
                {
                    MonoBehaviour.CallMessage(behaviour, message);
                }
            }
        }
    }
}
