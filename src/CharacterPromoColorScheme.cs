/*
 * Lists promo color schemes; each member's value is its zero-based declaration position.
 */
using UnityEngine;

public enum CharacterPromoColorScheme
{
  GRAY,
  BLUE,
  GOLD,
  LIGHT_GRAY,
  PURPLE,
  DARK_RED,
  RED,
  PINK,
  DARK_BLUE,
  Blu,
  Mix,
  Red,
  Yellow,
  Green,
  Purple,
  White,
  Pink,
  Black,
  Blue,
  Brown,
  Toml
}
