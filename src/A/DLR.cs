using UnityEngine;
using UnityEngine.UI;

namespace A
{
    /// <summary>
    /// One row of a friendly room's standings: rank, car, name and time; a zero time shows as
    /// "--:--.---".
    /// </summary>
    public sealed class DLR : MonoBehaviour
    {
        public ACA I;
        public Image Z;
        public ACA NR;
        public ACA RR;

        public void OR(int rank, Sprite car, string playerId, string playerName, float time, bool isLocalPlayer)
        {
            I.GA = rank + ".";
            Z.sprite = car;
            NR.GA = isLocalPlayer ? ZXR.VA("social.you", null) : playerName;
            RR.GA = Mathf.Approximately(time, 0f) ? "--:--.---" : ZXR.XA(time);
        }
    }
}
