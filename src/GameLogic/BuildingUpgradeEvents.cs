namespace GameLogic
{
	/// <summary>
	/// Raised when an upgrade timer starts, identifying the building by slot.
	/// </summary>
	public sealed class BuildingUpgradeStartedEvent : GameProgressEventState
	{
		public readonly string Slot;

		public BuildingUpgradeStartedEvent(string slot)
		{
			Slot = slot;
		}

		public override GameProgressEventType EventType { get { return GameProgressEventType.BuildingUpgradeStarted; } }
	}

	/// <summary>
	/// Raised when an upgrade completes; Level is the level after the increment.
	/// </summary>
	public sealed class BuildingUpgradeFinishedEvent : GameProgressEventState
	{
		public readonly string Slot;
		public readonly int Level;

		public BuildingUpgradeFinishedEvent(string slot, int level)
		{
			Slot = slot;
			Level = level;
		}

		public override GameProgressEventType EventType { get { return GameProgressEventType.BuildingUpgradeFinished; } }
	}

	/// <summary>
	/// Tells listeners a building changed; ForceVisualRefresh asks for a redraw even without a
	/// level change.
	/// </summary>
	public sealed class BuildingUpdatedEvent : GameProgressEventState
	{
		public readonly string Slot;
		public readonly bool ForceVisualRefresh;

		public BuildingUpdatedEvent(string slot, bool forceVisualRefresh = false)
		{
			Slot = slot;
			ForceVisualRefresh = forceVisualRefresh;
		}

		public override GameProgressEventType EventType { get { return GameProgressEventType.BuildingUpdated; } }
	}
}
