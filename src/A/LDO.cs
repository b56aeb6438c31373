namespace A {
	using System.Collections;

	/// <summary>
	/// Extends ICollection with methods for adding and removing one object or a sequence.
	/// </summary>
	public interface LDO : ICollection {
		void I( object a );
		void CO( IEnumerable a );
		void OO();
		bool YO( object a );
		bool ZO { get; }
		bool PO { get; }
		bool NO { get; }
		void AO( object a );
		void VO( IEnumerable a );
	}
}
