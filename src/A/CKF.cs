using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using GameLogic.Battle;
using GameUI.View.Battle;
using JetBrains.Annotations;
using UnityEngine;

namespace A
{
	/// <summary>
	/// The battle field view: the 7x5 board of tiles and the enemy views. It keeps its own copy of
	/// the board, changed by the same swaps, drops and refills the logic reports, and turns the
	/// player's drags and taps into moves on the battle screen. The routines it returns are
	/// played one after another by the screen.
	/// </summary>
	public sealed class CKF : MonoBehaviour, HeroTileController
	{
		/// <summary>
		/// How the enemies of a wave are laid out.
		/// </summary>
		public enum LBA
		{
			Wave,
			Boss
		}

		[UsedImplicitly, SerializeField] private HeroTile tilePrefab;
		[UsedImplicitly, SerializeField] private RectTransform boardParent;
		[UsedImplicitly, SerializeField] private float tileSize = 100f;
		[UsedImplicitly, SerializeField] private List<Sprite> elementSprites;
		[UsedImplicitly, SerializeField] private Material tileMaterial;
		[UsedImplicitly, SerializeField] private Color specialColor = Color.white;
		[UsedImplicitly, SerializeField] private ZKF enemyPrefab;
		[UsedImplicitly, SerializeField] private ZKF bossPrefab;
		[UsedImplicitly, SerializeField] private RectTransform enemiesParent;
		[UsedImplicitly, SerializeField] private List<XHA> heroAnchors;
		[UsedImplicitly, SerializeField] private RectTransform itemButton;
		[UsedImplicitly, SerializeField] private RectTransform elementBar;
		[UsedImplicitly, SerializeField] private RectTransform pointer;
		[UsedImplicitly, SerializeField] private float stepDuration = 0.25f;

		private readonly YVF[,] board = new YVF[7, 5];
		private readonly HeroTile[,] tiles = new HeroTile[7, 5];
		private readonly List<ZKF> enemyViews = new List<ZKF>();
		private readonly TaskTag layoutTag = new TaskTag("BattleLayout");
		private Battle screen;
		private bool inputEnabled;
		private bool playing;
		private RVF aimedEnemy;
		private int pointedHero = -1;
		private Action onPointedHero;
		private bool pointingTile;
		private NUF pointedTile;
		private Action onPointedTile;

		public RectTransform XGI
		{
			get { return itemButton; }
		}

		public RectTransform OGI
		{
			get { return elementBar; }
		}

		public bool UserInputEnabled
		{
			get { return inputEnabled && !playing; }
		}

		public void ECF(Battle battle)
		{
			screen = battle;
			// A tap on a hero's card casts that hero's special.
			for (int i = 0; i < heroAnchors.Count; i++)
			{
				int hero = i;
				heroAnchors[i].LF = () => SelectHero(hero);
			}
		}

		/// <summary>
		/// Puts every tile back on its cell when the screen comes back to the front.
		/// </summary>
		public void PGI()
		{
			for (int x = 0; x < 7; x++)
			{
				for (int y = 0; y < 5; y++)
				{
					if (tiles[x, y] != null)
					{
						PlaceTile(tiles[x, y], new NUF(x, y));
					}
				}
			}
		}

		/// <summary>
		/// Stops the playback and clears every pointer.
		/// </summary>
		public void CRI()
		{
			StopAllCoroutines();
			playing = false;
			inputEnabled = false;
			HidePointer();
		}

		/// <summary>
		/// After the player chose to continue a lost battle.
		/// </summary>
		public void ORI()
		{
			HidePointer();
			inputEnabled = false;
		}

		public void SKF(List<YVF> elements, List<NUF> positions)
		{
			for (int i = 0; i < positions.Count; i++)
			{
				SetCell(positions[i], elements[i]);
			}
		}

