/*
 * Event-handler-shaped delegate taking a sender object and a JP argument.
 */
namespace A {
	public delegate void HNY(object sender, JP e);
}
