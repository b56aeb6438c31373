/*
 * Interface holding an EHV connection property, with methods over messages, acknowledgement
 * numbers, method calls and a CHV.
 */
namespace A
{
	public interface MHV
	{
		EHV QV { get; set; }
		bool OV(GHV i_Message);
		bool SV(ulong i_AcknowledgeNumber);
		void LV();
		void DV(BQV i_MethodCall);
		void XV(CHV i_Connection);
	}
}
