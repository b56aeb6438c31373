/*
 * Declares fifteen void methods taking lists or single items of TVF, YVF, NUF, JVF, DBF, TBF, UBF,
 * WVF and UVF. OKF takes six collections at once, mixing List and IList, and VKF and TQ take no
 * arguments.
 */
using System.Collections.Generic;

namespace A {
  public interface OVF {
    void YKF(List<TVF> p0);

    void SKF(List<YVF> p0, List<NUF> p1);

    void WKF(NUF p0, NUF p1, bool p2);

    void TKF(List<JVF> p0, int p1, int p2);

    void UKF(IList<DBF> p0);

    void OKF(List<NUF> p0, List<NUF> p1, List<YVF> p2, List<NUF> p3, 
      IList<YVF> p4, IList<NUF> p5);

    void XKF(List<NUF> p0, List<NUF> p1);

    void LKF(List<TVF> p0, List<WVF> p1);

    void QKF(string p0, int p1, IList<TBF> p2);

    void DKF(UVF p0, IList<TBF> p1);

    void NKF(TVF p0, IList<TBF> p1);

    void ZKF(IEnumerable<TBF> p0);

    void PKF(List<TBF> p0, List<UBF> p1);

    void VKF();

    void TQ();
  }
}
