/*
 * Holds twenty-two public static string fields, eight of them marked with the PUF attribute. Each
 * is mutable and process-wide, so an assignment anywhere is seen by every later reader. Code that
 * reads these must run after whatever assigns them.
 */
namespace A {
  public static class TPF {
    public static string I;
    public static string Z;
    public static string KA;
    public static string AA;
    public static string FA;
    [PUF]
    public static string IA;
    [PUF]
    public static string JA;
    [PUF]
    public static string EA;
    [PUF]
    public static string CA;
    public static string RA;
    [PUF]
    public static string HA;
    public static string GA;
    public static string YA;
    [PUF]
    public static string SA;
    [PUF]
    public static string WA;
    [PUF]
    public static string TA;
    public static string UA;
    public static string OA;
    public static string XA;
    public static string LA;
    public static string QA;
    public static string DA;
  }
}
