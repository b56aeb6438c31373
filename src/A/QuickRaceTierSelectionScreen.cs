using UnityEngine;

namespace A
{
    /// <summary>
    /// Panel of the tier selection view, with the systems it reads and whether the tutorial has
    /// just been completed.
    /// </summary>
    public sealed class QuickRaceTierSelectionScreen : MonoBehaviour
    {
        public QuickRaceTierSelectionView View { get; private set; }
        public RaceRecordSystem RaceRecordSystem { get; private set; }
        public DataSystem DataSystem { get; private set; }
        public bool TutorialJustCompleted { get; private set; }

        public void Initialize(QuickRaceTierSelectionView view, RaceRecordSystem raceRecordSystem, DataSystem dataSystem, bool tutorialJustCompleted)
        {
            View = view;
            RaceRecordSystem = raceRecordSystem;
            DataSystem = dataSystem;
            TutorialJustCompleted = tutorialJustCompleted;
        }

        public void Deinitialize(bool tutorialJustCompleted)
        {
            TutorialJustCompleted = tutorialJustCompleted;
        }
    }
}
