namespace A {
  public interface MEI {
    OCI EA {
      get;
    }

    TNF CA {
      get;
    }

    int RA {
      get;
    }

    bool HA {
      get;
    }

    bool GA {
      get;
    }
  }
}
