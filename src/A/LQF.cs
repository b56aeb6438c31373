/*
 * Sizing contract generic in A, with min and max size, spacing, a scale duration, per-item FKF and
 * IKF, a float-taking JKF and a parameterless EKF.
 */
namespace A {
  public interface LQF<A> {
    int MinSize {
      get;
    }

    int MaxSize {
      get;
    }

    int FKF(A p0);

    int Spacing {
      get;
    }

    float ScaleDuration {
      get;
    }

    void IKF(A p0);

    void JKF(float p0);

    void EKF();
  }
}
