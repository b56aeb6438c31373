namespace A {
	/// <summary>
	/// Delegate for callback used to provide notification <see cref="ALO"/> state changed.
	/// </summary>
	/// <param name="transport">Transport that its state has changed</param>
	/// <param name="oldState">Old Transport State</param>
	/// <param name="newState">New Transport State</param>
	public delegate void DAY(ALO transport, RSO oldState, RSO newState);
}
