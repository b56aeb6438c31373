/*
 * Internal interface with packet and start members, plus three error overloads taking an HQV code,
 * a format string or a QQV.
 */
namespace A
{
	internal interface DQV
	{
		void YV();

		void PV(bool i_Start);

		void EV(MQV i_Packet);

		void RV(HQV i_Error, params object[] i_Args);

		void RV(string i_Error, params object[] i_Args);

		void HV(QQV i_Error, string i_Description);
	}
}
