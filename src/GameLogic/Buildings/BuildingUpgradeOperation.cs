/*
 * Operation records for base-building commands. Each sealed class carries the JSON fields its
 * command needs, such as slot names or config ids, and reports a fixed OperationType. They hold
 * data only, and the parameterless constructors leave every field null until it is filled.
 */
using GameLogicSupport.Json;
using GameLogic;

namespace A
{
	/// <summary>
	/// ConfigId picks the building config to place and Slot picks where it goes.
	/// </summary>
	public sealed class CreateBuildingOperation : OperationBase
	{
		[Json]
		public string ConfigId;
		[Json]
		public string Slot;

		public CreateBuildingOperation()
		{
			
		}

		public override OperationType OperationType { get { return OperationType.CreateBuilding; } }
	}

	public sealed class UpgradeBuildingOperation : OperationBase
	{
		[Json]
		public string Slot;

		public UpgradeBuildingOperation()
		{
			
		}

		public override OperationType OperationType { get { return OperationType.UpgradeBuilding; } }
	}

	public sealed class SkipBuildingTimerOperation : OperationBase
	{
		[Json]
		public string Slot;

		public SkipBuildingTimerOperation()
		{
			
		}

		public override OperationType OperationType { get { return OperationType.SkipBuildingTimer; } }
	}

	public sealed class CollectResourcesOperation : OperationBase
	{
		[Json]
		public string Slot;

		public CollectResourcesOperation()
		{
			
		}

		public override OperationType OperationType { get { return OperationType.CollectResources; } }
	}

	/// <summary>
	/// Carries no fields; the OperationType alone identifies the command.
	/// </summary>
	public sealed class ViewVideoAdOperation : OperationBase
	{
		public ViewVideoAdOperation()
		{
			
		}

		public override OperationType OperationType { get { return OperationType.ViewVideoAd; } }
	}

	/// <summary>
	/// Names both ends of the move: the slot the building leaves and the slot it goes to.
	/// </summary>
	public sealed class RelocateBuildingOperation : OperationBase
	{
		[Json]
		public string SourceSlot;
		[Json]
		public string TargetSlot;

		public RelocateBuildingOperation()
		{
			
		}

		public override OperationType OperationType { get { return OperationType.RelocateBuilding; } }
	}

	/// <summary>
	/// Needs the advanced building id as well as the slot, while the reverse operation below
	/// carries only the slot.
	/// </summary>
	public sealed class ConvertToAdvancedBuildingOperation : OperationBase
	{
		[Json]
		public string Slot;
		[Json]
		public string AdvancedBuildingId;

		public ConvertToAdvancedBuildingOperation()
		{
			
		}

		public override OperationType OperationType { get { return OperationType.ConvertToAdvancedBuilding; } }
	}

	public sealed class ConvertFromAdvancedBuildingOperation : OperationBase
	{
		[Json]
		public string Slot;

		public ConvertFromAdvancedBuildingOperation()
		{
			
		}

		public override OperationType OperationType { get { return OperationType.ConvertFromAdvancedBuilding; } }
	}
}
