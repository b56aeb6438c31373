/*
 * Declares a contract extending ARR whose calls set values of several types, take a URR handler, a
 * list and a table, and return GL, int, byte, collection and object values.
 */
using System.Collections;
namespace A {
    public interface GRR : ARR {
        void KR(URR handler);
        void VV(GL value);
        void WV(bool enabled);
        void CV(int[] values);
        void JV(byte[] data);
        void OV(IDictionary table);
        GL GV();
        int UV();
        byte MV();
        IDictionary DV();
        IList QV();
        GNR EV();
        EF TV();
        KNR QA();
        QF PV();
        void BV(IList list);
        void YV(IF value);
        WL XV();
    }
}
