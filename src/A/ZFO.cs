/*
 * Runs one race from setup to result. FY comes first: it gathers scene services and spawns a clock
 * object sent right at one unit per second, whose x drives _GameTime and the live time. FY also
 * places the track and calls SetUpRace, which freezes time and spawns the player, opponents and
 * replays. UY starts the race; Update reads input and drives opponents and the marker HO;
 * FixedUpdate records position history and detects the finish. FinishRace freezes the result,
 * SubmitResult tears down through BY and shows it, and QY rebuilds the race for a retry.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using JetBrains.Annotations;
using UnityEngine;

namespace A
{
    public sealed class ZFO : MonoBehaviour
    {
        public Camera get_DY()
        {
            return this.gameCamera;
        }
        public bool Running { get; private set; }
        /// <summary>
        /// Input counts only after a press that began before the race has been released, so holding
        /// through the start does nothing.
        /// </summary>
        public bool get_GY()
        {
            return !this.waitingForRelease && this.inputHeld;
        }
        /// <summary>
        /// Zero means unset: the recorded finish time wins, then the provisional one, else the
        /// clock's x as the running time.
        /// </summary>
        public float get_SY()
        {
            if (this.finishTime > 0f)
            {
                return this.finishTime;
            }
            if (this.provisionalFinishTime > 0f)
            {
                return this.provisionalFinishTime;
            }
            return this.clock.position.x;
        }
        public bool get_LY()
        {
            return this.finished;
        }
        public Vector3? get_RY()
    {
        VUO player = this.player;
        return (player != null) ? new Vector3?(player.transform.position) : null;
    }
    public int get_HY()
    {
        return this.trackManager.OO;
    }
    public int get_WY()
    {
        if (this.player == null)
        {
            return 0;
        }
        // Laps are whole lap lengths past the start: a start of 0, a lap length of 100 and x of
        // 250 give 2.
        float num = this.player.transform.position.x - this.trackManager.StartPosition.x;
        return Mathf.FloorToInt(num / this.trackManager.LapDistance);
    }
    public SessionType get_KY()
    {
        return this.session.get_SO();
    }
    [UsedImplicitly]
    private void Update()
    {
        this.ReadInput();
        // Noise is sampled along the clock's x, so the flicker follows race time and holds still
        // while the time scale is zero.
        Shader.SetGlobalFloat("_FlickerIntensity", Mathf.PerlinNoise(this.clock.position.x * 10f, 0f));
        if (this.Running)
        {
            // _GameTime is pushed only while running, so between races it keeps its last value.
            Shader.SetGlobalFloat("_GameTime", this.clock.position.x);
        }
        for (int i = 0; i < this.opponents.Count; i++)
        {
            PFO pfo = this.opponents[i];
            // Unity's null test also catches opponents already destroyed.
            if (pfo != null)
            {
                pfo.DY(this.clock.position.x);
            }
        }
        this.UpdateOpponentMarker();
    }

    private void ReadInput()
    {
        // A touch counts only when it is the single touch and XY accepts its position.
        this.inputHeld = (Input.GetKey(KeyCode.Space) || (Input.touchCount == 1 && this.XY(Input.GetTouch(0).position)));
        if (this.inputHeld)
        {
            if (!this.Running)
            {
                // A press while not running marks the input as held over; only a release after
                // Running becomes true clears the mark.
                this.waitingForRelease = true;
            }
        }
        else if (this.Running && this.waitingForRelease)
        {
            this.waitingForRelease = false;
        }
    }

    public bool XY(Vector2 a)
    {
        return !this.ui.GO.ZO.JY(a);
    }

    [UsedImplicitly]
    private void FixedUpdate()
    {
        if (!this.Running)
        {
            return;
        }
        float x = this.player.transform.position.x;
        // The finished flag stops a second FinishRace while Running stays true during the result
        // delay.
        if (x >= this.trackManager.FinishX && !this.finished)
        {
            this.FinishRace();
            return;
        }
        int num = this.get_WY();
        // History gets an extra entry the first time each higher lap count is reached, before the
        // per-step record below.
        if (num > this.lastLap)
        {
            this.positionHistory.AO(this.player.transform.position, this.player.CachedRigidBody.velocity);
            this.lastLap = num;
        }
        this.positionHistory.VO(this.player.transform.position, this.player.CachedRigidBody.velocity, this.player.BP());
    }
    public void FY(YUO a)
    {
        this.session = JZY.CO<NMO>().get_OZ();
        this.sessionLevel = this.session.DO;
        // The clock's x serves as race time, so its velocity of one unit per second to the right
        // sets the rate.
        this.clock = UnityEngine.Object.Instantiate<GameObject>(this.PO).transform;
        (this.clock.GetComponent<Rigidbody2D>()).velocity = Vector2.right;
        this.cameraController = FindObjectOfType<CFO>();
        this.gameCamera = this.cameraController.GetComponent<Camera>();
        this.ui = JZY.CO<HWO>();
        this.sound = JZY.CO<MKO>();
        this.options = JZY.CO<ZQO>();
        this.trackManager = FindObjectOfType<TFO>();
        YUO track = Instantiate<YUO>(a);
        track.transform.position = new UnityEngine.Vector3(0f, this.trackManager.CO, 0f);
        this.trackManager.WO(this.gameCamera, track);
        this.trackManager.TO(this, this.sessionLevel > 0);
        MFO[] array = UnityEngine.Object.FindObjectsOfType<MFO>();
        // Starting from white, only a lower grayscale replaces the colour, leaving the darkest of
        // all MFO layer colours; with none found it stays white.
        this.darkestColor = Color.white;
        for (int i = 0; i < array.Length; i++)
        {
            MFO.LayerDescriptor z = array[i].Z;
            if (this.darkestColor.grayscale > z.Color1.grayscale)
            {
                this.darkestColor = z.Color1;
            }
            if (this.darkestColor.grayscale > z.Color2.grayscale)
            {
                this.darkestColor = z.Color2;
            }
        }
        Shader.SetGlobalFloat("_GameTime", this.clock.position.x);
        this.SetUpRace();
        System.GC.Collect();
        this.gameCamera.enabled = true;
    }
        public void UY()
        {
            this.ResetClock();
            this.Running = true;
            Shader.SetGlobalFloat("_GameTime", this.clock.position.x);
            Time.timeScale = 1f;
            // SetUpRace snapped the camera to ZO with RO; KO now eases it back to the default
            // depth as the race starts.
            this.cameraController.KO();
            this.player.LP();
        }

        private void SetUpRace()
        {
            // Time stays frozen until UY sets the scale back to 1.
            Time.timeScale = 0f;
            GameObject gameObject = (GameObject)UnityEngine.Object.Instantiate(this.YO, this.trackManager.StartPosition, Quaternion.identity);
            this.player = gameObject.GetComponent<VUO>();
            this.player.JZ(0.97f);
            this.player.FP(this.darkestColor, this.ui.AO.get_DN(), this.ui.VO.get_ZL());
            // The helper flag is later passed to the result screen for SessionType.Z.
            if (this.options.get_DO() && this.session != null && this.session.get_SO() == SessionType.Z)
            {
                this.player.MP();
                this.helperEnabled = true;
            }
            this.positionHistory = new GFO(this.trackManager.StartPosition);
            this.cameraController.Z = this.player.transform;
            this.cameraController.RO();
            if (this.ZO != null)
            {
                // The mesh is baked from the player's renderer once and reused by every opponent
                // and on later restarts.
                if (this.ghostMesh == null)
                {
                    this.ghostMesh = new Mesh();
                    ((SkinnedMeshRenderer)this.player.WO).BakeMesh(this.ghostMesh);
                }
                if (this.session != null)
                {
                    // The session receives LapDistance times trackManager.OO; for example 100 and
                    // 3 give 300.
                    this.session.VO = this.trackManager.LapDistance * (float)this.trackManager.OO;
                }
                // Opponents come from the session only when IJO.Z accepts it; otherwise only
                // replays are spawned.
                List<VXO> list = (this.session != null && IJO.Z(this.session)) ? this.session.PO : null;
                FJO fjo = JZY.CO<TJO>().CO;
                FJO.KJO rjeskaCoordinateSystem = fjo.LO;
                FJO.JJO swatches = fjo.RO;
                if (list != null)
                {
                    for (int i = 0; i < list.Count; i++)
                    {
                        VXO vxo = list[i];
                        GameObject gameObject2 = UnityEngine.Object.Instantiate<GameObject>(this.ZO);
                        gameObject2.name = "A.PFO" + i;
                        PFO component = gameObject2.GetComponent<PFO>();
                        string randomSwatchName = string.IsNullOrEmpty(vxo.ZO) ? "Default" : vxo.ZO;
                        component.GY(this.ghostMesh, rjeskaCoordinateSystem.get_YO(vxo.YO), swatches.get_YO(randomSwatchName), vxo.get_RO());
                        component.RY(this.player.transform);
                        // The entry flagged GO is labelled with the localized "social.you" and
                        // marked Self, which OZ skips when ranking.
                        component.OO.text = (vxo.GO ? UUO.OY("social.you", null) : vxo.get_LO());
                        component.Self = vxo.GO;
                        vxo.NO.HO(component);
                        this.opponents.Add(component);
                    }
                }
                for (int j = 0; j < this.replays.Count; j++)
                {
                    VFO vfo = this.replays[j];
                    GameObject gameObject3 = UnityEngine.Object.Instantiate<GameObject>(this.ZO);
                    // Replays reuse the "A.PFO" prefix with their own index, so names can match
                    // opponents spawned above.
                    gameObject3.name = "A.PFO" + j;
                    PFO component2 = gameObject3.GetComponent<PFO>();
                    // Replays take the player's current selections rather than per-replay ones.
                    SJO get_DN = this.ui.AO.get_DN();
                    JXO zl = this.ui.VO.get_ZL();
                    bool flag = JZY.CO<NMO>().WP(get_DN.CO);
                    component2.GY(this.ghostMesh, get_DN, zl, flag);
                    component2.RY(this.player.transform);
                    component2.OO.text = "replay" + j;
                    vfo.HO(component2);
                    this.opponents.Add(component2);
                }
            }
            // Every IXO in the scene is reset and given the player, so each setup restarts them
            // together.
            IXO[] array = UnityEngine.Object.FindObjectsOfType<IXO>();
            for (int i = 0; i < array.Length; i++)
            {
                array[i].QO(this.player);
            }
        }

        public void QY()
        {
            // Afterwards Running is false and time is frozen, so UY must be called again to race.
            this.BY();
            this.SetUpRace();
            this.ResetClock();
        }

        private void ResetClock()
        {
            this.clock.position = Vector2.zero;
            this.finishTime = 0f;
            this.provisionalFinishTime = 0f;
            this.finished = false;
        }

        public void BY()
        {
            if (TXO.get_ZY())
            {
                Debug.Log("Cleaning up the level");
            }
            this.Running = false;
            this.player.XP();
            // Unity delays destruction to the end of the frame, so SubmitResult can still read
            // player.JO right after this call.
            UnityEngine.Object.Destroy(this.player.gameObject);
            foreach (PFO pfo in this.opponents)
            {
                if (pfo != null)
                {
                    UnityEngine.Object.Destroy(pfo.gameObject);
                }
            }
            // The replays list is kept, so replays spawn again on the next setup.
            this.opponents.Clear();
        }

        public void EY()
        {
            this.player.JO.MO();

            NIO effect = UnityEngine.Object.Instantiate(this.NO, this.player.transform.position, Quaternion.identity) as NIO;
            effect.I();

            // The stored state supplies the position now and the velocity restored later.
            GFO.DFO dfo = this.positionHistory.SO();
            this.player.TP(false);
            this.player.transform.position = dfo.Z;
            // Kinematic mode stops physics from moving the player until the callback passed to
            // WZY.Z turns it off and restores dfo.I.
            this.player.CachedRigidBody.isKinematic = true;
            this.cameraController.LO(1f);
            WZY.Z(this.player, 0.75f, delegate ()
            {
                this.player.CachedRigidBody.isKinematic = false;
                this.player.CachedRigidBody.velocity = dfo.I;
                this.player.UP();
            });
        }

        private void FinishRace()
        {
            this.sound.TO();
            this.sound.JO(SoundType.FinishRace, null);
            base.StartCoroutine(this.sound.KO(MusicTrack.Z));
            this.cameraController.JO();
            this.player.QP();
            // From here on OZ returns the rank it last computed instead of recounting.
            this.finished = true;
            // The provisional time fills get_SY until RecordFinishTime stores the final one.
            this.provisionalFinishTime = this.player.JO.YY();
            WZY.Z(this, new Action(this.RecordFinishTime));
            base.StartCoroutine(this.SubmitResult());
        }

        private IEnumerator SubmitResult()
        {
            // After the 1.5 wait the level is cleaned up, the time submitted and the screen for
            // the session type shown; any other session type shows nothing.
            yield return WZY.CO(this, 1.5f);
            this.BY();
            ZBO.XO(TimingCategory.RaceTime, this.finishTime, this.session.get_RO(), null);
            switch (this.session.get_SO())
            {
                case SessionType.Z:
                    this.ui.GO.WD(this.finishTime, this.player.JO, this.leveledUp, this.helperEnabled, this.resultOption);
                    break;
                case SessionType.I:
                    this.ui.GO.JD(this.finishTime, this.player.JO, this.resultOption);
                    break;
                case SessionType.CO:
                    this.ui.GO.KD(this.finishTime, this.player.JO, this.resultOption);
                    break;
            }
            yield break;
        }

        public int OZ()
        {
            if (this.finished)
            {
                return this.rank;
            }
            // Rank is one plus every opponent further along x, skipping null and Self entries: two
            // ahead and one behind give 3.
            int num = 1;
            for (int i = 0; i < this.opponents.Count; i++)
            {
                PFO pfo = this.opponents[i];
                if (pfo == null || pfo.Self)
                {
                    continue;
                }
                if (pfo.transform.position.x > this.player.transform.position.x)
                {
                    num++;
                }
            }
            // Cached for the finished case above and for UpdateOpponentMarker, which reads it
            // without recounting.
            this.rank = num;
            return num;
        }

        private void UpdateOpponentMarker()
        {
            if (this.finished || this.player == null)
            {
                // A zero vector stands for no marker.
                this.HO = default(Vector3);
                return;
            }
            float num = float.MaxValue;
            float num2 = float.MinValue;
            Vector3 vector = new Vector3();
            Vector3 vector2 = new Vector3();
            int num3 = 0;
            for (int i = 0; i < this.opponents.Count; i++)
            {
                PFO pfo = this.opponents[i];
                if (pfo == null || pfo.Finished)
                {
                    continue;
                }
                float num4 = pfo.transform.position.x - this.player.transform.position.x;
                // Keeps the nearest opponent ahead (smallest positive gap) and the nearest behind
                // (gap closest to zero from below); num3 is nonzero only if someone is ahead.
                if (num4 > 0f && num4 < num)
                {
                    num = num4;
                    vector = pfo.transform.position;
                    num3++;
                }
                else if (num4 < 0f && num4 > num2)
                {
                    num2 = num4;
                    vector2 = pfo.transform.position;
                }
            }
            // In first place only the nearest pursuer can be marked, and only while off screen.
            if (this.rank == 1)
            {
                if (!this.IsOutOfView(new Vector3?(vector2)))
                {
                    vector2 = Vector3.zero;
                }
                this.HO = vector2;
                return;
            }
            if (!this.IsOutOfView(new Vector3?(vector)))
            {
                vector = Vector3.zero;
            }
            if (!this.IsOutOfView(new Vector3?(vector2)))
            {
                vector2 = Vector3.zero;
            }
            // Otherwise the nearest leader is preferred and the pursuer is used only when nobody
            // is ahead; a target still on screen yields no marker.
            this.HO = ((num3 == 0) ? vector2 : vector);
        }

        private bool IsOutOfView(Vector3? a)
    {
        // Null counts as out of view.
        if (a == null)
        {
            return true;
        }
        Vector2 vector = this.gameCamera.WorldToViewportPoint(a.Value);
        // The margin adds hysteresis: with no marker shown, a target must be 15% past a screen
        // edge, but once a marker is shown, leaving 0..1 is enough. At x 1.1 no marker appears,
        // yet a shown marker stays.
        if (this.HO != Vector3.zero)
        {
            return vector.x < 0f || vector.x > 1f;
        }
        return vector.x < -0.15f || vector.x > 1.15f;
    }

    public void NZ()
    {
        this.session.AO++;
    }

    public void AZ()
    {
        this.sound.JO(SoundType.LevelUp, null);
        // Passed to the SessionType.Z result screen.
        this.leveledUp = true;
        this.trackManager.FO();
        this.ui.GO.QD(this.sessionLevel);
    }

    private void RecordFinishTime()
    {
        this.player.JO.QO();
        // The final time is measured at the finish line's x, replacing the provisional value in
        // get_SY.
        this.finishTime = this.player.JO.OY(this.trackManager.FinishX);
        // A NaN time is reported through TXO.XY but still kept.
        if (float.IsNaN(this.finishTime))
        {
            TXO.XY("Finish time was NaN. The result will not be accepted by the server.");
        }
        int num = this.ui.GO.XD();
        // Applause plays when XD returns 3 or less.
        if (num <= 3)
        {
            this.sound.JO(SoundType.Applause, null);
        }
    }
    [UsedImplicitly]
        public GameObject YO;
        [UsedImplicitly]
        public GameObject ZO;

        [UsedImplicitly]
        public GameObject PO;

        [UsedImplicitly]
        public NIO NO;

        private VUO player;

        private TFO trackManager;

        private HWO ui;

        private Color darkestColor;

        private Camera gameCamera;

        private ZQO options;

        /// <summary>
        /// Set each frame by UpdateOpponentMarker; zero means no marker.
        /// </summary>
        public Vector3 HO;

        private Transform clock;

        private float provisionalFinishTime;

        private float finishTime;

        private bool resultOption;

        private bool helperEnabled;

        private GFO positionHistory;

        private List<PFO> opponents = new List<PFO>();

        private List<VFO> replays = new List<VFO>();

        private CFO cameraController;

        private bool finished;

        private EJO session;

        private int sessionLevel;

        private int rank;

        private MKO sound;

        public static float CO;

        private Mesh ghostMesh;

        private int lastLap;

        private bool leveledUp;

        /// <summary>
        /// Set when input is held before the race runs; get_GY ignores input until it clears.
        /// </summary>
        private bool waitingForRelease;

        private bool inputHeld;
    }
}
