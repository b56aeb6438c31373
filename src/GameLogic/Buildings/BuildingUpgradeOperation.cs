using GameLogicSupport.Json;
using GameLogic;

namespace A
{
	/// <summary>
	/// Saved request to place a building of ConfigId in Slot; the empty constructor is for
	/// deserialization.
	/// </summary>
	public sealed class GZF : DNF
	{
		[Json]
		public string ConfigId;
		[Json]
		public string Slot;

		public GZF()
		{
			
		}

		public override OperationType OperationType { get { return OperationType.CreateBuilding; } }
	}

	/// <summary>
	/// Saved request to upgrade the building in Slot.
	/// </summary>
	public sealed class YZF : DNF
	{
		[Json]
		public string Slot;

		public YZF()
		{
			
		}

		public override OperationType OperationType { get { return OperationType.UpgradeBuilding; } }
	}

	/// <summary>
	/// Saved request to finish the running timer of the building in Slot.
	/// </summary>
	public sealed class SZF : DNF
	{
		[Json]
		public string Slot;

		public SZF()
		{
			
		}

		public override OperationType OperationType { get { return OperationType.SkipBuildingTimer; } }
	}

	/// <summary>
	/// Saved request to collect production from the building in Slot.
	/// </summary>
	public sealed class WZF : DNF
	{
		[Json]
		public string Slot;

		public WZF()
		{
			
		}

		public override OperationType OperationType { get { return OperationType.CollectResources; } }
	}

	/// <summary>
	/// Records that a video ad was watched; carries no data.
	/// </summary>
	public sealed class ViewVideoAdOperation : DNF
	{
		public ViewVideoAdOperation()
		{
			
		}

		public override OperationType OperationType { get { return OperationType.ViewVideoAd; } }
	}

	/// <summary>
	/// Saved request to move a building between two slots.
	/// </summary>
	public sealed class UZF : DNF
	{
		[Json]
		public string SourceSlot;
		[Json]
		public string TargetSlot;

		public UZF()
		{
			
		}

		public override OperationType OperationType { get { return OperationType.RelocateBuilding; } }
	}

	/// <summary>
	/// Saved request to convert the building in Slot into the advanced building AdvancedBuildingId.
	/// </summary>
	public sealed class OZF : DNF
	{
		[Json]
		public string Slot;
		[Json]
		public string AdvancedBuildingId;

		public OZF()
		{
			
		}

		public override OperationType OperationType { get { return OperationType.ConvertToAdvancedBuilding; } }
	}

	/// <summary>
	/// Saved request to turn the advanced building in Slot back into a basic one.
	/// </summary>
	public sealed class XZF : DNF
	{
		[Json]
		public string Slot;

		public XZF()
		{
			
		}

		public override OperationType OperationType { get { return OperationType.ConvertFromAdvancedBuilding; } }
	}
}
