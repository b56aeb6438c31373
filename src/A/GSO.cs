/*
 * Message kinds with fixed ids from KeepAlive 0 through Progress 6.
 */
namespace A {
	public enum GSO {
		KeepAlive = 0,
		Data = 1,
		Multiple = 2,
		Result = 3,
		Failure = 4,
		MethodCall = 5,
		Progress = 6
	}
}
