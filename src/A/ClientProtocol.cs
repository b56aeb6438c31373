/*
 * Callback signature receiving a PQV transport with its old and new SHV state.
 */
namespace A
{
	public delegate void QIN(PQV transport, SHV oldState, SHV newState);
}
