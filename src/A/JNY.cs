using System;
namespace A
{	
	/// <summary>
	/// Delegate for callback for a the OnMessage event
	/// </summary>
	/// <param name="eventSource">Reference to the <see cref="YSO"/> object for the connection</param>
	/// <param name="message">New server sent even data</param>
	public delegate void JNY( YSO eventSource, PSO message );				
}
