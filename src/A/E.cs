/*
 * Declares shared contracts for namespace A: interfaces, enums and callback delegates, with no
 * method bodies. The using aliases bind short names to types in other namespaces, so each
 * signature here depends on those aliases. Several delegates describe event callbacks. For
 * example, QNE raises its two events through OGZ and WGZ, and both pass the provider itself.
 */
using System;
using System.Collections.Generic;

using JP = A.Q.JP;
using LHE = A.T.LHE;
using EHE = A.U.EHE;
using LFE = A.V.LFE;
using JNE = A.V.JNE;
using NNE = A.W.NNE;
using YNE = A.Y.YNE;
using AFE = A.Z.AFE;
using TFE = A.Z.TFE;
using COE = A.Z.COE;
using NI = A.Z.NI;
using WR = A.a.WR;
using SE = A.c.SE;
using BHE = A.c.BHE;
using YQ = A.f.YQ;
using GNE = A.f.GNE;
using OR = A.h.OR;
using RJE = A.l.RJE;
using MOE = A.m.MOE;
using OOE = A.m.OOE;
using AT = A.m.AT;
using MNE = A.n.MNE;
using KFE = A.n.KFE;
using DFE = A.n.DFE;
using TE = A.q.TE;
using IK = B.IK;
using A;
using B;
using C;
using D;
using E;
using F;
using G;
namespace A
{
	public interface OEE
	{
		JP HE();
		byte[] EE {get; }
		void ZE();
		bool DE {get; }
	}
	/// <summary>
	/// Z is -1, outside the 0–6 run, so a range check such as value &gt;= 0 excludes it.
	/// </summary>
	public enum OFE
	{
		Z = -1,
		I = 0,
		HE = 1,
		EE = 2,
		ZE = 3,
		DE = 4,
		KE = 5,
		GE = 6
	}
	public delegate void OGZ(QNE provider);

	/// <summary>
	/// Values are fixed explicitly, so reordering members keeps their integers. Casting an int
	/// outside 0–6 to this enum gives an unnamed value rather than an exception.
	/// </summary>
	public enum ONE
	{
		KeepAlive = 0,
		Data = 1,
		Multiple = 2,
		Result = 3,
		Failure = 4,
		MethodCall = 5,
		Progress = 6
	}
	public interface PDZ
	{
		string FZ();
	}
	public delegate void PGZ(OOE webSocket, ushort code, string message);

	public interface PHE
	{
		void JE(BHE value);
		void XE();
		void ME(LHE value);
		void QE(OR value);
		bool TE {get; }
		byte[] AE();
		void SE();
		void YE(global::System.IO.Stream stream);
		void RE(WR value);
		void VE();
		void PE(LHE value);
		void HZ(OR value);
		void EZ(global::System.IO.Stream stream);
		void ZZ(global::System.IO.Stream stream);
		byte[] DZ();
	}
	public interface PJE
	{
		void EE(IEnumerable<string> names, VJE callback);
		void ZE(string name);
		void DE(string name);
		void KE(string name);
	}
	public delegate void PKZ(object sender, IK e);

	[Renamable]
	public enum PRE
	{
		Z = 0,
		I = 1,
		HE = 2,
		EE = 3
	}
	/// <summary>
	/// Code outside this assembly cannot see this interface. A string first argument binds to the
	/// string overload of BE and an OFE value binds to the other. With no extra arguments, params
	/// args becomes an empty array.
	/// </summary>
	internal interface QFE
	{
		void GE();
		void CE(bool value);
		void UE(TFE packet);
		void BE(OFE code, params object[] args);
		void BE(string message, params object[] args);
		void LE(WFE error, string message);
	}
	public delegate void QGZ(MNE hub, YNE originalMessage, KFE error);

	public delegate void QKZ(TE originalRequest, SE response);

	public interface QNE
	{
		/// <summary>
		/// Handlers for Z receive only the provider. Handlers for I, through WGZ, also receive a
		/// reason string.
		/// </summary>
		event OGZ Z;
		event WGZ I;
		bool HE {get; }
		void EE();
		void ZE(TE request, INE handler);
	}
	public delegate void RGZ(OOE webSocket, string message);

	internal delegate void RKZ(UZ conn);
	public interface RNE
	{
		ONE JE {get; }
		void XE(object data);
	}
	public interface RXE
	{
		bool NZ {get; set; }
	}
	/// <summary>
	/// Each method returns an int computed by the implementer. DE takes text instead of a buffer
	/// slice, so offset and count apply only to EE and ZE.
	/// </summary>
	public interface SBE
	{
		int EE(byte[] buffer, int offset, int count, global::System.IO.Stream stream);
		int ZE(byte[] buffer, int offset, int count, global::System.IO.Stream stream);
		int DE(string text, global::System.IO.Stream stream);
	}
	public delegate void SGZ(AFE socket, TFE packet, params object[] args);