		public IEnumerator YKF(List<TVF> enemies)
		{
			foreach (ZKF view in enemyViews)
			{
				Destroy(view.gameObject);
			}
			enemyViews.Clear();
			aimedEnemy = null;
			bool boss = enemies.Count == 1 && enemies[0].EI > 1;
			foreach (TVF enemy in enemies)
			{
				ZKF view = Instantiate(boss && bossPrefab != null ? bossPrefab : enemyPrefab, enemiesParent, false);
				view.Setup(enemy, screen.World.PA.CharacterLevelUp);
				view.MC(layoutTag, boss ? LBA.Boss : LBA.Wave, true);
				enemyViews.Add(view);
			}
			yield return new WaitForSeconds(stepDuration);
		}

		public IEnumerator WKF(NUF first, NUF second, bool back)
		{
			SwapCells(first, second);
			yield return new WaitForSeconds(stepDuration);
		}

		public IEnumerator TKF(List<JVF> matches, int cascade, int combo)
		{
			foreach (JVF match in matches)
			{
				foreach (NUF position in match.I)
				{
					HeroTile tile = tiles[position.I, position.Z];
					if (tile != null)
					{
						tile.SetScale(0f);
					}
				}
			}
			yield return new WaitForSeconds(stepDuration);
		}

		public IEnumerator UKF(IList<DBF> troops)
		{
			foreach (DBF troop in troops)
			{
				foreach (NBF hit in troop.KA)
				{
					ShowOnEnemy(hit);
				}
			}
			yield return new WaitForSeconds(stepDuration);
		}

		/// <summary>
		/// Applies a drop the way the logic made it: each move either brings down the cell above
		/// or, when its source made a special tile, places that special; then the new elements fill
		/// the top.
		/// </summary>
		public IEnumerator OKF(List<NUF> movedFrom, List<NUF> movedTo, List<YVF> newElements, List<NUF> newPositions, IList<YVF> specialElements, IList<NUF> specialPositions)
		{
			int special = 0;
			for (int i = 0; i < movedFrom.Count; i++)
			{
				if (special < specialPositions.Count && specialPositions[special].I == movedFrom[i].I && specialPositions[special].Z == movedFrom[i].Z)
				{
					SetCell(movedTo[i], specialElements[special]);
					special++;
				}
				else
				{
					SwapCells(movedFrom[i], movedTo[i]);
				}
			}
			for (int i = 0; i < newPositions.Count; i++)
			{
				SetCell(newPositions[i], newElements[i]);
			}
			yield return new WaitForSeconds(stepDuration);
		}

		public IEnumerator XKF(List<NUF> first, List<NUF> second)
		{
			for (int i = 0; i < first.Count; i++)
			{
				SwapCells(first[i], second[i]);
			}
			yield return new WaitForSeconds(stepDuration);
		}

		public IEnumerator LKF(List<TVF> enemies, List<WVF> attacks)
		{
			foreach (WVF attack in attacks)
			{
				ZKF view = ViewOf(attack.YA);
				if (view != null)
				{
					view.ShowAttackView();
				}
				yield return new WaitForSeconds(stepDuration);
			}
			foreach (ZKF view in enemyViews)
			{
				view.HandleEffect(new TBF(0, view.CharacterInstance, GameLogic.Characters.HealthEffectType.None, 0, 0, false));
			}
		}

		public IEnumerator QKF(string itemId, int amountLeft, IList<TBF> effects)
		{
			ShowEffects(effects);
			foreach (TBF effect in effects)
			{
				if (!effect.Z.MA && effect.Z.Index == pointedHero)
				{
					CallPointedHero();
				}
			}
			yield return new WaitForSeconds(stepDuration);
		}

		public IEnumerator DKF(UVF hero, IList<TBF> effects)
		{
			if (hero.Index == pointedHero)
			{
				CallPointedHero();
			}
			ShowEffects(effects);
			yield return new WaitForSeconds(stepDuration);
		}

		public IEnumerator NKF(TVF enemy, IList<TBF> effects)
		{
			ZKF view = ViewOf(enemy);
			if (view != null)
			{
				view.ShowAttackView();
			}
			ShowEffects(effects);
			yield return new WaitForSeconds(stepDuration);
		}

