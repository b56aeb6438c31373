using System.Collections.Generic;
using GameLogic.Characters;
using GameLogic.Characters.StatusEffects;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace A
{
	/// <summary>
	/// View of one enemy on the battle field: health and mana bars, the turns left before its next
	/// attack, and its floating texts.
	/// </summary>
	public class ZKF : YKF
	{
		[UsedImplicitly, SerializeField]
		protected XKF NA;

		[UsedImplicitly, SerializeField]
		protected RectTransform ZA;

		[UsedImplicitly, SerializeField]
		protected RectTransform PA;

		[UsedImplicitly, SerializeField]
		protected Slider LA;

		[UsedImplicitly, SerializeField]
		protected Behaviour JJ;

		[UsedImplicitly, SerializeField]
		private GameObject attackWarning;

		[UsedImplicitly, SerializeField]
		private GameObject specialReady;

		[UsedImplicitly, SerializeField]
		private RectTransform anchor;

		/// <summary>
		/// Width of one board column on screen.
		/// </summary>
		[UsedImplicitly, SerializeField]
		protected float LF = 100f;

		protected readonly Dictionary<BattleTextType, double> XF = new Dictionary<BattleTextType, double>();

		public TVF EnemyInstance
		{
			get { return (TVF)CharacterInstance; }
		}

		public RectTransform RectTransform
		{
			get { return (RectTransform)transform; }
		}

		public bool Stunned { get; protected set; }

		/// <summary>
		/// Turns left before the next attack, as shown.
		/// </summary>
		public int WF { get; private set; }

		/// <summary>
		/// Turns between two attacks.
		/// </summary>
		public int TR
		{
			get { return EnemyInstance.GI.TurnsToAttackPerMil / 1000; }
		}

		public override RectTransform Anchor
		{
			get { return anchor; }
		}

		public override Color MainColor
		{
			get { return _mainColorTarget.color; }
			set { _mainColorTarget.color = value; }
		}

		public override Color HeroFaceColor
		{
			get { return _heroFaceImage.color; }
			set { _heroFaceImage.color = value; }
		}

		private void Awake()
		{
			ZC();
		}

		public void Setup(TVF enemy, AMF attributes)
		{
			SetupCharacterInstance(enemy, attributes, 0.3f);
			Stunned = false;
			NC();
			VC(enemy.HI);
		}

		protected virtual void ZC()
		{
		}

		protected virtual void VC(int value)
		{
			WF = value;
			LA.value = value;
			VH(value <= 1 && !Stunned);
		}

		protected virtual void NC()
		{
			LA.maxValue = TR;
		}

		/// <summary>
		/// Shows or hides the warning that the enemy attacks at the end of this turn.
		/// </summary>
		public void VH(bool show)
		{
			if (attackWarning != null)
			{
				attackWarning.SetActive(show);
			}
		}

		protected override void QueueText(LKF dtf)
		{
			PC(dtf);
		}

		protected virtual void PC(LKF message)
		{
			base.QueueText(message);
		}

		/// <summary>
		/// Places the view at the enemy's place on the field: the middle of its columns, in units
		/// of LF.
		/// </summary>
		public virtual void MC(TaskTag target, CKF.LBA layout, bool immediate)
		{
			Vector2 position = RectTransform.anchoredPosition;
			position.x = (EnemyInstance.CI / 1000f + EnemyInstance.EI / 2f) * LF;
			RectTransform.anchoredPosition = position;
		}

		protected override void OnManaBecameFull()
		{
			if (specialReady != null)
			{
				specialReady.SetActive(true);
			}
		}

		protected override void OnManaBecameNotFull()
		{
			if (specialReady != null)
			{
				specialReady.SetActive(false);
			}
		}

		public override void HandleEffect(TBF effect)
		{
			if (effect.Z != CharacterInstance)
			{
				return;
			}
			if (effect.SA != HealthEffectType.None || effect.JA)
			{
				ShowHealthChange(effect, effect.IA, true);
			}
			RefreshManaBar(effect);
			if (effect.WA != null)
			{
				foreach (StatusEffectType removed in effect.WA)
				{
					RemoveStatusEffect(removed);
				}
			}
			VC(EnemyInstance.HI);
		}

		public override void ShowHealthChange(LZF change, bool isCrit, bool showText, int healthAtSpawn = -1)
		{
			if (!CheckHealthSpecialActionIndex(change))
			{
				return;
			}
			if (change.JA)
			{
				ShowDodgeView(healthAtSpawn);
				return;
			}
			if (change.EA)
			{
				ShowDeflectView(healthAtSpawn);
			}
			RefreshHurtHealth(change.QA);
			MarkedAsDead = change.QA <= 0;
		}
	}
}
