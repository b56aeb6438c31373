using System.IO;

namespace A
{
	/// <summary>
	/// The handshake of a connection: written once after connecting, read once before the first
	/// frame.
	/// </summary>
	public interface IProtocolCheckBinding
	{
		void Write( BinaryWriter writer );

		void Read( BinaryReader reader );
	}
}
