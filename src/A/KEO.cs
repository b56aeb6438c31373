/*
 * Data bundle for one list entry: its definition, progress and services.
 */
namespace A
{
	public sealed class KEO
	{
		public SJO Item;
		public PQO Data;
		public int CharacterMaxLevel;
		public RJO Castable;
		public NMO MenuHandler;
	}
}
