using System;
using System.Collections.Generic;
using UnityEngine;

namespace A {
  /// <summary>
  /// Compact binary encoder for input sequences.
  /// </summary>
  [Serializable, Renamable]
  public sealed class TMV {
    #region Public Constants

    /// <summary>
    /// Tags are stored as one byte each; the numeric values are the wire format, so reordering or
    /// inserting members breaks previously recorded data.
    /// </summary>
    public enum EventTag : byte {
      EVENT_INDICATION = 0,   ///< Finger position and delta with the input mode.
      EVENT_INPUT_END,        ///< End of the input sequence.
      EVENT_INPUT_START,      ///< Beginning of the input sequence.
      EVENT_TOUCH_RELEASE,    ///< User's finger lifted off the screen.
      EVENT_TOUCH_MOVE,       ///< Change of finger position.
    }

    #endregion

    #region Public Interfaces

    /// <summary>
    /// Input playback.
    /// </summary>
    public interface IPlayer {
      #region Public Methods

      /// <summary>
      /// Replay a recorded indication.
      /// </summary>
      /// <param name="sequence_time"></param>
      /// <param name="finger_position"></param>
      /// <param name="finger_delta"></param>
      /// <param name="is_player"></param>
      void Start(int sequence_time, Vector2 finger_position, Vector2 finger_delta, bool is_player);


      /// <summary>
      /// Replay a recorded finger move.
      /// </summary>
      /// <param name="sequence_time"></param>
      /// <param name="finger_position"></param>
      void Move(int sequence_time, Vector2 finger_position);


      /// <summary>
      /// Replay a recorded finger release.
      /// </summary>
      /// <param name="sequence_time"></param>
      void Release(int sequence_time);


      /// <summary>
      /// Replay the end of the input sequence.
      /// </summary>
      /// <param name="sequence_time"></param>
      /// <param name="finger_position"></param>
      void EndInput(int sequence_time, Vector2 finger_position);


      /// <summary>
      /// Replay the beginning of the input sequence.
      /// </summary>
      /// <param name="sequence_time"></param>
      void StartInput(int sequence_time);

      #endregion
    }

    #endregion

    #region Public Methods

    /// <summary>
    /// Wraps a copy of an existing recording so it can be replayed with Simulate or appended to.
    /// </summary>
    public TMV(byte[] bytes) {
      _Bytes = new List<byte>(bytes);
    }


    public TMV() {
      _Bytes = new List<byte>();
    }


    /// <summary>
    /// Convert binary sequence to a base64 string.
    /// </summary>
    /// <param name="sequence"></param>
    /// <returns></returns>
    public static string ToBase64(TMV sequence) {
      // A null sequence encodes as an empty string rather than throwing.
      return sequence != null ? Convert.ToBase64String(sequence._Bytes.ToArray()) : string.Empty;
    }


    public void Deserialize() {
    }


    /// <summary>
    /// Simulate recorded input.
    /// </summary>
    /// <param name="player"></param>
    public void Simulate(IPlayer player) {
      // Events are read back in write order; each tag is followed by a fixed payload, so a
      // truncated or corrupt buffer throws an index error instead of stopping cleanly.
      int position = 0;

      while (position < _Bytes.Count) {
        EventTag tag = _ReadTag(ref position);

        // Unknown tag values fall through the switch and consume no payload, so the following
        // bytes would be read as tags.
        switch (tag) {
          case EventTag.EVENT_INDICATION: {
              int sequence_time = _ReadTime(ref position);
              Vector2 finger_position = _ReadVector2(ref position);
              Vector2 finger_delta = _ReadVector2(ref position);
              // The top bit of the 24-bit time carries the input mode, so indication times must
              // stay below 0x800000 (8388607 samples).
              bool is_player = ((sequence_time & SEQUENCE_TIME_BIT_FLAG_IS_INPUT) != 0);

              // Clears the mode bit; _ReadTime sign-extends flagged values, so this mask also
              // turns them back into positive times.
              sequence_time = (sequence_time & SEQUENCE_TIME_MAX_VALUE);

              player.Start(sequence_time, finger_position, finger_delta, is_player);
            } break;

          case EventTag.EVENT_TOUCH_MOVE: {
              int sequence_time = _ReadTime(ref position);
              Vector2 finger_position = _ReadVector2(ref position);

              player.Move(sequence_time, finger_position);
            } break;

          case EventTag.EVENT_TOUCH_RELEASE: {
              int sequence_time = _ReadTime(ref position);

              player.Release(sequence_time);
            } break;

          case EventTag.EVENT_INPUT_END: {
              int sequence_time = _ReadTime(ref position);
              Vector2 finger_position = _ReadVector2(ref position);

              player.EndInput(sequence_time, finger_position);
            } break;

          case EventTag.EVENT_INPUT_START: {
              int sequence_time = _ReadTime(ref position);

              player.StartInput(sequence_time);
            } break;
        }
      }
    }
    #endregion

    #region Private Methods

    EventTag _ReadTag(ref int position) {
      return (EventTag)_Bytes[position++];
    }


    /// <summary>
    /// Reads a 24-bit little-endian value, the inverse of _AddTime.
    /// </summary>
    int _ReadTime(ref int position) {
      uint time = (uint)_Bytes[position++] |
                  ((uint)_Bytes[position++] << 8) |
                  ((uint)_Bytes[position++] << 16);

      // Sign-extends bit 23 so negative coordinates survive: 0xFFFFFF reads back as -1.
      return (time < 0x800000) ? (int)time : (int)(time | 0xFF000000);
    }


