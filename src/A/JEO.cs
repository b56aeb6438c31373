/*
 * Stores a highlight flag and shows or hides the header object to match.
 */
using UnityEngine;

namespace A
{
	public sealed class JEO : MonoBehaviour
	{
		public GameObject headerVisual;
		public bool doShowValue;
	
		public void SetHighlighted(bool isHighlighted)
		{
			doShowValue = isHighlighted;
			headerVisual.SetActive(doShowValue);
		}
	}
}
