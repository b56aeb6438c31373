/*
 * A player's lives: the count and whether it is full, refill and daily cash actions, and events
 * for count changes and refills.
 */
using System;

namespace Prime31
{
	public interface IPlayerLives
	{
		int LifeCount { get; }

		bool IsFull { get; }

		event Action OnLifeCountChange;

		event Action OnLivesRefill;

		bool HasFullLives();

		void RefillLives();

		void CollectDailyCash(bool doubled);
	}
}
