/*
 * Derives from OVF and exposes methods that receive battle data: enemy lists (TVF), hero and enemy
 * health effects (TBF), removed status effects (UBF), YVF element lists, NUF cell lists and enemy
 * attack results (WVF). The bodies shown act on none of these inputs.
 */
using GameLogic.Battle;
using System.Collections.Generic;

namespace A
{
	public sealed class GVF : OVF 
	{
		public GVF()
		{
		}

		public void YKF(List<TVF> enemies)
		{
		}

		public void WKF(NUF first, NUF second, bool flag)
		{
		}

		public void TKF(List<JVF> items, int first, int second)
		{
		}

		public void UKF(IList<DBF> items)
		{
		}

		public void OKF(List<NUF> first, List<NUF> second, List<YVF> elements, List<NUF> third, IList<YVF> otherElements, IList<NUF> fourth)
		{
		}

		public void SKF(List<YVF> elements, List<NUF> cells)
		{
		}

		public void XKF(List<NUF> first, List<NUF> second)
		{
		}

		public void LKF(List<TVF> enemies, List<WVF> attacks)
		{
		}

		public void QKF(string id, int value, IList<TBF> effects)
		{
		}

		public void DKF(UVF hero, IList<TBF> effects)
		{
		}

		public void NKF(TVF enemy, IList<TBF> effects)
		{
		}

		public void ZKF(IEnumerable<TBF> effects)
		{
		}

		/// <summary>
		/// The parameter types match the two lists that RVF.BF fills during a status-effect tick.
		/// </summary>
		public void PKF(List<TBF> effects, List<UBF> removedStatusEffects)
		{
		}

		public void VKF()
		{
		}

		public void TQ()
		{
		}
	}
}
