/*
 * Shows a given sprite by assigning it to the serialized Image.
 */
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace A
{
	public sealed class CAF : MonoBehaviour
	{
		[SerializeField]
		private Image image;
		public void Z(Sprite sprite)
		{
			this.image.sprite = sprite;
		}
	}
}
