/*
 * Selects a dialog's image; None is a member like any other, valued eight by position.
 */
using UnityEngine;

public enum DialogImage
{
  ART1,
  ART2,
  ART3_4,
  ART5,
  ART6,
  ART7,
  Gift,
  GooglePlay,
  None,
  LeaveGame,
  Cash,
  Leaf,
  Tick,
  Medal
}
