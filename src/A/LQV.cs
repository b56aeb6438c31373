/*
 * Internal interface whose members take sockets, posted requests, packets and errors. BP is
 * overloaded to take either a format string or an HQV code, each followed by params arguments.
 */
namespace A
{
	internal interface LQV
	{
		void ZY(KQV i_Socket);

		void GY(bool i_RetryConnection = true);

		void CY();

		bool TY(FOV i_PostedRequest);

		void WY(FOV i_PostedRequest, string i_Reason);

		void UY(MQV i_Packet);

		void JY(MQV i_Packet);

		void BP(string i_Format, params object[] i_Args);

		void BP(HQV i_Error, params object[] i_Args);

		void VP(QQV i_Error, string i_Description);

		void NP(string i_Format, params object[] i_Args);
	}
}
