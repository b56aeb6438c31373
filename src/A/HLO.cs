/*
 * Internal contract over XLO, ZRO, JLO and SLO values; ZV accepts a string or a GLO plus params
 * arguments, and MA's flag defaults to true.
 */
namespace A {
	internal interface HLO {
		void QA( XLO a );
		void MA( bool a = true );
		void BA();
		bool EA( ZRO a );
		void IA( ZRO a, string b );
		void CV( ZRO a );
		void OV( JLO a );
		void YV( JLO a );
		void ZV( string a, params object[] b );
		void ZV( GLO a, params object[] b );
		void PV( SLO a, string b );
		void NV( string a, params object[] b );
	}
}
