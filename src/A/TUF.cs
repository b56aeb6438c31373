namespace A {

public sealed class TUF {
	// Deep copy through a JSON round trip.
	public static A I<A>(A obj) {
		// Only [Json] members survive the copy; every other member keeps the value set by the
		// constructor.
		return JOF.UA<A>(JOF.DA(obj));
	}
}

}
