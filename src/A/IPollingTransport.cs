/*
 * Internal callback signature taking a single PN connection.
 */
namespace A
{
	internal delegate void DAN(PN conn);
}
