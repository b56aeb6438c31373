/*
 * Scrolls a text rect by SPEED each second and snaps it back to y = 0 once its anchored y reaches
 * _MINY, so the scroll repeats.
 */
using JetBrains.Annotations;
using UnityEngine;

namespace A
{
	public sealed class NZA : MonoBehaviour
	{
		[UsedImplicitly]
		[SerializeField]
		private float SPEED = -10f;
		[UsedImplicitly]
		[SerializeField]
		private RectTransform _TEXTRT;
		private float _MINY;

		[UsedImplicitly]
		private void Awake()
		{
			// Own height minus text height. For example, heights 200 and 500 give -300.
			_MINY = GetComponent<RectTransform>().sizeDelta.y - _TEXTRT.sizeDelta.y;
		}

		[UsedImplicitly]
		private void Update()
		{
			_TEXTRT.Translate(new Vector3(0, SPEED * Time.deltaTime, 0));
			if (_TEXTRT.anchoredPosition.y <= _MINY)
			{
				_TEXTRT.anchoredPosition = new Vector2(_TEXTRT.anchoredPosition.x, 0f);
			}
		}
	}
}
