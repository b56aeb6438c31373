/*
 * Tracks a state in two layers: a base confirmed at baseVersion with baseHash, and a queue of
 * unconfirmed operations, each stored with the serialized state after it, so operation i has
 * version baseVersion + i + 1. XA queues operations, and QA folds acknowledged ones into the base
 * and fires callbacks whose versions are now covered. UA replaces everything with new server
 * state, while TA and WA save and restore the whole track as NXF.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace A
{
	public sealed class VTF<TState, TOperation, TResult>
	{
		public delegate int ZTF(TOperation operation);

		private sealed class PendingCallback
		{
			/// <summary>
			/// Set to the track version HA at enqueue time; the callback fires once the results
			/// reach that version.
			/// </summary>
			public int Version;

			public Action<TResult> Callback;
		}

		private readonly VTF<TState, TOperation, TResult>.ZTF hashOperation;

		private int baseVersion;

		private int baseHash;

		private NXF baseProgress;

		private List<TOperation> operations = new List<TOperation>();

		/// <summary>
		/// Runs parallel to operations: snapshots[i] is the state after operations[i].
		/// </summary>
		private List<NXF> snapshots = new List<NXF>();

		private readonly Queue<VTF<TState, TOperation, TResult>.PendingCallback> callbacks = new Queue<VTF<TState, TOperation, TResult>.PendingCallback>();

		public int EA
		{
			get
			{
				return this.baseVersion;
			}
		}

		public int CA
		{
			get
			{
				return this.baseHash;
			}
		}

		public List<TOperation> RA
		{
			get
			{
				return this.operations;
			}
		}

		public int HA
		{
			get
			{
				// The newest version: for example, base 10 with 3 queued operations gives 13.
				return this.baseVersion + this.operations.Count;
			}
		}

		public TState GA
		{
			get
			{
				NXF nxf;
				// The newest state is the last snapshot, or the base when nothing is queued.
				if (this.operations.Count == 0)
				{
					nxf = this.baseProgress;
				}
				else
				{
					nxf = this.snapshots[this.snapshots.Count - 1];
				}
				return JOF.UA<TState>(nxf);
			}
		}

		public bool YA
		{
			get
			{
				return this.operations.Count > 0;
			}
		}

		public bool SA
		{
			get
			{
				return this.callbacks.Count > 0;
			}
		}

		public VTF(VTF<TState, TOperation, TResult>.ZTF hashOperation)
		{
			this.hashOperation = hashOperation;
		}

		public void WA(NXF stored)
		{
			if (stored.KF)
			{
				throw new Exception("No stored progress track. This should not happen anymore!");
			}
			this.baseVersion = (int)stored.WF("baseVersion").SA;
			this.baseHash = (int)stored.WF("baseHash").SA;
			this.baseProgress = stored.WF("baseProgress");
			this.operations = JOF.UA<List<TOperation>>(stored.WF("operations"));
			// A missing snapshot list loads as empty.
			this.snapshots = (stored.WF("snapshots").CA ?? new List<NXF>());
		}

		public NXF TA()
		{
			NXF result = new NXF();
			result.CF("baseProgress", this.baseProgress);
			result.CF("baseVersion", this.baseVersion);
			result.CF("baseHash", this.baseHash);
			result.CF("operations", JOF.DA(this.operations, null));
			result.CF("snapshots", new NXF(this.snapshots));
			return result;
		}

		public void UA(int version, int hash, TState progress)
		{
			this.baseVersion = version;
			this.baseHash = hash;
			this.baseProgress = JOF.DA(progress, null);
			this.operations.Clear();
			this.snapshots.Clear();
			// Pending callbacks are dropped without being called.
			this.OA();
		}

		public void OA()
		{
			this.callbacks.Clear();
		}

		public void XA(TOperation operation, TState progress, Action<TResult> callback = null)
		{
			this.operations.Add(operation);
			this.snapshots.Add(JOF.DA(progress, null));
			if (callback != null)
			{
				this.LA(callback);
			}
		}

		/// <summary>
		/// If no operation was queued since the last acknowledgement, Version equals the base, so
		/// the callback fires with a default result on the next QA, even one with no results.
		/// </summary>
		public void LA(Action<TResult> callback)
		{
			this.callbacks.Enqueue(new VTF<TState, TOperation, TResult>.PendingCallback
			{
				Version = this.HA,
				Callback = callback
			});
		}

		public void QA(List<TResult> results)
		{
			int previousVersion = this.baseVersion;
			int num = results.Count;
			if (num > 0)
			{
				// More results than queued operations throws before any state changes.
				if (num > this.operations.Count)
				{
					throw new Exception(string.Concat(new object[]
					{
						"Asked to skip ",
						num,
						" operations while only ",
						this.operations.Count,
						" in queue"
					}));
				}
				// For example, base 10 with 3 queued and 2 results: the base becomes 12,
				// baseProgress becomes the second snapshot, baseHash becomes hashOperation of the
				// second operation, and one operation remains.
				this.baseVersion += num;
				this.baseHash = this.hashOperation(this.operations[num - 1]);
				this.baseProgress = this.snapshots[num - 1];
				this.operations.RemoveRange(0, num);
				this.snapshots.RemoveRange(0, num);
			}
			// This runs even with no results, so callbacks at already confirmed versions still
			// fire.
			this.CompleteCallbacks(previousVersion, results);
		}

		private void CompleteCallbacks(int previousVersion, List<TResult> results)
		{
			while (this.callbacks.Count > 0)
			{
				VTF<TState, TOperation, TResult>.PendingCallback pending = this.callbacks.Peek();
				// This is the callback's index into results. With previousVersion 10, a callback
				// at version 12 takes results[1]; a negative index gets default, and an index past
				// the results waits.
				int num = pending.Version - (previousVersion + 1);
				if (num >= results.Count)
				{
					break;
				}
				this.callbacks.Dequeue();
				TResult arg = (num < 0) ? default(TResult) : results[num];
				GVN.I<TResult>(pending.Callback, arg);
			}
		}

		public bool NA(int version)
		{
			// Accepts the base through the newest version, inclusive; for example, base 10 with 3
			// snapshots accepts 10 to 13.
			return version >= this.baseVersion && version <= this.baseVersion + this.snapshots.Count;
		}

		public int PA(int version)
		{
			if (version == this.baseVersion)
			{
				return this.baseHash;
			}
			// Other versions map to operations[version - baseVersion - 1], so a version outside
			// NA's range gives an out-of-range index.
			return this.hashOperation(this.operations[version - this.baseVersion - 1]);
		}

		public NXF ZA(int version)
		{
			if (version == this.baseVersion)
			{
				// The base version has no operation, so an empty object stands in for it.
				return new NXF();
			}
			return JOF.DA(this.operations[version - this.baseVersion - 1], null);
		}

		public NXF VA(int version)
		{
			if (version == this.baseVersion)
			{
				return this.baseProgress;
			}
			return this.snapshots[version - this.baseVersion - 1];
		}
	}
}
