using UnityEngine;

namespace A
{
    /// <summary>
    /// The bottom bar's counters that rewards fly to, and the labels that show amounts spent.
    /// </summary>
    public sealed class WorldBottom : MonoBehaviour
    {
        public Transform MoneyTransform;
        public Transform GemsTransform;
        public Transform AbilitiesTransform;
        public Transform TimeTransform;
        public Transform Progress;

        public MyText AppendingMoney;
        public MyText AppendingGems;
        public MyText AppendingAbilities;
        public MyText AppendingXp;
    }
}
