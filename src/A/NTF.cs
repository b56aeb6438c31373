/*
 * Keeps the player's progress in step with a server through a state machine driven by Update.
 * Local changes enter through EJJ as operations queued in the track. While Idle with something
 * pending, Update sends them all with the track's base version and hash, and the ok or conflict
 * reply either acknowledges them or rebases the track on server progress. Confused makes the next
 * connected Update fetch full progress, and each applied server progress returns to Idle and calls
 * KKF. The track and battle data are saved as JSON under the Progress PlayerPrefs key and reloaded
 * on the first session restart.
 */
using System;
using System.Collections.Generic;
using JetBrains.Annotations;
using Networking.Main;
using UnityEngine;

namespace A
{
    public abstract class NTF : Service, ISerializationCallbackReceiver
    {
        /// <summary>
        /// Syncing and Resyncing mean a request is in flight; Update starts nothing in those states
        /// or before initialization.
        /// </summary>
        private enum State
        {
            NotInitialized,
            Idle,
            Syncing,
            Confused,
            Resyncing
        }
        
        [SXF] 
        protected ServerConnection BPA;
        
        [SXF] 
        protected OWA MPA;
        
        private State CurrentState
        {
            get
            {
                return this.state;
            }
            set
            {
                // Crashlytics is told only when the state actually changes, so repeated sets to
                // the same state don't report it again.
                if (this.state != value)
                {
                    Fabric.Crashlytics.Crashlytics.SetKeyValue("PM.State", value.ToString());
                }
                state = value;
            }
        }
        
        private State state; 

        public bool LIJ
        {
            get
            {
                // True only in Idle and Syncing, not while progress is unloaded, confused or being
                // refetched.
                return this.CurrentState == State.Idle || this.CurrentState == State.Syncing;
            }
        }

        //	Most recent progress received from the server (if any).
        protected HNF QIJ
        {
            get
            {
                return this.lastProgress;
            }
        }
        
        private HNF lastProgress;
        
        private int serverVersion;

        //	Flag that forces the sync.
        private bool syncRequested;
        private bool notifyAfterSync;
        
        private long lastSyncTime;

        private bool IsSyncOverdue
        {
            get
            {
                // The sync is overdue once activity is recorded more than 60000 clock units after
                // the last sync started; without an NIJ call since then, it stays false.
                return this.lastActivityTime > this.lastSyncTime + 60000L;
            }
        }
        private long lastActivityTime;
        
        /// <summary>
        /// Holds the last server-confirmed progress plus the queued local operations, each with a
        /// progress snapshot; OperationBase.JA supplies each operation's hash.
        /// </summary>
        private readonly VTF<HNF, OperationBase, OperationResponse> track = new VTF<HNF, OperationBase, OperationResponse>(OperationBase.JA);

        public void NIJ()
        {
            this.lastActivityTime = XLF.HA.WA;
        }
        
        protected abstract void KKF(UpdateProgressReason p0);

        protected override void Initialize()
        {
            // Pushed progress is applied directly as a fast-forward, while session changes matter
            // only when they report a restart.
            this.BPA.SVA += this.OnProgressReceived;
            this.BPA.YVA += this.OnSessionStateChanged;
            base.Initialize();
        }
        
        public void PIJ()
        {
            // Nothing is saved before the first load or while no progress exists, so the stored
            // JSON is left as it was.
            if (this.CurrentState == State.NotInitialized || this.QIJ == null)
                return;
            var progress = this.SerializeState();
            PlayerPrefs.SetString("Progress", progress);
        }

        public void ZIF(bool notify)
        {
            // Only sets flags; the next Idle Update sends, and notify makes the ok reply call KKF
            // with NotChanged.
            syncRequested = true;
            notifyAfterSync = notify;
        }

        public void ZIJ()
        {
            // The next connected Update then requests full progress, and its reply replaces the
            // whole track.
            this.CurrentState = State.Confused;
        }

        private void OnSessionRestarted()
        {
            // Only the first restart loads from PlayerPrefs; later restarts keep the in-memory
            // state.
            if (this.CurrentState == State.NotInitialized)
                this.LoadFromPrefs();

            // In-flight states are moved back so Update issues the request again: a pending
            // refetch returns to Confused and a pending sync returns to Idle.
            switch (this.CurrentState)
            {
                case State.Resyncing:
                    this.CurrentState = State.Confused;
                    break;
					
                case State.Syncing:
                    this.CurrentState = State.Idle;
                    break;
            }

            // Pending operation callbacks are dropped without being called.
            this.track.OA();
            // A sync follows every session start and tells the progress's listeners, so the
            // connecting screen goes on with the progress the client holds.
            this.ZIF(true);
        }

