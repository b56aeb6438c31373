/*
 * Shows gem, food and iron amounts as the ALA manager's stored values minus the sum of each
 * resource's reserve list. JA, EA and CA add a reservation and return its slot index, AA, FA and
 * IA overwrite a slot, and RA drops them all. Each change passes the matching handler to GVN.I
 * with a new event holding the change in reserved sum and the new visible amount. Updates from the
 * manager are passed on with the reserved sum subtracted from their Z.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using A;

[Serializable]
public class VisibleProgress {
	private ALA _progressManager;
	private Action<GemsChangedEvent> OnGemsChanged;
	private Action<ENF> OnFoodChanged;
	private Action<IronChangedEvent> OnIronChanged;
	private List<int> _gemReserves = new List<int>();
	private List<int> _ironReserves = new List<int>();
	private List<int> _foodReserves = new List<int>();

	public VisibleProgress(ALA progressManager) {
		_progressManager = progressManager;
		_progressManager.UL += OnGemsUpdated;
		_progressManager.OL += OnFoodUpdated;
		_progressManager.XL += OnIronUpdated;
	}

	/// <summary>
	/// Synchronized accessors lock the instance, so two threads adding handlers at once do not lose
	/// either one.
	/// </summary>
	public event Action<GemsChangedEvent> I {
		[MethodImpl(MethodImplOptions.Synchronized)]
		add { OnGemsChanged += value; }
		[MethodImpl(MethodImplOptions.Synchronized)]
		remove { OnGemsChanged -= value; }
	}

	public event Action<ENF> Z {
		[MethodImpl(MethodImplOptions.Synchronized)]
		add { OnFoodChanged += value; }
		[MethodImpl(MethodImplOptions.Synchronized)]
		remove { OnFoodChanged -= value; }
	}

	public event Action<IronChangedEvent> KA {
		[MethodImpl(MethodImplOptions.Synchronized)]
		add { OnIronChanged += value; }
		[MethodImpl(MethodImplOptions.Synchronized)]
		remove { OnIronChanged -= value; }
	}

	public int Gems {
		get { return _progressManager.RXF.Gems - _gemReserves.Sum(); }
	}

	public int Food {
		get { return _progressManager.RXF.Food - _foodReserves.Sum(); }
	}

	public int Iron {
		get { return _progressManager.RXF.Iron - _ironReserves.Sum(); }
	}

	/// <summary>
	/// An index past the end is ignored, but a negative index makes the list throw. The event's
	/// delta is old sum minus new sum: replacing a reserve of 30 with 10 reports +20.
	/// </summary>
	public void AA(int index, int amount) {
		if (index >= _gemReserves.Count) {
			return;
		}
		int previous = _gemReserves.Sum();
		_gemReserves[index] = amount;
		GVN.I<GemsChangedEvent>(OnGemsChanged, new GemsChangedEvent(previous - _gemReserves.Sum(), Gems));
	}

	public void FA(int index, int amount) {
		if (index >= _foodReserves.Count) {
			return;
		}
		int previous = _foodReserves.Sum();
		_foodReserves[index] = amount;
		GVN.I<ENF>(OnFoodChanged, new ENF(previous - _foodReserves.Sum(), Food));
	}

	public void IA(int index, int amount) {
		if (index >= _ironReserves.Count) {
			return;
		}
		int previous = _ironReserves.Sum();
		_ironReserves[index] = amount;
		GVN.I<IronChangedEvent>(OnIronChanged, new IronChangedEvent(previous - _ironReserves.Sum(), Iron));
	}

	/// <summary>
	/// Reserving lowers the visible gems, so adding 25 reports a delta of -25. The returned index
	/// is valid only until RA clears the list.
	/// </summary>
	public int JA(int amount) {
		int previous = _gemReserves.Sum();
		_gemReserves.Add(amount);
		GVN.I<GemsChangedEvent>(OnGemsChanged, new GemsChangedEvent(previous - _gemReserves.Sum(), Gems));
		return _gemReserves.Count - 1;
	}

	public int EA(int amount) {
		int previous = _foodReserves.Sum();
		_foodReserves.Add(amount);
		GVN.I<ENF>(OnFoodChanged, new ENF(previous - _foodReserves.Sum(), Food));
		return _foodReserves.Count - 1;
	}

	public int CA(int amount) {
		int previous = _ironReserves.Sum();
		_ironReserves.Add(amount);
		GVN.I<IronChangedEvent>(OnIronChanged, new IronChangedEvent(previous - _ironReserves.Sum(), Iron));
		return _ironReserves.Count - 1;
	}

	/// <summary>
	/// Sums are taken before clearing, so each event reports the whole released amount as a
	/// positive delta.
	/// </summary>
	public void RA() {
		int gems = _gemReserves.Sum();
		int food = _foodReserves.Sum();
		int iron = _ironReserves.Sum();
		_gemReserves.Clear();
		_foodReserves.Clear();
		_ironReserves.Clear();
		GVN.I<GemsChangedEvent>(OnGemsChanged, new GemsChangedEvent(gems, Gems));
		GVN.I<ENF>(OnFoodChanged, new ENF(food, Food));
		GVN.I<IronChangedEvent>(OnIronChanged, new IronChangedEvent(iron, Iron));
	}

	private void OnGemsUpdated(GemsChangedEvent change) {
		GVN.I<GemsChangedEvent>(OnGemsChanged, new GemsChangedEvent(change.I, change.Z - _gemReserves.Sum()));
	}

	private void OnFoodUpdated(ENF change) {
		GVN.I<ENF>(OnFoodChanged, new ENF(change.I, change.Z - _foodReserves.Sum()));
	}

	private void OnIronUpdated(IronChangedEvent change) {
		GVN.I<IronChangedEvent>(OnIronChanged, new IronChangedEvent(change.I, change.Z - _ironReserves.Sum()));
	}
}
