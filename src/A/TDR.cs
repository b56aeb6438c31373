/*
 * Internal contract taking XDR handles, a flag-taking call, CIR checks and messages, two YDR
 * options calls, formatted output with string or DDR formats and params arguments, and CO, which
 * reports an IDR error kind with a stack trace.
 */
namespace A
{
    internal interface TDR
    {
        void HJ(XDR handles);
        /// <summary>
        /// A caller that omits the argument passes true.
        /// </summary>
        void FJ(bool apply = true);
        void KJ();
        bool LJ(CIR pennant);

        void NO(CIR pennant, string message);
        void RO(CIR pennant);
        
        void AO(YDR speedyOptions);
        void VO(YDR speedyOptions);
        void WO(string format, params object[] args);
        void WO(DDR format, params object[] args);
        void CO(IDR type, string stackTrace);
        void JO(string format, params object[] args);
    }
}