		public IEnumerator PKF(List<TBF> effects, List<UBF> removed)
		{
			ShowEffects(effects);
			foreach (UBF entry in removed)
			{
				ZKF view = ViewOf(entry.I);
				if (view != null)
				{
					view.RemoveStatusEffect(entry.Z);
				}
			}
			yield return new WaitForSeconds(stepDuration);
		}

		public IEnumerator ZKF(IEnumerable<TBF> revived)
		{
			ShowEffects(revived);
			yield return new WaitForSeconds(stepDuration);
		}

		public IEnumerator VKF()
		{
			inputEnabled = true;
			// A tap on an enemy aims the specials at it.
			foreach (ZKF view in enemyViews)
			{
				view.ShowSpectatedView(false, null, () => aimedEnemy = view.CharacterInstance);
			}
			// The turn shows the battle's tutorial step that is due, if any.
			screen.ShowSpecificTutorialStep();
			yield break;
		}

		public IEnumerator TQ()
		{
			inputEnabled = false;
			HidePointer();
			yield return new WaitForSeconds(stepDuration);
			// A PvP battle's result goes to the game state (and the server) here; the other
			// battles hand theirs over in EndBattle.
			screen.SubmitPvpResult();
			screen.EndBattle();
		}

		/// <summary>
		/// The whole party fell: input stops and the field holds for a moment.
		/// </summary>
		public IEnumerator CWI()
		{
			inputEnabled = false;
			yield return new WaitForSeconds(stepDuration * 4f);
		}

		/// <summary>
		/// Waits until the queued playback has shown everything and the board takes input again.
		/// </summary>
		public IEnumerator SWI()
		{
			while (!inputEnabled)
			{
				yield return null;
			}
		}

		/// <summary>
		/// Enemies a special may target, the living ones.
		/// </summary>
		public List<ZKF> BGI()
		{
			List<ZKF> result = new List<ZKF>();
			foreach (ZKF view in enemyViews)
			{
				if (view.Alive)
				{
					result.Add(view);
				}
			}
			return result;
		}

		/// <summary>
		/// Points at a hero card; done runs when that hero casts its special.
		/// </summary>
		public void DYI(int heroIndex, Action done)
		{
			PointAt(heroAnchors[heroIndex].ZFF);
			pointedHero = heroIndex;
			onPointedHero = done;
		}

		/// <summary>
		/// Points at a hero card; done runs when an item is used on that hero.
		/// </summary>
		public void NYI(int heroIndex, Action done)
		{
			DYI(heroIndex, done);
		}

		/// <summary>
		/// Points the hand at the tile to drag, toward the tile it should go to.
		/// </summary>
		public void AHI(NUF from, NUF to, HandOrientation orientation, EQF message)
		{
			HeroTile tile = tiles[from.I, from.Z];
			PointAt(tile.RectTransform);
			Vector3 scale = pointer.localScale;
			scale.x = Mathf.Abs(scale.x) * (orientation == HandOrientation.Left ? -1f : 1f);
			pointer.localScale = scale;
		}

		/// <summary>
		/// Points an arrow at one tile; tapped runs when the player taps it.
		/// </summary>
		public void QYI(NUF position, ArrowPosition arrow, Action tapped, EQF message)
		{
			PointAt(tiles[position.I, position.Z].RectTransform);
			pointingTile = true;
			pointedTile = position;
			onPointedTile = tapped;
		}

		/// <summary>
		/// The board as the view holds it, for the state dump.
		/// </summary>
		public string UWI()
		{
			StringBuilder builder = new StringBuilder("View board:\n");
			for (int y = 4; y >= 0; y--)
			{
				for (int x = 0; x < 7; x++)
				{
					YVF element = board[x, y];
					builder.Append(element == null ? " . " : " " + element.I.ToString()[0] + (element.Z == YVF.SpecialType.None ? " " : "*"));
				}
				builder.AppendLine();
			}
			return builder.ToString();
		}

