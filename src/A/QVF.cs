/*
 * A Json-serialized operation of type StartTitanBattle, carrying the titan id, the damage it
 * already took, team id, configuration hash and the full TitanBattle data.
 */
using GameLogic;
using GameLogicSupport.Json;

namespace A
{
	public sealed class QVF : OperationBase 
	{
		[Json]
		public string TitanId;
		
		[Json]
		public int InitialDamage;
		
		[Json]
		public int TeamId;
		
		[Json]
		public int ConfigHash;
		
		public QVF()
		{
		}

		/// <summary>
		/// Copies Id and DamageReceived out of the given battle and also keeps the whole object in
		/// Z; a null argument throws.
		/// </summary>
		public QVF(TitanBattle data)
		{
			Z = data;
			TitanId = data.Id;
			InitialDamage = data.DamageReceived;
		}

		public override OperationType OperationType
		{
			get
			{
				return OperationType.StartTitanBattle;
			}
		}
		
		[Json]
		public TitanBattle Z;
	}
}
