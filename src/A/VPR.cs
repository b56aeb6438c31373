/*
 * Contract taking a sequence of names together with an APR handler through RR, and single names
 * through AR, VR and WR.
 */
using System.Collections.Generic;
namespace A {
    public interface VPR {
        void RR(IEnumerable<string> names, APR handler);
        void AR(string name);
        void VR(string name);
        void WR(string name);
    }
}
