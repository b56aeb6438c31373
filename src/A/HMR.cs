/*
 * Contract exposing a DMR through PR and a call, BR, that accepts any object as its message.
 */
namespace A
{
	public interface HMR
	{
		DMR PR { get; }

		void BR(object message);
	}
}
