/*
 * Holds a settable VSO and operations taking USO, ulong, ISO and TSO values.
 */
namespace A {
	public interface JSO {
		VSO SO { get; set; }

		bool LO( USO a );
		bool RO( ulong a );
		void HO();
		void WO( ISO a );
		void KO( TSO a );
	}
}