    /// <summary>
    /// Coordinates are stored as thousandths: 1.234 is written as 1234 and read back as 1.234f.
    /// </summary>
    Vector2 _ReadVector2(ref int position) {
      int x = _ReadTime(ref position);
      int y = _ReadTime(ref position);

      return new Vector2(x / 1000f, y / 1000f);
    }


    /// <summary>
    /// Record a new input sample.
    /// </summary>
    /// <param name="relative_position"></param>
    /// <param name="relative_delta"></param>
    /// <param name="is_input"></param>
    public void Record(Vector2 relative_position, Vector2 relative_delta, bool is_input) {
      // The change of delta since the last sample, used to detect curvature rather than direction
      // alone.
      Vector2 last_delta = (relative_delta - _PreviousRelativeDelta);

      // Break the last input sequence on heavy turns.
      bool large_turn = (Vector2.Dot(_LastJump.normalized, relative_delta.normalized) < 0.5f);
      bool small_turn = (Vector2.Dot(__LastDelta.normalized, last_delta.normalized) < 0.85f);
      bool indication_changed = (_IndicationMode != is_input);

      // Skipped on the first sample, when _LogTime is still -1 and no state has been recorded yet.
      if (_LogTime > 0) {
        if (large_turn || small_turn || indication_changed) {
          // Written before the state is updated, so this indication closes the previous run with
          // the old position, delta and mode.
          EVENT_INPUT();
        }
      }

      // _LogTime counts samples, not seconds; the first Record call brings it from -1 to 0.
      ++_LogTime;
      _IndicationPosition = relative_position;
      _PreviousRelativeDelta = relative_delta;
      __LastDelta = last_delta;
      _IndicationMode = is_input;

      // Add a new indication every 100 points to smoothen it out.
      if (_LogTime == 0 || _LogTime - _LastStartTime > RECORD_FREQUENCY || indication_changed) {
        EVENT_INPUT();
      }
    }


    /// <summary>
    /// End user input event.
    /// </summary>
    /// <param name="finger_position"></param>
    public void EndInput(Vector2 finger_position) {
      _AddEvent(EventTag.EVENT_INPUT_END);
      _AddTime(_LogTime);
      _AddVector2(finger_position);
    }


    /// <summary>
    /// Start user input event.
    /// </summary>
    public void StartInput() {
      _AddEvent(EventTag.EVENT_INPUT_START);
      _AddTime(_LogTime);
    }


    /// <summary>
    /// Finger release event.
    /// </summary>
    public void Release() {
      _AddEvent(EventTag.EVENT_TOUCH_RELEASE);
      _AddTime(_LogTime);
    }


    /// <summary>
    /// Write an indication with the current state.
    /// </summary>
    public void Flush() {
      EVENT_INPUT();
    }


    /// <summary>
    /// Finger move event at the last recorded position.
    /// </summary>
    public void Move() {
      _AddEvent(EventTag.EVENT_TOUCH_MOVE);
      _AddTime(_LogTime);
      _AddVector2(_IndicationPosition);
    }

    void EVENT_INPUT() {
      _AddEvent(EventTag.EVENT_INDICATION);
      // Packs the input mode into bit 23 of the time; Simulate splits it back out.
      int log_time = _LogTime | (_IndicationMode ? SEQUENCE_TIME_BIT_FLAG_IS_INPUT : 0);
      _AddTime(log_time);
      _AddVector2(_IndicationPosition);
      _AddVector2(_PreviousRelativeDelta);
      // Remembers what was last written, so later samples are compared against the replayed state,
      // not the previous sample.
      _LastJump = _PreviousRelativeDelta;
      _LastStartTime = _LogTime;
    }


    void _AddEvent(EventTag tag) {
      _Bytes.Add((byte)tag);
    }


    /// <summary>
    /// Keeps only the low 24 bits; larger values wrap, and negatives keep their sign only down to
    /// -8388608.
    /// </summary>
    void _AddTime(int time) {
      _Bytes.Add((byte)time);
      _Bytes.Add((byte)(time >> 8));
      _Bytes.Add((byte)(time >> 16));
    }


    void _AddVector2(Vector2 vector) {
      // Clamping to ±8000 keeps value*1000 within the signed 24-bit range (±8388607).
      _AddTime(Mathf.RoundToInt(Mathf.Clamp(vector.x, -8000, 8000) * 1000));
      _AddTime(Mathf.RoundToInt(Mathf.Clamp(vector.y, -8000, 8000) * 1000));
    }

    #endregion

    #region Public Fields

    /// <summary>
    /// Raw encoded stream; it is public so it can be serialized with the owning object.
    /// </summary>
    public List<byte> _Bytes;

    #endregion

    #region Private Fields

    /// <summary>
    /// Must match the sign bit of the 24-bit time field used by _ReadTime.
    /// </summary>
    const int SEQUENCE_TIME_BIT_FLAG_IS_INPUT = 0x800000;
    const int SEQUENCE_TIME_MAX_VALUE = 0x7FFFFF;
    const float RECORD_FREQUENCY = 100f;

    Vector2 _IndicationPosition;
    Vector2 _PreviousRelativeDelta;
    Vector2 __LastDelta;
    Vector2 _LastJump;
    bool _IndicationMode;
    int _LogTime = -1;
    int _LastStartTime = -1;

    #endregion
  }
}
