using UnityEngine;

namespace A {

public sealed class PUO : MonoBehaviour {
	public Transform Z;
	public GameObject I;
	public GameObject CO;
	public MeshFilter OO;
	public OUO YO;
	public OUO ZO;
	public OUO PO;
	public OUO NO;

	public void AO() {
		YO.FO();
		ZO.FO();
	}

	public void VO() {
		Z.gameObject.SetActive(false);
		if (I != null) {
			I.SetActive(true);
			PO.FO();
		}
	}

	public void DO(Color startColor, Color endColor) {
		if (CO != null) {
			CO.SetActive(true);
			NO.FO();
			ApplyGradient(startColor, endColor);
		}
	}

	private void ApplyGradient(Color startColor, Color endColor) {
		// The tint goes on a copy of the shared mesh, and the four colors must match its vertex
		// count. Each call also lifts OO by another 0.5.
		var gradientMesh = Instantiate(OO.sharedMesh);
		gradientMesh.colors = new[] { startColor, endColor, endColor, startColor };
		gradientMesh.RecalculateBounds();
		OO.mesh = gradientMesh;
		OO.transform.localPosition += Vector3.up * .5f;
	}
}
}