        private void LoadFromPrefs()
        {
            var progress = PlayerPrefs.GetString("Progress");
            this.LoadFromJson(progress);
        }
        
        private void LoadFromJson(string json)
        {
            var nxf = new NXF(json, -2, false, false);
            // This case goes Confused, so the next connected Update fetches server progress
            // instead.
            if (nxf.KF)
            {
                JLA.YDF("PM: No persistent JSON found. Confused.");
                this.CurrentState = State.Confused;
                return;
            } 
            // The track is read only from this exact key; if it is absent, the client behaves as
            // if nothing was saved.
            var nxf2 = nxf.WF("progressTrackv47a");
            if (nxf2.KF)
            {
                JLA.YDF("ProgressTrack state not found. This should happen only once.");
                this.CurrentState = State.Confused;
                return;
            } 
            try
            {
                this.track.WA(nxf2);
                this.lastProgress = this.track.GA;
                this.lastProgress.GI(this.MPA.PA, false);
                // A save taken while Confused or Resyncing comes back Confused, so a refetch that
                // was pending is repeated.
                this.CurrentState = !nxf.UF("IsConfused", false) ? State.Idle : State.Confused;
                
                // Battle actions and the auto-move count are saved beside the track, not in it, so
                // they are put back on the restored progress here.
                var battleData = lastProgress.XF.BattleData;
                if (battleData != null)
                {
                    nxf.WF(ref battleData.Z, "autoMovesCount", null);
                    battleData.I = JOF.UA<List<BattleActionState>>(nxf.WF("battleActions"));
                    JLA.SDF("Loaded battle of type " + (object)battleData.BattleType + " with " + (object)battleData.I.Count + " actions.");
                }
            }
            catch (Exception e)
            {
                // Any failure during restore leaves the state Confused, so server progress
                // replaces it.
                JLA.GDF("Unexpected error loading progressTrack", e);
                CurrentState = State.Confused;
            }
        }

        private void RequestFullProgress()
        {
            // Resyncing keeps Update from sending again until the reply arrives.
            this.CurrentState = State.Resyncing;
            this.lastSyncTime = XLF.HA.WA;
            this.BPA.OEJ<GetProgressRequest, GetProgressResponse>(new GetProgressRequest(),this.OnGetProgressResponse, null);
        }

        private void ApplyServerProgress(int version, HNF progress, UpdateProgressReason reason)
        {
            // The second JOF.PA argument is true only for a StateConflict reason while LLA.JNF
            // holds.
            var flag = reason == UpdateProgressReason.StateConflict && LLA.JNF;
            // Rebasing the track drops all queued operations, snapshots and pending callbacks, and
            // the server's progress becomes the new base.
            this.track.UA(version, (int)JOF.PA(progress, flag, null), progress);
            this.serverVersion = version;
            progress.GI(this.MPA.PA, false);
            this.SetCurrentProgress(progress, reason);
        }

        private string SerializeState()
        {
            var localProgressBsonObject = this.track.TA();

            var nxf = new NXF();
            nxf.CF("progressTrackv47a", localProgressBsonObject);
            // Resyncing is saved as confused too, because its refetch had not finished when the
            // save was made.
            nxf.CF("IsConfused", this.CurrentState == State.Confused || this.CurrentState == State.Resyncing);
            if (QIJ != null && QIJ.XF.BattleData != null)
            {
                var battleData = QIJ.XF.BattleData;
                nxf.CF("battleActions", JOF.DA(battleData.I, null));
                nxf.CF("autoMovesCount", battleData.Z);
                JLA.SDF("Saving battle of type " + (object) battleData.BattleType + " with " + (object) battleData.I.Count + " actions.");
            }

            var str = nxf.ToString();
            return str;
        }

        [UsedImplicitly]
        protected virtual void Update()
        {
            if (!this.BPA.FEJ)
                return;

            // Only Confused and Idle start requests; the other states wait for a reply or a
            // session restart.
            switch (this.CurrentState)
            {
                case State.Confused:
                    this.RequestFullProgress();
                    break;
				
                case State.Idle:
                    // Any one of these is enough: a requested sync, pending callbacks, queued
                    // operations or overdue activity. With none of them, Idle sends nothing.
                    if (this.syncRequested || this.track.SA || this.track.YA || this.IsSyncOverdue)
                    {
                        this.SendPendingOperations();
                    }
                    break;
            }
        }

