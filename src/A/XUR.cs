/*
 * Contract with two calls that return QGR collections and DR lookups keyed by a ZJ or by a string,
 * the string form being marked obsolete.
 */
namespace A {
    public interface XUR {
        QGR UR();
        QGR MR();
        [System.Obsolete("Use version taking a DerObjectIdentifier instead")]
        NC DR(string oid);
        NC DR(ZJ oid);
    }
}
