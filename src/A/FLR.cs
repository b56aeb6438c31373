/*
 * Fills one row of a race results list from the values passed to UpdateOverlay: place, result
 * sprite, name, time, horsepower and an optional points delta. A local player's row shows a
 * localized label instead of the name and takes the inspector-set background and underline colors.
 * The points label and its background are shown only when a points value is given.
 */
using UnityEngine;
using UnityEngine.UI;

namespace A
{
    public sealed class FLR : MonoBehaviour
    {
        public ACA CarNumber;
        public Image RaceResult;
        public ACA Torque;
        public ACA Points;
        public Image PointsBackground;
        public ACA PlayerName;
        public ACA SpeedOrTime;
        public MOY OverlayImage;
        
        public Color LocalPlayerBackground;
        public Color LocalPlayerUnderline;

        public void UpdateOverlay(int place, Sprite raceResult, string countryCode, string playerName, float raceTime, bool localPlayer, int hp = 0, int? points = null)
        {
            CarNumber.GA = place.ToString();
            RaceResult.sprite = raceResult;
            PlayerName.GA = localPlayer ? ZXR.VA("social.you", null) : playerName;
            // A time approximately equal to zero is shown as a dash placeholder instead of a
            // formatted time.
            SpeedOrTime.GA = Mathf.Approximately(raceTime, 0f) ? "--:--.---" : ZXR.XA(raceTime);
            if (localPlayer)
            {
                OverlayImage.color = LocalPlayerBackground;
                // Set underline
                OverlayImage.ZO = LocalPlayerUnderline;
            }
            Torque.GA = hp.ToString();
            if(points.HasValue)
            {
                // The three-part format always shows a sign: 5 gives "+5", -3 gives "-3" and 0
                // gives "+0".
                Points.GA = points.Value.ToString("+#;-#;+0");
                    Points.gameObject.SetActive(true);
                PointsBackground.gameObject.SetActive(true);
            }
            else
            {
                Points.gameObject.SetActive(false);
                PointsBackground.gameObject.SetActive(false);
            }
        }
    }
}
