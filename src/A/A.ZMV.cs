/*
 * Runs a single race. XN wires up the level, camera and services and spawns the player and ghosts
 * with time paused. MN unpauses and starts the clock, and FixedUpdate records the player every
 * step until it crosses the finish line. FinishRace then zooms in, waits 1.5 s, tears the scene
 * down with GN and reports the time according to the session type. ZN restarts by tearing down and
 * spawning again, TN returns the player to the recorder's checkpoint, and JN and UpdateArrowTarget
 * rank the player against ghosts advanced from gameTime.
 */
#region using
using System.Collections;
using System.Collections.Generic;
using JetBrains.Annotations;
using UnityEngine;
using Debug = UnityEngine.Debug;
using Object = UnityEngine.Object;
#endregion

namespace A
{
  public sealed class ZMV : MonoBehaviour
  {

    private static float unusedA;
    private static float unusedB;
    public static float BV;
    private static float unusedC;

    public GameObject NV;
    public GameObject FV;
    public XUV AV;

    private CKV player;
    private EKV level;
    private ELV context;
    private Color playerColor;
    private Camera levelCamera;

    private XGV settings;
    /// <summary>
    /// Position of the chosen ghost that is off screen, or zero when there is none; it is
    /// recomputed every Update.
    /// </summary>
    public Vector3 SV;
    private float raceTime;
    private float gameTime;
    private bool resultFlag;
    private bool autoPlay;

    private UMV recorder;
    private XMV cameraRig;

    private bool finished;
    private DXV session;
    private int sessionAmount;
    private int lastPlace;
    private LDV soundPlayer;
    private Mesh ghostMesh;
    private int lastLap;
    private bool leveledUp;
    private bool heldBeforeStart;
    private bool inputHeld;
    private bool running;

    private List<GMV> ghosts = new List<GMV>();
    private List<TMV> replays = new List<TMV>();

    /* Properties */

    public Camera YN
    {
      get { return levelCamera; }
    }

    public bool Running
    {
      get { return running; }
      private set { running = value; }
    }

    /// <summary>
    /// True only for input that began after the race started: a press held from before the start is
    /// ignored until it is released.
    /// </summary>
    public bool PN
    {
      get { return !heldBeforeStart && inputHeld; }
    }

    public float EN
    {
      get { return raceTime; }
    }

    public bool RN
    {
      get { return finished; }
    }

    public Vector3? HN
    {
      get
      {
        if (player != null)
        {
          return player.transform.position;
        }
        return null;
      }
    }

    public int QN
    {
      get { return level.VV; }
    }

    public int ON
    {
      get
      {
        if (player == null)
        {
          return 0;
        }
        // Example: with start x 0 and lap distance 100, a player at x 250 is on lap 2. Positions
        // behind the start give negative laps.
        float travelled = player.transform.position.x - level.StartPosition.x;
        return Mathf.FloorToInt(travelled / level.LapDistance);
      }
    }

    public SessionType SN
    {
      get { return session.HV; }
    }

    /* Methods */

    [UsedImplicitly]
    private void Update()
    {
      ReadInput();
      // Flicker is driven by gameTime, so it stays fixed while the race is not running.
      float flicker = Mathf.PerlinNoise(gameTime * 10f, 0f);
      Shader.SetGlobalFloat("_FlickerIntensity", flicker);
      if (Running)
      {
        if (!finished)
        {
          // raceTime stops at the finish, while gameTime keeps advancing so ghosts keep moving.
          raceTime += Time.deltaTime;
        }

        gameTime += Time.deltaTime;

        Shader.SetGlobalFloat("_GameTime", gameTime);
      }
      for (int i = 0; i < ghosts.Count; i++)
      {
        GMV ghost = ghosts[i];
        if (ghost != null)
        {
          // Ghosts are positioned from gameTime, so they stay in step with the clock that MN
          // resets.
          ghost.JV(gameTime);
        }
      }
      UpdateArrowTarget();
    }

