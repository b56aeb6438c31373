/// <summary>
/// Blue is zero, so unset fields and default(ButtonColor) read as Blue.
/// </summary>
public enum ButtonColor
{
  Blue,
  Yellow,
  Pink,
  Purple,
  Light_Orange,
  Dark_Orange,
  Light_Green,
  Orange,
  Red,
  Dark_Teal,
  Green,
  Magenta,
  Gray,
  PlayButton,
  DailyBonus,
  DisabledWhite,
  DisabledGray,
  BrightBlue,
  Grey,
}
