/*
 * Delegate taking a request, its response and an OLO exception value.
 */
namespace A
{
	public delegate void SNY( UO req, QO resp, OLO exception );
}
