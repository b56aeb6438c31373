/*
 * Delegate receiving a KSO hub, the original USO message and an OLO error.
 */
namespace A {
	public delegate void AAY( KSO hub, USO originalMessage, OLO error );
}