    private void ReadInput()
    {
      // A single touch counts only where DN accepts it; two or more touches never count.
      inputHeld = Input.GetKey(KeyCode.Space) || Input.touchCount == 1 && DN(Input.GetTouch(0).position);
      if (inputHeld)
      {
        if (!Running)
        {
          heldBeforeStart = true;
        }
      }
      else
      {
        if (Running && heldBeforeStart)
        {
          heldBeforeStart = false;
        }
      }
    }

    public bool DN(Vector2 screenPosition)
    {
      // A touch is rejected wherever context.RV.FV.MN returns true for that point.
      return !context.RV.FV.MN(screenPosition);
    }

    [UsedImplicitly]
    private void FixedUpdate()
    {
      if (!Running) { return; }
      float x = player.transform.position.x;
      // The finish check comes first, so the step that crosses FinishX is not recorded.
      if (x >= level.FinishX && !finished)
      {
        FinishRace();
        return;
      }
      int lap = ON;
      // Each new lap stores a PV entry with the current position and velocity before the regular
      // EV sample.
      if (lap > lastLap)
      {
        recorder.PV(player.transform.position, player.CachedRigidBody.velocity);
        lastLap = lap;
      }
      recorder.EV(player.transform.position, player.CachedRigidBody.velocity, player.KA());
    }

    public void XN(XKV levelPrefab)
    {
      session = GNN.BV<KCV>().VF;
      sessionAmount = session.EV;
      cameraRig = Object.FindObjectOfType<XMV>();
      levelCamera = cameraRig.GetComponent<Camera>();
      context = GNN.BV<ELV>();
      soundPlayer = GNN.BV<LDV>();
      settings = GNN.BV<XGV>();
      level = Object.FindObjectOfType<EKV>();
      XKV levelInstance = Object.Instantiate(levelPrefab);
      levelInstance.transform.position = new Vector3(0f, level.BV, 0f);
      level.DV(levelCamera, levelInstance);
      level.CV(this, sessionAmount > 0);
      HKV[] layers = Object.FindObjectsOfType<HKV>();
      playerColor = Color.white;
      // Picks the darkest of all layer colours by grayscale, starting from white, as the player
      // colour.
      for (int i = 0; i < layers.Length; i++)
      {
        HKV.LayerDescriptor layer = layers[i].I;
        if (playerColor.grayscale > layer.Color1.grayscale)
        {
          playerColor = layer.Color1;
        }
        if (playerColor.grayscale > layer.Color2.grayscale)
        {
          playerColor = layer.Color2;
        }
      }
      raceTime = 0f;
      gameTime = 0f;
      Shader.SetGlobalFloat("_GameTime", gameTime);
      SpawnRace();
      System.GC.Collect();
      levelCamera.enabled = true;
    }

    public void MN()
    {
      raceTime = 0f;
      gameTime = 0f;
      Running = true;
      Shader.SetGlobalFloat("_GameTime", gameTime);
      // MN must follow XN or ZN; until then Running stays false and the world stays paused.
      Time.timeScale = 1f;
      cameraRig.XV();
      player.HA();
    }

