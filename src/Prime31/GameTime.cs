namespace Prime31
{
	/// <summary>
	/// The game's clock, in seconds of the engine's scaled time.
	/// </summary>
	public sealed class GameTime
	{
		public static readonly GameTime Current = new GameTime();

		public double Time
		{
			get { return UnityEngine.Time.time; }
		}

		public double DeltaTime
		{
			get { return UnityEngine.Time.deltaTime; }
		}
	}
}
