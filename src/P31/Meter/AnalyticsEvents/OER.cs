/*
 * Persistent application lifecycle component that allows one instance and, in Awake, sets the
 * frame rate, the sleep timeout and a log hook. It then registers Initialize with ten required
 * dependencies whose callbacks fill its fields. Initialize wires the registration and segment
 * handlers, refreshes campaigns and sets _initialized, which gates pause handling. Going to
 * background records the time and calls save and stop methods on several dependencies. Returning
 * measures the pause and passes PR with Short, Long or Forever to GVN.I. Quit runs a similar save
 * sequence and then sets Quitting.
 */
using System;

using JetBrains.Annotations;

using UnityEngine;
using A;

namespace P31.Meter.AnalyticsEvents
{
    public sealed class OER : MonoBehaviour
    {
        public enum PauseLength
        {
            Short,
            Long,
            Forever
        }

        /// <summary>
        /// Caches the time the application went to background, to be used in the resume event.
        /// </summary>
        private long pausedTime = DateTime.UtcNow.Ticks;
        private bool _initialized;
        private RSR _whiteboard;
        private OHR _configurator;
        private OFR _campaigner;
        private TER _platformer;
        private SPR _brand;
        private QSR _payer;
        private GSR _adsDataManager;
        private MSR _experimenter;
        private WSR _notifyableManager;
        private FHR _appsflyerHT;
        private static string _filesPath;
        static OER _instance = null;

        public event Action<PauseLength> PR;

        [UsedImplicitly]
        void Awake()
        {
            // A second copy is destroyed at once, so only the first instance keeps running across
            // scenes.
            if (_instance != null)
            {
                DestroyImmediate(gameObject);
                return;
            }

            DontDestroyOnLoad(gameObject);
            _instance = this;
            VFR.ER();
            Application.targetFrameRate = 60;
            Screen.sleepTimeout = SleepTimeout.NeverSleep;
            Application.logMessageReceived += RFR.Z;
            gameObject.AddComponent<NWA>();

            Registry.Add<OER>(this, Initialize, new Dependency[]
            {
                Dependency.Required<RSR>(_Whiteboard_Received),
                Dependency.Required<OHR>(_Config_Received),
                Dependency.Required<TER>(_Platformer_Received),
                Dependency.Required<SPR>(_Brand_Received),
                Dependency.Required<OFR>(_Campaign_Received),
                Dependency.Required<QSR>(_Payer_Received),
                Dependency.Required<GSR>(_AdsDataManager_Received),
                Dependency.Required<MSR>(_Experimenter_Received),
                Dependency.Required<WSR>(_NotifyableManager_Received),
                Dependency.Required<FHR>(_AppsflyerHT_Received)
            });
        }

        private void Initialize()
        {
            // If the RSR's ER is already true, its TR is passed on at once. Otherwise
            // _OnRegistered does this when UR fires.
            if (_whiteboard.ER)
                JQR.WR(_whiteboard.TR);
            else
            {
                UER.RR(UER.Category.Beginning, "Register Start");
                _whiteboard.UR += _OnRegistered;
            }

            GFR.AR();
            WFR.TR();

            _brand.VR += _OnSegmentChanged;
            // The handler is called once directly, so the current segment is applied without
            // waiting for the first VR change.
            _OnSegmentChanged();

            _RefreshCampaigns(true);

            _initialized = true;
        }

        void _RefreshCampaigns(bool fromStart)
        {
            _campaigner.UR();
        }

        void _OnSegmentChanged()
        {
            string segment = _brand.NR.OR;
            WFR.MR(segment);

            // WFR.MR receives the segment even when it is empty. Only a non-empty segment is
            // stored under "AbSegment".
            if (string.IsNullOrEmpty(segment))
            {
                return;
            }

            JQR.VR("AbSegment", segment);
        }

        void _OnRegistered()
        {
            // The handler unsubscribes first, so the registration steps run only once.
            _whiteboard.UR -= _OnRegistered;
            JQR.WR(_whiteboard.TR);
            GFR.RR();
            UER.RR(UER.Category.Beginning, "Register End");
        }

