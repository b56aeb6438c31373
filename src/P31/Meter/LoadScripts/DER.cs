/*
 * Abstract MonoBehaviour whose abstract properties subclasses must supply, with overridable
 * defaults: HW mirrors XW, YW is null, and the three hook methods do nothing.
 */
using UnityEngine;
using A;

namespace P31.Meter.LoadScripts
{
    public abstract class DER : MonoBehaviour
    {
        public Sprite I;
        public MusicTrack Z;

        public abstract string BW { get; }

        public abstract bool XW { get; }

        public abstract bool SW { get; }

        public abstract QER LW { get; }

        public IER Status { get; set; }

        public virtual GameObject YW => null;

        public virtual bool ZW => false;

        public virtual bool HW => XW;

        public virtual bool FW => false;

        public virtual bool KW => false;

        public virtual void NC()
        {

        }

        public virtual void RC(bool active)
        {
            // Nothing happens when YW is null, which is the default, so RC only acts in subclasses
            // that supply YW.
            if (YW != null) YW.SetActive(active);
        }

        public virtual void AC()
        {

        }

        public virtual void VC()
        {

        }
    }
}
