/*
 * Keeps one persistent app-lifecycle object alive across scenes and drives app start,
 * backgrounding, returning and quitting. Awake enforces a single instance, then hands
 * FirstAppStart and one setter per service to JZY.ZO, and those setters fill the private service
 * fields. FirstAppStart logs the player or waits for registration, applies the A/B segment,
 * resumes and sets started. OnApplicationPause and OnApplicationQuit flush state through the
 * services and SaveState. On return, the time spent in the background picks a PauseLength that is
 * raised through KO and may trigger a logout.
 */
using System;
using JetBrains.Annotations;
using UnityEngine;

namespace A {
    public sealed class NWO : MonoBehaviour {
        private bool started;
        private CQO player;
        private NMO game;
        private ABO resumeHandler;
        private HWO sessionHandler;
        private TJO abTesting;
        private RQO progress;
        private VQO storage;
        private GQO extras;
        private ZQO cache;
        private QMO messages;

        /// <summary>
        /// Set at construction and again each time the app goes to the background; the return path
        /// subtracts it from the current time.
        /// </summary>
        private long backgroundTicks = DateTime.UtcNow.Ticks;
        private static string filesDir;
        private static NWO instance;
        public event Action<PauseLength> KO;

        public static bool Quitting { get; private set; }

        /// <summary>
        /// Built once from the Android activity's files directory through JNI and cached in
        /// filesDir, so later reads skip the Java calls.
        /// </summary>
        public static string XO => filesDir = filesDir ?? new AndroidJavaClass("com.unity3d.player.UnityPlayer")
                .GetStatic<AndroidJavaObject>("currentActivity")
                .Call<AndroidJavaObject>("getFilesDir")
                .Call<string>("getPath");
        
        [UsedImplicitly]
        private void Awake() {
            // A second copy is destroyed at once and returns before it can register the log
            // handler or the services a second time.
            if (instance != null) {
                DestroyImmediate(gameObject);

                return;    
            }
            
            DontDestroyOnLoad(gameObject);
            instance = this;
            YBO.HO();
            Application.targetFrameRate = 60;
            Screen.sleepTimeout = SleepTimeout.NeverSleep;
            Application.logMessageReceived += CBO.I;

            gameObject.AddComponent<CPY>();

            // FirstAppStart reads player, abTesting and resumeHandler, so their setters must have
            // supplied values before it runs.
            JZY.ZO<NWO>(
                this,
                FirstAppStart,
                XZY.ZO<CQO>(SetPlayer),
                XZY.ZO<NMO>(SetGame),
                XZY.ZO<HWO>(SetSessionHandler),
                XZY.ZO<TJO>(SetAbTesting),
                XZY.ZO<ABO>(SetResumeHandler),
                XZY.ZO<RQO>(SetProgress),
                XZY.ZO<VQO>(SetStorage),
                XZY.ZO<GQO>(SetExtras),
                XZY.ZO<ZQO>(SetCache),
                XZY.ZO<QMO>(SetMessages)
            );
        }
        
        void FirstAppStart() {
            // When player.HO is false, the PHO.PO call with player.WO waits until OnRegistered
            // runs.
            if (player.HO) {
                PHO.PO(player.WO);
            } else {
                //player will be authenticated when this completes:
                VWO.OO(VWO.Category.Beginning, "Register Start");
                player.DO += OnRegistered;
            }
            

            {
                VBO.YO();
                
                ZBO.WO();
                abTesting.ZO += ApplyAbSegment;
                ApplyAbSegment();
            }

            Resume(true);
            
            // Until this is set, OnApplicationPause does nothing, because the service fields may
            // still be null.
            started = true;
        }
        void Resume(bool loggedOut) {
            resumeHandler.DO();
        }
        private void ApplyAbSegment() {
            string key = abTesting.CO.AO;
            // ZBO.GO gets the key even when it is null or empty; only a non-empty key is passed on
            // to PHO.ZO.
            ZBO.GO(key);
            
            if (String.IsNullOrEmpty(key)) {
                return;
            }
            
            PHO.ZO("AbSegment", key);
        }

        void OnRegistered() {
            // Unsubscribes first so this handler runs only once, even if player.DO fires again.
            player.DO -= OnRegistered;
            PHO.PO(player.WO);
            VBO.OO();
            VWO.OO(VWO.Category.Beginning, "Register End");
        }

        [UsedImplicitlyAttribute]
        private void OnApplicationPause(bool paused) {
            //This method is called often
            if (!started) {
                return;
            }

            if (paused) { //application is going into the background:
                TXO.JY("Going to background");
                backgroundTicks = DateTime.UtcNow.Ticks;
                
                VBO.ZO();
                game.NZ(); 
                ZBO.DO(); 
                sessionHandler.GO.GD();
                storage.YY();
                cache.HO();
                progress.VO(); 
                SaveState();
                YBO.WO();
            } else { //application is coming back from being in the background:
                TXO.JY("Returning from background");
                VBO.YO();
                
                //We've been in the background for 2 (N) minutes:
                long timeInBg = DateTime.UtcNow.Ticks - backgroundTicks;
                bool logout = false;
                
                // Ticks are 100 ns each, so 1,200,000,000 ticks is 120 s and 9,000,000,000 ticks
                // is 900 s. For example, 5 minutes away gives 3,000,000,000 ticks: that is above
                // the first limit but not the second, so there is no logout and KO gets
                // PauseLength.I. A return under the first limit gives PauseLength.Z.
                if (timeInBg > 1200000000L) {
                    logout = timeInBg > 9000000000L; //We've been in the background for 15 (NN) minutes
                    
                    if (logout) { //We've been in the background for 15 (NN) minutes
                        if (ZBO.JustRegistered) {
                            ZBO.JustRegistered = false;
                        }
                        ZBO.RO();
                    }
                    
                    sessionHandler.AY(logout);
                    JYY.Z(KO, logout ? PauseLength.CO : PauseLength.I);
                } else {
                    JYY.Z(KO, PauseLength.Z);
                }
                
                // Runs on every return, short or long, before Resume.
                progress.DO();
                Resume(logout);
            }
        }
        [UsedImplicitlyAttribute]
        private void OnApplicationQuit() {
            TXO.JY("OnApplicationQuit");
            PHO.ZO("Quitting", "true");
            
            VBO.ZO();
            game.AZ();
            storage.YY();
            cache.HO();
            SaveState();
            YBO.WO();
            // Set last, after all the saving steps above have run.
            Quitting = true;
        }
        
        void SaveState() {
            // Skips all saving when game is missing, game.DA is false or abTesting is unset, for
            // example on a pause or quit before the services have arrived.
            if (game == null || !game.DA || abTesting == null) {
                return;
            }
            
            resumeHandler.VO();
            game.NP();
            game.AP();
            progress.LO();
        }
        void SetPlayer(CQO value) {
            player = value;
        }
        void SetGame(NMO value) {
            game = value;
        }
        void SetSessionHandler(HWO value) {
            sessionHandler = value;
        }
        void SetAbTesting(TJO value) {
            abTesting = value;
        }
        void SetResumeHandler(ABO value) {
            resumeHandler = value;
        }
        void SetProgress(RQO value) {
            progress = value;
        }
        void SetStorage(VQO value) {
            storage = value;
        }
        void SetExtras(GQO value) {
            extras = value;
        }
        void SetCache(ZQO value) {

            cache = value;
        }

        void SetMessages(QMO value) {
            messages = value;
        }
        
        public enum PauseLength {
            Z,
            I,
            CO
        }
    }
}