	public interface SHE : LHE
	{
		byte[] HE(byte[] data);
	}
	public delegate void SKZ(string header, List<string> values);

	public interface SNE
	{
		string Z(object value);
		IDictionary<string, object> I(string text);
	}
	/// <summary>
	/// Implementers expose fixed size, height, spacing and duration values alongside three
	/// operations. Only LG takes an item of type T.
	/// </summary>
	public interface TDZ<T>
	{
		int MinSize {get; }
		int MaxSize {get; }
		int Height {get; }
		int Spacing {get; }
		float ScaleDuration {get; }
		void LG(T item);
		void NG(float value);
		void FG();
	}
	public delegate void TGZ(LFE transport, JNE oldState, JNE newState);

	public delegate void TKZ(TE originalRequest, long uploaded, long uploadLength);

	public interface TNE
	{
		NNE NE {get; set; }
		bool FE(YNE message);
		bool OE(ulong id);
		void WE();
		void IE(ZFE value);
		void JE(RNE message);
	}
	/// <summary>
	/// The enum is backed by a byte, so each value fits in one byte. The numbering skips 3–7, so
	/// casting a byte such as 5 yields an unnamed value.
	/// </summary>
	public enum TOE : byte
	{
		Z = 0,
		I = 1,
		HE = 2,
		EE = 8,
		ZE = 9,
		DE = 10
	}
	[Renamable]
	public enum TTE
	{
		Z = -1,
		I = 0,
		HE = 1,
		EE = 2
	}
	public delegate void UGZ(NNE connection);

	public interface UHE
	{
		global::System.IO.Stream KE(global::System.IO.Stream stream);
		global::System.IO.Stream GE(global::System.IO.Stream stream);
	}
	public interface VDZ<T>
	{
		void CE(T item);
	}
	public delegate void VGZ(OOE webSocket, byte[] data);

	/// <summary>
	/// VHE extends NI. CC and NC return VHE, while FC returns the base NI type.
	/// </summary>
	public interface VHE : NI
	{
		void GC(BHE value);
		VHE CC();
		void UC(byte value);
		void LC();
		VHE NC();
		NI FC();
		byte[] OC(byte value);
	}
	public interface VJE
	{
		void QE(IEnumerable<RJE> items);
		void ME(string first, string second, string third);
		/// <summary>
		/// The default for flag (false) is compiled into each call site. Changing it affects only
		/// callers that are recompiled.
		/// </summary>
		void TE(string first, string second, string third, bool flag = false);
	}
	/// <summary>
	/// VKZ has the same signature as PKZ, but C# treats them as distinct delegate types. An
	/// instance of one cannot be assigned to the other without wrapping it.
	/// </summary>
	public delegate void VKZ(object sender, IK e);

	public interface VNE
	{
		ulong InvocationId {get; }
	}
	public enum WFE
	{
		UnknownTransport = 0,
		UnknownSid = 1,
		BadHandshakeMethod = 2,
		BadRequest = 3,
		Internal = 4,
		User = 5,
		Custom = 6
	}
	public delegate void WGZ(QNE provider, string reason);

	public enum WNE
	{
		Z = 0,
		I = 1,
		HE = 2,
		EE = 3,
		ZE = 4,
		DE = 5,
		KE = 6
	}
	public interface WSE
	{
		void EE(Action action);
	}
	internal interface XFE
	{
		void SC(AFE socket);
		/// <summary>
		/// Calling YC() with no argument passes true.
		/// </summary>
		void YC(bool value = true);
		void RC();
		bool VC(COE value);
		void PC(COE value, string text);
		void HU(COE value);
		void EU(TFE packet);
		void ZU(TFE packet);
		void DU(string message, params object[] args);
		void DU(OFE code, params object[] args);
		void KU(WFE error, string message);
		void GU(string message, params object[] args);
	}
	public delegate void XGZ(MNE hub, YNE originalMessage, DFE result);

	public delegate void YGZ(OOE webSocket);

	public delegate void YKZ(TE req);

	public delegate void ZCZ(OOE webSocket, MOE frame);

	public delegate void ZGZ(GNE eventSource, string error);

	public interface ZHE
	{
		EHE Z(BHE value, int offset, int count);
	}
}