		public void Swap(NUF id, NUF direction)
		{
			NUF target = new NUF(id.I + direction.I, id.Z + direction.Z);
			if (target.I < 0 || target.I >= 7 || target.Z < 0 || target.Z >= 5)
			{
				return;
			}
			if (screen.IsMoveBlockedByTutorial(id, direction))
			{
				return;
			}
			HidePointer();
			inputEnabled = false;
			screen.FinishedUpdatingUI(id, target);
		}

		public void SelectTile(NUF id)
		{
			if (pointingTile && pointedTile.I == id.I && pointedTile.Z == id.Z)
			{
				Action tapped = onPointedTile;
				HidePointer();
				GVN.I(tapped);
				return;
			}
			if (board[id.I, id.Z].Z == YVF.SpecialType.None)
			{
				return;
			}
			inputEnabled = false;
			screen.SelectElement(id);
		}

		/// <summary>
		/// Only a living hero whose special is ready casts, at the enemy the player aimed at if
		/// any; the board waits for the cast to play.
		/// </summary>
		public void SelectHero(int heroIndex)
		{
			if (!UserInputEnabled || heroIndex >= screen.Heroes.Count || !screen.Heroes[heroIndex].YF)
			{
				return;
			}
			HidePointer();
			inputEnabled = false;
			if (aimedEnemy != null)
			{
				screen.SelectEnemy(screen.Heroes[heroIndex], aimedEnemy.Index);
				return;
			}
			screen.SelectHero(heroIndex);
		}

		private void SetCell(NUF position, YVF element)
		{
			board[position.I, position.Z] = element;
			HeroTile tile = tiles[position.I, position.Z];
			if (tile == null)
			{
				tile = Instantiate(tilePrefab, boardParent, false);
				tiles[position.I, position.Z] = tile;
			}
			tile.Init(this, elementSprites[(int)element.I], position, tileMaterial, element.I, element.Z, specialColor);
			PlaceTile(tile, position);
		}

		private void SwapCells(NUF first, NUF second)
		{
			YVF element = board[first.I, first.Z];
			board[first.I, first.Z] = board[second.I, second.Z];
			board[second.I, second.Z] = element;
			HeroTile tile = tiles[first.I, first.Z];
			tiles[first.I, first.Z] = tiles[second.I, second.Z];
			tiles[second.I, second.Z] = tile;
			if (tiles[first.I, first.Z] != null)
			{
				tiles[first.I, first.Z].SetId(first);
				PlaceTile(tiles[first.I, first.Z], first);
			}
			if (tiles[second.I, second.Z] != null)
			{
				tiles[second.I, second.Z].SetId(second);
				PlaceTile(tiles[second.I, second.Z], second);
			}
		}

		private void PlaceTile(HeroTile tile, NUF position)
		{
			tile.SetScale(1f);
			((RectTransform)tile.transform).anchoredPosition = new Vector2((position.I + 0.5f) * tileSize, (position.Z + 0.5f) * tileSize);
		}

		private ZKF ViewOf(RVF character)
		{
			foreach (ZKF view in enemyViews)
			{
				if (view.CharacterInstance == character)
				{
					return view;
				}
			}
			return null;
		}

		private void ShowOnEnemy(LZF change)
		{
			ZKF view = ViewOf(change.Z);
			if (view != null)
			{
				view.ShowHealthChange(change, change.IA, true);
			}
		}

		private void ShowEffects(IEnumerable<TBF> effects)
		{
			foreach (TBF effect in effects)
			{
				ZKF view = ViewOf(effect.Z);
				if (view != null)
				{
					view.HandleEffect(effect);
				}
			}
		}

		private void PointAt(RectTransform target)
		{
			pointer.gameObject.SetActive(true);
			pointer.position = target.position;
		}

		private void CallPointedHero()
		{
			Action done = onPointedHero;
			pointedHero = -1;
			onPointedHero = null;
			HidePointer();
			GVN.I(done);
		}

		private void HidePointer()
		{
			if (pointer != null)
			{
				pointer.gameObject.SetActive(false);
			}
			pointingTile = false;
			onPointedTile = null;
		}
	}
}