    private void SpawnRace()
    {
      // Physics and Time.deltaTime stay frozen until MN sets timeScale back to 1.
      Time.timeScale = 0f;
      GameObject playerObject = Object.Instantiate(NV, level.StartPosition, Quaternion.identity) as GameObject;
      player = playerObject.GetComponent<CKV>();
      player.XF(0.97f);
      player.DA(playerColor, context.PV.CA);
      // Auto-play applies only when settings.RV is set and the session type is I. The flag is
      // passed on with the result.
      if (settings.RV && session != null && session.HV == SessionType.I)
      {
        player.MA();
        autoPlay = true;
      }

      recorder = new UMV(level.StartPosition);
      cameraRig.I = player.transform;
      cameraRig.SV();

      if (FV != null)
      {
        // The mesh is baked once from the first spawned player and reused for every ghost and
        // every restart.
        if (ghostMesh == null)
        {
          ghostMesh = new Mesh();
          ((SkinnedMeshRenderer)player.DV).BakeMesh(ghostMesh);
        }
        if (session != null)
        {
          session.PV = level.LapDistance * level.VV;
        }
        List<UXV> records;
        // Records are used only when XXV.I accepts the session; otherwise only replays spawn
        // ghosts.
        if (session != null && XXV.I(session))
        {
          records = session.FV;
        }
        else
        {
          records = null;
        }

        RXV.PXV outfits = GNN.BV<QXV>().BV.HV;

        if (records != null)
        {
          for (int i = 0; i < records.Count; i++)
          {
            UXV record = records[i];
            GameObject ghostObject = Object.Instantiate(FV);
            // Numbering restarts at 0 for replays, so names can repeat between the two loops.
            ghostObject.name = "A.GMV" + i;
            GMV ghost = ghostObject.GetComponent<GMV>();
            ghost.BN(ghostMesh, outfits[record.NV], record.OV);
            ghost.VN(player.transform);
            TextMesh label = ghost.VV;
            string labelText;
            if (record.RV)
            {
              labelText = YZV.NN("social.you", null);
            }
            else
            {
              labelText = record.QV;
            }
            label.text = labelText;
            // Self ghosts are left out of the ranking and drawn at half alpha.
            ghost.Self = record.RV;
            record.AV.LV(ghost);
            ghosts.Add(ghost);
          }
        }
        for (int i = 0; i < replays.Count; i++)
        {
          TMV replay = replays[i];
          GameObject ghostObject = Object.Instantiate(FV);
          ghostObject.name = "A.GMV" + i;
          GMV ghost = ghostObject.GetComponent<GMV>();
          NXV character = context.PV.CA;
          bool variant = GNN.BV<KCV>().HA(character.BV);
          ghost.BN(ghostMesh, character, variant);
          ghost.VN(player.transform);
          ghost.VV.text = "replay" + i;
          // GN clears ghosts but not replays, so the same replays spawn new ghosts after each ZN.
          replay.LV(ghost);
          ghosts.Add(ghost);
        }
      }

      // Every crusher in the scene is reset and pointed at the new player.
      foreach (DMV crusher in Object.FindObjectsOfType<DMV>())
      {
        crusher.TV(player);
      }
    }

    public void ZN()
    {
      // GN leaves Running false, so MN must be called again.
      GN();
      SpawnRace();
      raceTime = 0f;
      gameTime = 0f;
      finished = false;
      lastLap = 0;
    }

    public void GN()
    {
      if (HMV.AN)
      {
        Debug.Log("Cleaning up the level");
      }
      Running = false;
      player.LA();
      // Unity defers Destroy to the end of the frame, so code later in the same frame can still
      // read player, as FinishRoutine does.
      Object.Destroy(player.gameObject);
      foreach (GMV ghost in ghosts)
      {
        if (ghost != null)
        {
          Object.Destroy(ghost.gameObject);
        }
      }
      ghosts.Clear();
    }

    public void TN()
    {
      player.MV.WV();
      XUV effect = Object.Instantiate(AV, player.transform.position, Quaternion.identity) as XUV;
      effect.Z();
      UMV.WMV checkpoint = recorder.QV();
      player.transform.position = checkpoint.I;
      // The body stays kinematic for 0.75 s while the camera blends over 1 s, then the stored
      // velocity is given back.
      player.CachedRigidBody.isKinematic = true;
      cameraRig.OV(1f);
      KNN.I(player, 0.75f, () =>
      {
        player.CachedRigidBody.isKinematic = false;
        player.CachedRigidBody.velocity = checkpoint.Z;
      });
    }

    private void FinishRace()
    {
      soundPlayer.CV();
      soundPlayer.MV(SoundType.FinishRace);
      StartCoroutine(soundPlayer.XV(MusicTrack.I));
      cameraRig.MV();
      player.XA();
      StartCoroutine(FinishRoutine());
      // Setting finished stops further finish checks and freezes both raceTime and the place JN
      // reports.
      finished = true;
      int place = context.RV.IE();
      // Applause plays for places 1 to 3 as returned by context.RV.IE.
      if (place <= 3)
      {
        soundPlayer.MV(SoundType.Applause);
      }
    }

