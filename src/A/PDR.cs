/*
 * Internal contract with a parameterless call, a bool-taking call, a YDR options call, two UR
 * overloads taking a DDR or string format with params arguments, and MR, which reports an IDR
 * error kind with a stack trace.
 */
namespace A
{
    internal interface PDR
    {
        void JR();
        void OR(bool canBeSkipable);
        void GR(YDR speedyOptions);

        void UR(DDR format, params object[] args);
        void UR(string format, params object[] args);
        void MR(IDR type, string stackTrace);
    }
}
