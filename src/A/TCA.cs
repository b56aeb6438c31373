/*
 * Delegate type for handlers that receive the WMR raising the event as their only argument.
 */
namespace A
{
	public delegate void TCA(WMR eventSource);
}
