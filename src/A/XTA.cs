/*
 * Abstract Service base whose subclasses supply a root GameObject (XMA), a string LA and a flag
 * LMA. It holds a status value, a serialized playlist type exposed through NMA, and a UXA
 * reference WW. QHF and DHF forward to WW, and NHF moves a copy of a root-level component in
 * beside WW's objects. Most other virtual members default to doing nothing or returning false.
 */
using UnityEngine;
using UnityEngine.Serialization;

namespace A
{
	public abstract class XTA : Service
	{
		public HZA.LayoutMode SW;

		[SXF]
		protected UXA WW;

		private LTA status;

		/// <summary>
		/// FormerlySerializedAs lets data saved under the old field name PlaylistType still load
		/// into YW, which otherwise starts as SameAsPrevious.
		/// </summary>
		[FormerlySerializedAs("PlaylistType")]
		[SerializeField]
		private PlaylistType YW = PlaylistType.SameAsPrevious;

		public abstract string LA { get; }

		public abstract GameObject XMA { get; }

		public abstract bool LMA { get; }

		public LTA Status
		{
			get
			{
				return status;
			}
			set
			{
				status = value;
			}
		}

		public virtual PlaylistType NMA
		{
			get
			{
				return YW;
			}
		}

		public virtual bool PMA
		{
			get
			{
				return false;
			}
		}

		public virtual bool HMA
		{
			get
			{
				return false;
			}
		}

		public virtual bool ZMA
		{
			get
			{
				return false;
			}
		}

		/// <summary>
		/// The as cast yields null when the subclass does not implement ZWF.
		/// </summary>
		public virtual ZWF VMA
		{
			get
			{
				return this as ZWF;
			}
		}

		public virtual void GMA()
		{
		}

		public virtual void BMA(bool active)
		{
			// XMA is a GameObject, so this uses Unity's null check and skips destroyed objects as
			// well as missing ones.
			if (XMA != null)
			{
				XMA.SetActive(active);
			}
		}

		public virtual void YMA()
		{
		}

		public virtual void QMA()
		{
		}

		/// <summary>
		/// Both overloads align with TextAnchor.MiddleCenter. This one lets the caller set the
		/// offset and uses GGA.VerticalPosition.Auto; the next one fixes the offset at 0 and takes
		/// the position.
		/// </summary>
		public void QHF(EQF header, EQF body, RectTransform anchor, int offset = 0)
		{
			WW.QHF(header, body, anchor, offset, TextAnchor.MiddleCenter, GGA.VerticalPosition.Auto, null);
		}

		public void QHF(EQF header, EQF body, RectTransform anchor, GGA.VerticalPosition position)
		{
			WW.QHF(header, body, anchor, 0, TextAnchor.MiddleCenter, position, null);
		}

		public void DHF(RefillItemConfig data)
		{
			WW.WUF(data);
		}

		/// <summary>
		/// Only acts on a component whose transform has no parent. It calls KHJ, instantiates a
		/// copy of the component's GameObject, and points the ref at the copy's T. It then parents
		/// the copy under WW.MHF's parent, keeping local position, rotation and scale. The original
		/// object is left where it was.
		/// </summary>
		protected void NHF<T>(ref T component) where T : MonoBehaviour
		{
			if (component.transform.parent != null)
			{
				return;
			}
			KHJ();
			GameObject copy = Object.Instantiate(component.gameObject);
			component = copy.GetComponent<T>();
			Transform target = component.transform;
			Transform reference = WW.MHF.transform;
			target.SetParent(reference.parent, false);
			// When LMA is true the copy takes MHF's index, so it sits just before MHF and pushes
			// MHF one place later; otherwise it takes WW.SWF's index.
			int siblingIndex = LMA ? reference.GetSiblingIndex() : WW.SWF.GetSiblingIndex();
			target.SetSiblingIndex(siblingIndex);
		}

		public virtual bool DMA()
		{
			return false;
		}
	}
}
