/*
 * JSON-read settings: a gem reward for connecting, an overlay button duration and three like-us
 * popup thresholds.
 */
using JetBrains.Annotations;
using GameLogicSupport.Json;

namespace A
{
    public sealed class JNF
    {
        [Json]
        public int ConnectGemReward;

        [Json]
        public int OverlayButtonDuration;

        [Json]
        public int LikeUsPopupMinXpLevel;

        [Json]
        public int LikeUsPopupMinPlayTime;

        [Json]
        public int LikeUsPopupCooldown;
    }
}
