/*
 * Exposes a CatalogueProduct, its TNF timing record, an integer and two flags.
 */
namespace A {
  public interface MEI {
    CatalogueProduct EA {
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
