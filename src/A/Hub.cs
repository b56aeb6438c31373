/*
 * Three callback shapes, each receiving an XHV hub with a method call, progress or result.
 */
namespace A
{
	public delegate void PIN(XHV hub, BQV methodCall);
	public delegate void HIN(XHV hub, GHV originialMessage, FQV progress);
	public delegate void EIN(XHV hub, GHV originalMessage, VQV result);
}
