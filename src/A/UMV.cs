/*
 * Keeps a history of ground positions and normals, sampled every 0.5 s while grounded.
 * SimulateState returns the newest one at least one second old, falling back to the initial state,
 * and rewinds the internal clock to its time. For 3 s of accumulated time afterwards, Update
 * records nothing.
 */
using UnityEngine;

namespace A {
  sealed class UMV {
    #region Public Methods

    public struct GroundState {
      public Vector2 Position;     ///< The position of the player in world space.
      public Vector2 Normal;       ///< Normal vector of the platform surface.
      public float Time;           ///< The moment in time that this data was acquired.
    }
    
    public UMV( Vector2 position ) {
      _RecordState(position, Vector2.zero);
      // A very negative reset time makes IsRecentlyReset false from the start.
      _ResetTime = -int.MaxValue;
    }

    
    /// <summary>
    /// Sets the fallback state used when no recorded state is old enough, and restarts the
    /// recording interval.
    /// </summary>
    public void _RecordState( Vector2 position, Vector2 normal ) {
      _StateHistory.XV();
      _State = _CreateState(position, normal);
      _RecordTime = 0;
    }

    
    public void Update( Vector2 position, Vector2 normal, bool is_grounded ) {
      _CurrentTime += Time.deltaTime;
      _RecordTime += Time.deltaTime;

      // Both clocks still advance during the pause, so recording resumes once _CurrentTime passes
      // _ResetTime + 3.
      if (IsRecentlyReset) {
        return;
      }

      if (is_grounded && _RecordTime > STATE_RECORDING_INTERVAL) {
        _StateHistory.QV(_CreateState(position, normal));
        _RecordTime = 0;
      }
    }


    /// <summary>
    /// Was the state reset less than STATE_EXPIRATION_TIME ago?
    /// </summary>
    bool IsRecentlyReset {
      get {
        return _CurrentTime < _ResetTime + STATE_EXPIRATION_TIME;
      }
    }

    
    GroundState _CreateState( Vector2 position, Vector2 normal ) {
      GroundState data = new GroundState();
      data.Position = position;
      data.Normal = normal;
      data.Time = _CurrentTime;
      return data;
    }

    
    public GroundState SimulateState() {
      // During the pause, age is measured from the reset time, so a second call picks a state
      // older than the one just returned.
      float time = IsRecentlyReset ? _ResetTime : _CurrentTime;
      
      // Drop states recorded less than STATE_MEMORY_TIME ago.
      while (_StateHistory.YV > 0 && _StateHistory.SV().Time >= time - STATE_MEMORY_TIME) {
        _StateHistory.RV();
      }

      GroundState result = _StateHistory.YV == 0 ? _State : _StateHistory.SV();

      // Rewinds the clock to the chosen state. Returning a state from 8.5 sets both clocks to 8.5,
      // and recording pauses until 11.5.
      _ResetTime = result.Time;
      _CurrentTime = _ResetTime;

      return result;
    }
    #endregion

    #region Private Fields

    const float STATE_RECORDING_INTERVAL = 0.5f;
    const float STATE_EXPIRATION_TIME = 3f;
    const float STATE_MEMORY_TIME = 1f;
    const int STATE_HISTORY_SIZE = 20;

    GroundState _State;
    float _RecordTime;
    float _ResetTime;
    float _CurrentTime;
    TVN<GroundState> _StateHistory = new TVN<GroundState>(STATE_HISTORY_SIZE, true);

    #endregion
  }
}
