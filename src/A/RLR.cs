using P31.Meter.LoadScripts;
using UnityEngine;

namespace A
{
    /// <summary>
    /// The content of a dialog activity (YER). WithActivity ties it to its dialog, DO runs when the
    /// dialog is resumed and MO on the back key, Hide when the dialog closes; CG closes the dialog.
    /// </summary>
    public abstract class RLR : MonoBehaviour
    {
        private DER activity;

        public void WithActivity(DER dialog)
        {
            activity = dialog;
        }

        public virtual void DO()
        {
        }

        public virtual void MO()
        {
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }

        protected void CG()
        {
            Registry.Get<TER>().ResumeIfInStack(activity);
        }
    }
}
