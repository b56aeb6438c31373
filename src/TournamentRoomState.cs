/*
 * Tournament room states; joining, with value zero, is what an unset field of this type holds.
 */
using UnityEngine;

public enum TournamentRoomState
{
  joining,
  playing,
  finished,
  error,
  NS
}
