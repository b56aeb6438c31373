namespace A
{	
	/// <summary>
	/// Callback definition for the RequestDelegate property.
	/// </summary>
	/// <param name="req">a reference to the <see cref="UO"/> describing the request.</param>
	public delegate void LNY( UO req );
}
