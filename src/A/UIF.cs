namespace A {
  using JetBrains.Annotations;
  using UnityEngine;
  using UnityEngine.UI;

  public sealed class UIF : MonoBehaviour {
    [UsedImplicitlyAttribute, SerializeField]
    private Image I;
    [SerializeField, UsedImplicitlyAttribute]
    private Image Z;

    public void KA(Sprite sprite) {
      this.I.sprite = sprite;
      // The image is resized to the new sprite's native pixel size after each swap.
      this.I.SetNativeSize();
    }
  }
}