        private void SendPendingOperations()
        {
            this.CurrentState = State.Syncing;
            this.lastSyncTime = XLF.HA.WA;

            // The ok and conflict reply handlers are registered again before each request goes
            // out.
            this.BPA.TEJ<UpdateProgressOkResponse>(this.OnUpdateOk);
            this.BPA.TEJ<UpdateProgressConflictResponse>(this.OnUpdateConflict);
            
            // The request gets a copy of the operation list, so operations queued by EJJ during
            // the sync stay for the next one.
            this.BPA.UEJ<UpdateProgressRequest>(
                new UpdateProgressRequest(
                    this.track.EA, 
                    this.track.CA,
                    new List<OperationBase>(this.track.RA)),
                true);
        }

        private void SendConflictDetails(string conflictId, int version)
        {
            // Details can only be sent for a version between the base and the newest snapshot; any
            // other version is logged and ignored.
            if (!this.track.NA(version))
            {
                JLA.YDF("PM: progress conflict, version = " + (object)version + ", but I do not have such progress");
                return;
            }
            var progressSnapshot = this.track.VA(version);
            this.BPA.UEJ(new ConflictDetailsRequest
            {
                Id = conflictId, 
                Progress = JOF.UA<HNF>(progressSnapshot),
            }, false);
        }

        private void SetCurrentProgress(HNF progress, UpdateProgressReason reason)
        {
            this.lastProgress = progress;
            // Clearing the flags cancels any requested sync and its notification; KKF runs
            // instead, with the given reason.
            this.syncRequested = false;
            this.notifyAfterSync = false;
            this.CurrentState = State.Idle;
            this.KKF(reason);
        }

        protected void EJJ(OperationBase a, Action<OperationResponse> b = null)
        {
            // The operation records the time and hash of the progress it was made against, so
            // lastProgress must already be set.
            a.Time = this.lastProgress.Time;
            a.Hash = (int) JOF.PA(this.lastProgress, false, null);
            // The operation is queued with a snapshot of lastProgress, and the callback fires when
            // an ok reply acknowledges the operation's version.
            this.track.XA(a, this.lastProgress, b);
        }

        public void OnBeforeSerialize()
        {
        }

        public void OnAfterDeserialize()
        {
        }

        protected IEnumerable<OperationBase> CJJ()
        {
            return this.track.RA;
        }

        private void OnProgressReceived(HNF progress)
        {
            // Pushed progress carries no version, so the track base becomes version 0.
            this.ApplyServerProgress(0, progress, UpdateProgressReason.FastForward);
        }

        private void OnSessionStateChanged(bool restarted)
        {
            if (restarted)
            {
                this.OnSessionRestarted();
            }
        }

        private void OnGetProgressResponse(GetProgressResponse response)
        {
            this.ApplyServerProgress(response.Version, response.Progress, UpdateProgressReason.FastForward);
        }

        private void OnUpdateOk(UpdateProgressOkResponse response)
        {
            this.CurrentState = State.Idle;
            // The results acknowledge that many operations from the front of the queue and fire
            // their callbacks.
            this.track.QA(response.Results);
            this.syncRequested = false;
            // A sync requested with notify reports NotChanged through KKF with the current
            // progress.
            if (this.notifyAfterSync)
            {
                this.SetCurrentProgress(this.lastProgress, UpdateProgressReason.NotChanged);
            }
        }

        private void OnUpdateConflict(UpdateProgressConflictResponse response)
        {
            // Server time is taken from each conflict reply before anything else.
            OTF.HA(response.ServerTime);
            if (!string.IsNullOrEmpty(response.ConflictId))
            {
                JLA.YDF("PM: progress conflict " + response.ConflictId);
                // When the conflict version equals the last applied server version, no details are
                // sent and this reply's progress is not applied; Confused triggers a full refetch,
                // and pending callbacks are dropped.
                if (response.ConflictVersion == this.serverVersion)
                {
                    JLA.YDF("PM: Conflict on server version of a progress. This is not going to end good.");
                    this.CurrentState = State.Confused;
                    this.track.OA();
                    QXA.KXF("conflict");
                    return;
                }
                this.SendConflictDetails(response.ConflictId, response.ConflictVersion);
            }
            // Otherwise the server's progress replaces the local one, and the reply's own reason
            // is passed on to KKF.
            this.ApplyServerProgress(response.Version, response.Progress, response.Reason);
        }
    }
}
