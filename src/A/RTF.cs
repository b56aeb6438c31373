/*
 * Holds fourteen public static byte fields. Each is mutable and process-wide, so an assignment
 * anywhere is seen by every later reader, and the order of writes and reads matters.
 */
namespace A {
  public static class RTF {
    public static byte I;
    public static byte Z;
    public static byte KA;
    public static byte AA;
    public static byte FA;
    public static byte IA;
    public static byte JA;
    public static byte EA;
    public static byte CA;
    public static byte RA;
    public static byte HA;
    public static byte GA;
    public static byte YA;
    public static byte SA;
  }
}
