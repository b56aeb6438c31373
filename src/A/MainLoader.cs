/*
 * A loading-screen component that stays alive while the "Main" scene loads and then removes
 * itself. Awake quits early if a TZY exists; otherwise it hands Init and two setters to JZY.YO,
 * which fill bootQueue and registry. Start runs a render timing test and starts the async load.
 * Update then advances elapsed time, reports each 30-second step, and fills the progress bar. Once
 * the scene is loaded, the minimum duration has passed and a non-WWO task has come through
 * bootQueue.EO, the loader destroys itself.
 */
using JetBrains.Annotations;
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace A {
    public sealed class MainLoader : MonoBehaviour {
        public Slider progressBar;
        private AsyncOperation loadOperation;
        private double elapsed;
        private HWO bootQueue;
        private CQO registry;
        private bool bootActionCompleted;
        private bool loadReported;
        public static long RenderBenchmarkTicks;

        [UsedImplicitly]
        public float minimumDuration = 2f;

        [UsedImplicitly]
        private void Awake() {
            // When a TZY instance already exists, this loader removes itself and skips all setup,
            // including DontDestroyOnLoad.
            if (FindObjectOfType<TZY>() != null) {
                Destroy(gameObject);
                return;
            }
            TXO.JY("MainLoader.Awake()");
            CQO.VY();
            // Init reads registry and bootQueue, so it depends on SetRegistry and SetBootQueue
            // having run before it; otherwise those fields are null.
            JZY.YO(new Action(Init), new XZY[] {
                XZY.ZO<HWO>(new Action<HWO>(SetBootQueue)),
                XZY.ZO<CQO>(new Action<CQO>(SetRegistry))
            });
            // The object must survive the load of "Main", because Update keeps driving the
            // progress bar afterwards and later destroys the object itself.
            DontDestroyOnLoad(gameObject);
        }

        private void Init() {
            TXO.JY("MainLoader.Init()");
            ZBO.JO(EventCategory.System, "RegistryInit", null, null);
            // Tracking is enabled only when registry.HO is false, and NewUserTracking sends each
            // step name at most once.
            if (!registry.HO) {
                NewUserTracking.Enable();
                NewUserTracking.Track(NewUserTracking.Category.Beginning, "Boot Start");
            }
            bootQueue.EO += OnBootAction;
        }

        /// <summary>
        /// WWO tasks are ignored and leave the handler subscribed. Any other task unsubscribes it,
        /// so the completion flag and event happen at most once.
        /// </summary>
        private void OnBootAction(Task task) {
            if (!(task is WWO)) {
                bootQueue.EO -= OnBootAction;
                bootActionCompleted = true;
                ZBO.JO(EventCategory.System, "BootActionCompleted", null, null);
            }
        }

        [UsedImplicitly]
        private void Start() {
            ZBO.JO(EventCategory.System, "Startup", null, null);
            MeasureRenderSpeed();
            loadOperation = SceneManager.LoadSceneAsync("Main");
        }

        /// <summary>
        /// Draws a 512x512 texture into a render texture and reads it back five times, keeping the
        /// fastest pass in ticks.
        /// </summary>
        private void MeasureRenderSpeed() {
            int width = 512;
            int height = 512;
            int pixelCount = width * height;
            Texture2D source = new Texture2D(width, height);
            Texture2D target = new Texture2D(width, height, TextureFormat.ARGB32, false);
            Color32[] pixels = new Color32[pixelCount];
            for (int i = 0; i < pixelCount; i++) {
                pixels[i] = new Color32(255, 0, 0, 128);
            }
            source.SetPixels32(pixels);
            source.Apply();

            RenderTexture renderTexture = new RenderTexture(width, height, 0);
            renderTexture.useMipMap = true;
            RenderTexture.active = renderTexture;
            GL.PushMatrix();
            GL.LoadPixelMatrix(0f, width, 0f, height);
            renderTexture.DiscardContents();

            // The first pass is timed from here, and each later pass from the end of the one
            // before it.
            long previous = DateTime.UtcNow.Ticks;
            // Starting at long.MaxValue makes the first Math.Min take the first measured pass.
            RenderBenchmarkTicks = long.MaxValue;
            for (int pass = 0; pass < 5; pass++) {
                Graphics.DrawTexture(new Rect(0f, 0f, width, height), source, new Rect(0f, 0f, 1f, 1f), 0, 0, 0, 0, Color.white);
                target.ReadPixels(new Rect(0f, 0f, width, height), 0, 0);
                target.Apply();
                long now = DateTime.UtcNow.Ticks;
                RenderBenchmarkTicks = Math.Min(RenderBenchmarkTicks, now - previous);
                previous = now;
            }

            GL.PopMatrix();
            RenderTexture.active = null;
            DestroyImmediate(renderTexture);
            DestroyImmediate(source);
            DestroyImmediate(target);
            // DateTime ticks are 100 ns, so the flag is set when the fastest pass took under 35
            // ms.
            TXO.QO = RenderBenchmarkTicks < 350000L;
        }

        [UsedImplicitly]
        private void Update() {
            // A step is raised once the rounded elapsed time reaches a multiple of 30. For
            // example, elapsed moving from 29.4 to 29.6 rounds 29 to 30, so the step goes from 0
            // to 1 and "SlowLoading" is sent with "1".
            int stepBefore = GetSlowLoadingStep();
            elapsed += CPY.AO.DO;
            int stepAfter = GetSlowLoadingStep();
            if (stepAfter > stepBefore) {
                ZBO.JO(EventCategory.System, "SlowLoading", stepAfter.ToString(), null);
            }

            // The bar follows the slower of the time fraction and the load progress, scaled to at
            // most 90%. Example: elapsed 1, minimumDuration 2, load progress 0.9 gives min(0.5,
            // 0.9) = 0.5, so the bar shows 0.45.
            double progress = Math.Min(elapsed / minimumDuration, loadOperation.progress);
            progressBar.value = (float)progress * 0.9f;

            if (loadOperation.isDone) {
                // isDone stays true on every later frame, and loadReported keeps the load events
                // and timing from being sent again.
                if (!loadReported) {
                    TXO.JY("MainLoader.LoadOperationDone()");
                    ZBO.JO(EventCategory.System, "MainSceneLoaded", null, null);
                    ZBO.XO(TimingCategory.Loading, elapsed, "Startup", null);
                    loadReported = true;
                }
                // Until both conditions hold, this check simply repeats on each frame.
                if (elapsed > minimumDuration && bootActionCompleted) {
                    Destroy(gameObject);
                    ZBO.JO(EventCategory.System, "LoaderDestroyed", null, null);
                }
            }
        }

        private int GetSlowLoadingStep() {
            // Rounding happens before the int cast, then integer division by 30.
            return (int)Math.Round(elapsed) / 30;
        }

        private void SetBootQueue(HWO queue) {
            bootQueue = queue;
        }

        private void SetRegistry(CQO value) {
            registry = value;
        }
    }
}
