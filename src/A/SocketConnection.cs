/*
 * Callback receiving an EHV connection, a ZV request and its OHV type.
 */
namespace A
{
	public delegate void FIN(EHV connection, ZV req, OHV type);
}
