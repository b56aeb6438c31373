/*
 * Exposes CQ, IJA, WP, two YP values, XV and a flag, plus the read-write object XA. LA returns
 * bytes from a string, a byte array and an int, and KV.FC takes a YZ.
 */
namespace A {
  public interface YZ {
    CQ CA {
      get;
    }

    IJA RA {
      get;
    }

    WP HA {
      get;
    }

    bool GA {
      get;
    }

    YP YA {
      get;
    }

    YP WA {
      get;
    }

    XV UA {
      get;
    }

    object XA {
      get;
      set;
    }

    byte[] LA(string p0, byte[] p1, int p2);
  }
}
