/*
 * Shows level, XP and a gain label for an XP bar. UA must run first: it stores the starting level,
 * the starting XP and the per-level requirements, and takes the last key as the maximum level. OA
 * then animates _animatedXp toward the gain. On each step, Refresh replays that XP from the start
 * to find the level reached. It then updates the labels and both sliders, and pulses the level
 * label when a new level is crossed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using JetBrains.Annotations;

namespace A
{
	public sealed class KHA:MonoBehaviour
	{
		#region Fields

		[UsedImplicitly]
		[SerializeField]
		private AYA I;

		[UsedImplicitly]
		[SerializeField]
		private AYA Z;

		[SerializeField]
		[UsedImplicitly]
		private AYA KA;

		[UsedImplicitly]
		[SerializeField]
		private AYA AA;

		[SerializeField]
		[UsedImplicitly]
		private AYA FA;

		[SerializeField]
		[UsedImplicitly]
		private AYA IA;

		[SerializeField]
		[UsedImplicitly]
		private Slider JA;

		[UsedImplicitly]
		[SerializeField]
		private Slider EA;

		[SerializeField]
		[UsedImplicitly]
		private GameObject CA;

		private Dictionary<int, int> _xpPerLevel;

		private int _startLevel;

		private int _startXp;

		private int _maxLevel;

		private int _shownLevel;

		private int _animatedXp;

		private readonly TaskTag _animationTag = new TaskTag("xp_bar_animation");

		#endregion

		#region Public

		public void UA(int startLevel, int startXp, Dictionary<int, int> xpPerLevel)
		{
			_startLevel = startLevel;
			_startXp = startXp;
			_xpPerLevel = xpPerLevel;
			_animatedXp = 0;
			_shownLevel = startLevel;
			_maxLevel = _xpPerLevel.Keys.Last();
			ShowGain(0);
			Refresh();
		}

		public void OA(int gainedXp)
		{
			ShowGain(gainedXp);
			TaskManager.GA(_animationTag);
			int fromXp = _animatedXp;
			float duration = UYA.GA.HA.Duration;
			AnimationCurve curve = UYA.GA.HA.AnimationCurve;
			MXF.Z(this, TaskObject.LA(duration, delegate(float progress)
			{
				// Example: from 0 to 300 with the curve at 0.5 gives 150.
				_animatedXp = (int)Mathf.Lerp(fromXp, gainedXp, curve.Evaluate(progress));
				Refresh();
			}), _animationTag);
		}

		#endregion

		#region Main

		private void Refresh()
		{
			int levelsGained = 0;
			int levelXp = _startXp;
			int remainingXp = _animatedXp;
			// Example: start level 3 with 40 XP, requirement 100 at level 3 and 200 at level 4,
			// and 150 animated XP. The first 60 complete level 3, and the remaining 90 become
			// level 4's XP. XP left over at the maximum level is dropped.
			for (int level = _startLevel; level < _maxLevel; level++)
			{
				if (remainingXp == 0)
				{
					break;
				}
				int requiredXp = _xpPerLevel[level];
				int missingXp = requiredXp - levelXp;
				if (remainingXp >= missingXp)
				{
					remainingXp -= missingXp;
					levelXp = 0;
					levelsGained++;
					continue;
				}
				// XP that stays within the start level adds to _startXp; later levels begin from
				// zero.
				levelXp = ((levelsGained == 0) ? _startXp : 0) + remainingXp;
				break;
			}
			int currentLevel = _startLevel + levelsGained;
			// _shownLevel keeps the level-up pulse from replaying on later steps at the same
			// level.
			if (currentLevel > _shownLevel)
			{
				PlayLevelUpAnimation();
			}
			_shownLevel = currentLevel;
			// Requirement for the current level, capped at the maximum, so the map must hold the
			// maximum level's key.
			int levelRequirement = _xpPerLevel[Math.Min(currentLevel, _maxLevel)];
			bool isMaxLevel = currentLevel >= _maxLevel;
			// The first slider keeps the starting XP while no level is finished, or when the one
			// finished level is the maximum; otherwise it is emptied.
			bool passedLevel = levelsGained > 1 || (levelsGained == 1 && !isMaxLevel);
			CA.SetActive(isMaxLevel);
			Z.KI((!isMaxLevel) ? "/" : JQF.WF(new EQF("common.max")));
			I.KI((!isMaxLevel) ? levelXp.ToString("D") : string.Empty);
			KA.KI((!isMaxLevel) ? levelRequirement.ToString("D") : string.Empty);
			IA.gameObject.SetActive(levelsGained > 0);
			IA.KI(JQF.LI(levelsGained, false));
			IA.PF = ((levelsGained <= 0) ? (TextColor)7 : ((TextColor)15));
			FA.PF = ((levelsGained <= 0) ? ((TextColor)0) : ((TextColor)11));
			FA.KI((_startLevel + levelsGained).ToString("D"));
			if (passedLevel)
			{
				JA.value = 0f;
			}
			else
			{
				JA.maxValue = (float)((!isMaxLevel) ? levelRequirement : 1);
				JA.value = (float)((!isMaxLevel) ? _startXp : 1);
			}
			// At the maximum level both sliders show full as 1 of 1.
			EA.maxValue = (float)((!isMaxLevel) ? levelRequirement : 1);
			EA.value = (float)((!isMaxLevel) ? levelXp : 1);
		}

		private void ShowGain(int gainedXp)
		{
			AA.gameObject.SetActive(gainedXp > 0);
			AA.PF = ((gainedXp <= 0) ? (TextColor)7 : ((TextColor)15));
			AA.KI(JQF.LI(gainedXp, false));
		}

		private void PlayLevelUpAnimation()
		{
			UYA.AnimationData animationData = UYA.GA.RA;
			MXF.Z(this, TaskObject.LA(animationData.Duration, delegate(float progress)
			{
				FA.transform.localScale = Vector3.one * (1f + animationData.AnimationCurve.Evaluate(progress));
			}), new TaskTag[0]);
		}

		#endregion
	}
}