    private IEnumerator FinishRoutine()
    {
      yield return KNN.BV(this, 1.5f);
      GN();
      // raceTime is final here, because Update stopped adding to it once finished was set.
      DTV.KV(TimingCategory.RaceTime, raceTime, session.OV, null);
      // Session types not listed report the time but show no result.
      switch (session.HV)
      {
        case SessionType.I:
          context.RV.NE(raceTime, player.MV, leveledUp, autoPlay, resultFlag);
          break;
        case SessionType.Z:
          context.RV.AE(raceTime, player.MV, resultFlag);
          break;
        case SessionType.BV:
          context.RV.FE(raceTime, player.MV, resultFlag);
          break;
      }
    }

    public int JN()
    {
      if (finished)
      {
        return lastPlace;
      }
      // Example: two other ghosts ahead and one behind, with a Self ghost ahead ignored, gives
      // place 3.
      int place = 1;
      for (int i = 0; i < ghosts.Count; i++)
      {
        GMV ghost = ghosts[i];
        if (ghost == null || ghost.Self)
        {
          continue;
        }
        if (ghost.transform.position.x > player.transform.position.x)
        {
          place++;
        }
      }
      lastPlace = place;
      return place;
    }

    private void UpdateArrowTarget()
    {
      if (finished || player == null)
      {
        SV = Vector3.zero;
        return;
      }

      float nearestAhead = float.MaxValue;
      float nearestBehind = float.MinValue;
      Vector3 ahead = new Vector3();
      Vector3 behind = new Vector3();
      int aheadCount = 0;
      for (int i = 0; i < ghosts.Count; i++)
      {
        GMV ghost = ghosts[i];
        if (ghost == null || ghost.Finished)
        {
          continue;
        }
        float offset = ghost.transform.position.x - player.transform.position.x;
        // aheadCount rises each time a nearer ghost ahead is found, so it is zero only when no
        // unfinished ghost is ahead. Ghosts level with the player are ignored.
        if (offset > 0f && offset < nearestAhead)
        {
          nearestAhead = offset;
          ahead = ghost.transform.position;
          aheadCount++;
        }
        else if (offset < 0f && offset > nearestBehind)
        {
          nearestBehind = offset;
          behind = ghost.transform.position;
        }
      }
      // Uses the place from the last JN call; the leader is only shown the nearest ghost behind.
      if (lastPlace == 1)
      {
        if (!IsOffScreen(behind))
        {
          behind = Vector3.zero;
        }
        SV = behind;
      }
      else
      {
        if (!IsOffScreen(ahead))
        {
          ahead = Vector3.zero;
        }
        if (!IsOffScreen(behind))
        {
          behind = Vector3.zero;
        }
        // Otherwise the nearest ghost ahead wins, with the one behind as a fallback. Targets still
        // on screen have already been reset to zero.
        SV = aheadCount == 0 ? behind : ahead;
      }
    }

    private bool IsOffScreen(Vector3? worldPosition)
    {
      if (!worldPosition.HasValue)
      {
        return true;
      }
      Vector2 viewport = levelCamera.WorldToViewportPoint(worldPosition.Value);
      // Hysteresis: while SV is zero, a target must be 15 percent of the view beyond an edge to
      // count, but while SV is set it counts until it re-enters the view.
      if (SV != Vector3.zero)
      {
        return viewport.x < 0f || viewport.x > 1f;
      }
      return viewport.x < -0.15f || viewport.x > 1.15f;
    }

    public void NF()
    {
      session.YV++;
    }

    public void FF()
    {
      soundPlayer.MV(SoundType.LevelUp);
      leveledUp = true;
      level.ZV();
      context.RV.RE(sessionAmount);
    }
  }
}
