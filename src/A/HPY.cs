namespace A {
	/// <summary>
	/// Behaviour of a receiver of part of some message.
	/// </summary>
	/// <typeparam name="A">Type of fragmenta.</typeparam>
	public interface HPY<A> {
		/// <summary>
		/// Process a message fragment
		/// </summary>
		/// <param name="fragment">New incoming data fragment</param>
		void AO( A fragment );
	}
}
