using System;
using P31.Meter.LoadScripts;

namespace A
{
    /// <summary>
    /// The reconnect screen; OW is raised when it is done.
    /// </summary>
    public sealed class QTR : DER
    {
        public override string BW => "BootRestart";
        public override bool XW => true;
        public override bool SW => true;
        public override QER LW => QER.Basic;

        public int ErrorCode;
        public bool HiddenConnectionError;

        public event Action OW;

        public void UpdateMessage(int errorCode, bool hiddenConnectionError)
        {
            ErrorCode = errorCode;
            HiddenConnectionError = hiddenConnectionError;
        }
    }
}
