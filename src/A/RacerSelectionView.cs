/*
 * Menu view that keeps the selected trail name in PlayerPrefs under one key, with "Default" as the
 * fallback. The name is reloaded from PlayerPrefs in Start and on every open, and written back on
 * close and on each change. SelectedTrail resolves the name to a Trail through the config and can
 * be null.
 */
using JetBrains.Annotations;
using UnityEngine;

namespace A
{
    public sealed class RacerSelectionView : AView
    {
        public RacerSelectionScreen Screen;

        private RaceRecordSystem m_RaceRecordSystem;
        private DataSystem m_DataSystem;
        
        private const string PlayerPrefsKey = "selected_trail_name";
        private string m_SelectedTrailName;
        
        //============ Properties ============//
        
        public override string Name => "Trail";
        public override GameObject Container => Screen.gameObject;
        
        public override bool IsFullscreen => true;
        public override bool ClosesOnHomeAction => true;
        public override bool RaycastBlocker => true;
        public override ViewCategory Category => ViewCategory.Menu;
        
        
        //============ Methods ============//
        
        [CanBeNull]
        public Trail SelectedTrail => m_DataSystem.Config.Trails.Get(SelectedTrailName);

        /// <summary>
        /// The setter is private, so outside code changes the name only through
        /// SetSelectedTrailName, which also saves it.
        /// </summary>
        public string SelectedTrailName
        {
            get => m_SelectedTrailName;
            private set => m_SelectedTrailName = value;
        }

        public override void OpenAction()
        {
            // Reloading on open loses nothing, because every change is saved immediately.
            SelectedTrailName = PlayerPrefs.GetString(PlayerPrefsKey, "Default");
            
            Screen.Initialize(this);
            Screen.gameObject.SetActive(true);
        }

        public override void CloseActionCompleted()
        {
            Screen.gameObject.SetActive(false);
            
            // Saves again on close. This repeats the value stored by the last change.
            PlayerPrefs.SetString(PlayerPrefsKey, SelectedTrailName);
        }
        
        //============ Private ============//

        // Called by Unity
        [UsedImplicitlyAttribute]
        private void Start()
        {
            m_DataSystem = SystemManager.GetSystem<DataSystem>();
            m_RaceRecordSystem = SystemManager.GetSystem<RaceRecordSystem>();
            
            SelectedTrailName = PlayerPrefs.GetString(PlayerPrefsKey, "Default");
        }

        public void SetSelectedTrailName(string trailName)
        {
            SelectedTrailName = trailName;
            
            PlayerPrefs.SetString(PlayerPrefsKey, SelectedTrailName);
        }
        
        public void ResetSelectedTrail()
        {
            // Both persists and selects "Default", the same fallback used when no key is stored.
            SetSelectedTrailName("Default");
        }
    }
}