        void _Platformer_Received(TER thing)
        {
            _platformer = thing;
        }
        void _Config_Received(OHR thing)
        {
            _configurator = thing;
        }
        void _Brand_Received(SPR thing)
        {
            _brand = thing;
        }
        void _Campaign_Received(OFR thing)
        {
            _campaigner = thing;
        }
        void _Payer_Received(QSR thing)
        {
            _payer = thing;
        }
        void _AdsDataManager_Received(GSR thing)
        {
            _adsDataManager = thing;
        }
        void _Experimenter_Received(MSR thing)
        {
            _experimenter = thing;
        }
        void _NotifyableManager_Received(WSR thing)
        {
            _notifyableManager = thing;
        }
        void _AppsflyerHT_Received(FHR thing)
        {
            _appsflyerHT = thing;
        }

        void _Whiteboard_Received(RSR thing)
        {
            _whiteboard = thing;
        }

        public static bool Quitting { get; private set; }

        public static string YR
        {
            get
            {
                // On first use the path is fetched through the Android Java bridge and cached in
                // the static field, so later reads skip the Java calls.
                if (_filesPath == null)
                {
                    AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
                    AndroidJavaObject activity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");
                    AndroidJavaObject filesDir = activity.Call<AndroidJavaObject>("getFilesDir");
                    _filesPath = filesDir.Call<string>("getPath");
                }

                return _filesPath;
            }
        }

        [UsedImplicitly]
        void OnApplicationPause(bool paused)
        {
            // Pause events that arrive before Initialize has finished are ignored, because both
            // handlers use fields filled by the dependency callbacks.
            if (!_initialized) return;

            if (paused)
            {
                _atPause();
            }
            else
            {
                _atUnpause();
            }
        }

        void _atUnpause()
        {
            SBR.YA("Returning from background");
            GFR.AR();
            long deltaTime = DateTime.UtcNow.Ticks - pausedTime;
            bool wasVeryLong = false;

            // Example: a 10-minute pause exceeds 2 minutes but not 15, so StartReconnect(false)
            // runs and Long is reported. A 20-minute pause reports Forever and also clears
            // JustRegistered and calls WFR.QR. A 1-minute pause reports Short without
            // reconnecting.
            if (deltaTime > 2 * TimeSpan.TicksPerMinute)
            {
                wasVeryLong = deltaTime > 15 * TimeSpan.TicksPerMinute;
                if (wasVeryLong)
                {
                    if (WFR.JustRegistered)
                        WFR.JustRegistered = false;
                    WFR.QR();
                }
                _platformer.StartReconnect(wasVeryLong);
                GVN.I(PR, wasVeryLong ? PauseLength.Forever : PauseLength.Long);
            }
            else
            {
                GVN.I(PR, PauseLength.Short);
            }

            _payer.UR();
            // _payer.UR and the campaign refresh run after every resume, whatever the pause
            // length.
            _RefreshCampaigns(wasVeryLong);
        }

        void _atPause()
        {
            SBR.YA("Going to background");
            pausedTime = DateTime.UtcNow.Ticks;
            GFR.VR();
            _configurator.JV();
            WFR.UR();
            _platformer.LeaderboardActivityPrefab.OG();
            _adsDataManager.WA();
            _notifyableManager.ER();
            _payer.GR();

            _haveToSerialize();

            VFR.TR();
        }

        [UsedImplicitly]
        void OnApplicationQuit()
        {
            SBR.YA("OnApplicationQuit");
            JQR.VR("Quitting", "true");
            GFR.VR();
            _configurator.OV();
            _adsDataManager.WA();
            _notifyableManager.ER();

            _haveToSerialize();

            VFR.TR();
            Quitting = true;
        }

        private void _haveToSerialize()
        {
            // The four save calls run only when the OHR exists with UJ true and the SPR exists.
            // Otherwise they are all skipped.
            if (_configurator == null || !_configurator.UJ || _brand == null)
            {
                return;
            }

            _campaigner.GR();
            _configurator.OW();
            _configurator.GW();
            _payer.IR();
        }
    }
}
