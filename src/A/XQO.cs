/*
 * Two flags from KQO.WP: entry fee affordable, and the energy check result.
 */
namespace A
{
    public sealed class XQO
    {
        public bool Z;

        public bool I;

        public XQO(bool a, bool b)
        {
            Z = a;
            I = b;
        }
    }
}
