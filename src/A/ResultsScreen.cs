using UnityEngine;

namespace A
{
    /// <summary>
    /// Panel of the results view and the race result it shows.
    /// </summary>
    public sealed class ResultsScreen : MonoBehaviour
    {
        public ResultsView View { get; private set; }
        public float TimeMultiplier { get; private set; }
        public XPResult Result { get; private set; }

        public void Initialize(ResultsView view, float timeMultiplier, XPResult result)
        {
            View = view;
            TimeMultiplier = timeMultiplier;
            Result = result;
        }
    }
}
