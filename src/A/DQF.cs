namespace A
{
	/// <summary>
	/// Name of a template prefab that QQF puts into a layout.
	/// </summary>
	public sealed class DQF
	{
		public readonly string I;

		public DQF(string name)
		{
			I = name;
		}

		public override string ToString()
		{
			return I;
		}
	}
}
