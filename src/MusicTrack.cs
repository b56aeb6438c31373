/*
 * Names the music tracks; BOSS_BATTLE, the last of four, has value three.
 */
using UnityEngine;

public enum MusicTrack
{
  SPRITEWORLD,
  BATTLE,
  VICTORY,
  BOSS_BATTLE
}
