/*
 * A Json-serialized operation of type StartPveBattle, carrying the level, team id and
 * configuration hash.
 */
using GameLogic;
using GameLogic.Map;
using GameLogicSupport.Json;

namespace A
{
	public sealed class LVF : OperationBase 
	{
		[Json]
		public LevelId LevelId;
		
		[Json]
		public int TeamId;
		
		[Json]
		public int ConfigHash;
		
		public LVF()
		{
		}
		
		public override OperationType OperationType
		{
			get
			{
				return OperationType.StartPveBattle;
			}
		}
	}
}
