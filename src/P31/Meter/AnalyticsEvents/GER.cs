/*
 * Startup loader that starts loading the "Main" scene asynchronously, moves a progress slider
 * while it loads, reports startup analytics and then destroys itself. Awake registers Init with
 * two callbacks that store the TER and RSR instances Init reads, and DontDestroyOnLoad keeps the
 * object alive across the scene load. Init subscribes to the TER's NA event, so the first
 * completed action that is not a PER marks boot as done. Update removes the loader only when the
 * scene is loaded, _seconds has passed Z and boot actions are done.
 */
using System;

using JetBrains.Annotations;

using P31.Meter.LoadScripts;

using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
namespace P31.Meter.AnalyticsEvents
{
    public sealed class GER : MonoBehaviour
    {
        [UsedImplicitly]
        public float Z = 2f;
        public Slider NR;

        private AsyncOperation _loadingOp;
        private double _seconds;

        TER _platformer;
        RSR _whiteboard;

        bool _bootActionsDone;
        bool _loadLogged;
        public static long GR;

        [UsedImplicitly]
        void Awake()
        {
            // If a ZVA object already exists, the loader removes itself before registering
            // anything.
            if (FindObjectOfType<ZVA>() != null)
            {
                Destroy(gameObject);
                return;
            }
            SBR.YA("MainLoader.Awake()");

            RSR.UA();

            PVA.AR(Init, new BVA[] { BVA.VR<TER>(_Platformer_Received), BVA.VR<RSR>(_Whiteboard_Received) });
            DontDestroyOnLoad(gameObject);
        }

        void Init()
        {
            SBR.YA("MainLoader.Init()");
            WFR.BR(EventCategory.System, "RegistryInit");
            if (!_whiteboard.ER)
            {
                UER.NR();
                UER.RR(UER.Category.Beginning, "Boot Start");
            }
            _platformer.NA += _OnActionCompleted;
        }

        void _OnActionCompleted(DER action)
        {
            // PER completions are skipped. The handler unsubscribes itself on the first other
            // action, so the flag and the event are set only once.
            if (!(action is PER))
            {
                _platformer.NA -= _OnActionCompleted;
                _bootActionsDone = true;
                WFR.BR(EventCategory.System, "BootActionCompleted");
            }
        }

        [UsedImplicitly]
        void Start()
        {
            _LogStartup();

            _BenchmarkRendering();

            _loadingOp = SceneManager.LoadSceneAsync("Main");
        }

        void _LogStartup()
        {
            WFR.BR(EventCategory.System, "Startup");
        }

        void _BenchmarkRendering()
        {
            int a = 512;
            int b = 512;
            int n = a * b;
            var source = new Texture2D(a, b);
            var target = new Texture2D(a, b, TextureFormat.ARGB32, false);
            Color32[] cc = new Color32[n];

            for (int i = 0; i < n; i++)
                cc[i] = new Color32(255, 0, 0, 128);

            source.SetPixels32(cc);
            source.Apply();

            var renderTexture = new RenderTexture(a, b, 0);
            renderTexture.useMipMap = true;

            RenderTexture.active = renderTexture;
            GL.PushMatrix();
            GL.LoadPixelMatrix(0, a, 0, b);

            renderTexture.DiscardContents();

            // Each of the five passes records its elapsed ticks, and GR keeps the smallest.
            // prevTicks is taken just before the loop, so the first pass measures only its own
            // draw and readback.
            long prevTicks = DateTime.UtcNow.Ticks;
            GR = long.MaxValue;

            for (int repeat = 0; repeat < 5; ++repeat)
            {
                Graphics.DrawTexture(new Rect(0, 0, a, b),
                    source, new Rect(0, 0, 1, 1), 0, 0, 0, 0, Color.white);

                target.ReadPixels(new Rect(0, 0, a, b), 0, 0);
                target.Apply();

                long newTicks = DateTime.UtcNow.Ticks;
                GR = Math.Min(GR, newTicks - prevTicks);
                prevTicks = newTicks;
            }

            GL.PopMatrix();

            RenderTexture.active = null;

            DestroyImmediate(renderTexture);
            DestroyImmediate(source);
            DestroyImmediate(target);

            // 350000 ticks is 35 ms, at 100 ns per tick.
            SBR.HR = GR < 350000;
        }

        [UsedImplicitly]
        void Update()
        {
            int b = _HalfMinutesElapsed();
            _seconds += NWA.OR.UR;
            var c = _HalfMinutesElapsed();
            // Example: when _seconds goes from 29.4 to 29.6, it rounds from 29 to 30. The
            // half-minute count then rises from 0 to 1, and "1" is logged.
            if (c > b)
            {
                WFR.BR(EventCategory.System, "SlowLoading", c.ToString());
            }

            // The slider follows the slower of elapsed time over Z and scene progress, scaled by
            // 0.9. With Z at 2, one second and progress 0.9 give min(0.5, 0.9) × 0.9 = 0.45.
            double e = Math.Min(_seconds / Z, _loadingOp.progress);
            NR.value = (float)e * 0.9f;
            
            if (_loadingOp.isDone)
            {
                if (!_loadLogged)
                {
                    SBR.YA("MainLoader.LoadOperationDone()");
                    WFR.BR(EventCategory.System, "MainSceneLoaded");
                    WFR.YR(TimingCategory.Loading, _seconds, "Startup");
                    _loadLogged = true;
                }

                if (_seconds > Z && _bootActionsDone)
                {
                    Destroy(gameObject);
                    WFR.BR(EventCategory.System, "LoaderDestroyed");
                }
            }
        }

        int _HalfMinutesElapsed()
        {
            return (int) Math.Round(_seconds) / 30;
        }

        void _Platformer_Received(TER thing)
        {
            _platformer = thing;
        }

        void _Whiteboard_Received(RSR thing)
        {
            _whiteboard = thing;
        }
    }
}
