using GameLogic;

namespace A
{
	/// <summary>
	/// Raised when an upgrade timer starts, identifying the building by slot.
	/// </summary>
	public sealed class BuildingUpgradeStartedEvent : GNF
	{
		public readonly string IA;

		public BuildingUpgradeStartedEvent(string slot)
		{
			IA = slot;
		}

		public override GameProgressEventType VA { get { return GameProgressEventType.BuildingUpgradeStarted; } }
	}

	/// <summary>
	/// Raised when an upgrade completes; EA is the level after the increment.
	/// </summary>
	public sealed class BuildingUpgradeFinishedEvent : GNF
	{
		public readonly string IA;
		public readonly int EA;

		public BuildingUpgradeFinishedEvent(string slot, int level)
		{
			IA = slot;
			EA = level;
		}

		public override GameProgressEventType VA { get { return GameProgressEventType.BuildingUpgradeFinished; } }
	}

	/// <summary>
	/// Tells listeners a building changed; JA asks for a redraw even without a
	/// level change.
	/// </summary>
	public sealed class BuildingUpdatedEvent : GNF
	{
		public readonly string IA;
		public readonly bool JA;

		public BuildingUpdatedEvent(string slot, bool forceVisualRefresh = false)
		{
			IA = slot;
			JA = forceVisualRefresh;
		}

		public override GameProgressEventType VA { get { return GameProgressEventType.BuildingUpdated; } }
	}
}
