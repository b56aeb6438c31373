/*
 * Interface where KV takes a sequence of KDV items and ZV and GV each take three strings.
 */
namespace A
{
    public interface ZDV
    {
        void KV(System.Collections.Generic.IEnumerable<KDV> items);

        void ZV(string first, string second, string third);

        /// <summary>
        /// GV also takes an optional flag, which defaults to false when omitted.
        /// </summary>
        void GV(string first, string second, string third, bool flag = false);
    }
}
