/*
 * Two callbacks: one receives an EHV connection, the other takes a sender and an LA argument.
 */
namespace A
{
	public delegate void BIN(EHV connection);
	public delegate void MAN(object sender, LA e);
}
