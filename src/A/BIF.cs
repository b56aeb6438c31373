using System.Collections;
using System.Collections.Generic;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace A
{
    /// <summary>
    /// Shows what was spent on an upgrade: each spent item's icon flies from its start to the
    /// upgraded unit's icon, one after another. ILI ends the animation at once.
    /// </summary>
    public sealed class BIF : MonoBehaviour
    {
        [UsedImplicitly, SerializeField] private Image _target;
        [UsedImplicitly, SerializeField] private Image _itemTemplate;
        [UsedImplicitly, SerializeField] private float _flightSeconds = 0.4f;

        private TaskObject _task;
        private readonly List<Image> _items = new List<Image>();

        /// <summary>
        /// Starts the animation at the position. With keepTarget the target icon stays shown when
        /// the animation ends; with reverse the icons fly out of the target instead of into it.
        /// </summary>
        public TaskObject FLI(Vector3 position, Sprite target, List<Sprite> sprites, bool keepTarget, bool reverse)
        {
            ILI();
            gameObject.SetActive(true);
            transform.position = position;
            _target.sprite = target;
            _target.gameObject.SetActive(true);
            _task = this.Z(Play(sprites, keepTarget, reverse));
            return _task;
        }

        public void ILI()
        {
            if (_task != null)
            {
                TaskObject task = _task;
                _task = null;
                task.Finish();
            }
            foreach (Image item in _items)
            {
                if (item != null)
                {
                    Destroy(item.gameObject);
                }
            }
            _items.Clear();
            gameObject.SetActive(false);
        }

        private IEnumerator Play(List<Sprite> sprites, bool keepTarget, bool reverse)
        {
            Vector3 targetPosition = _target.rectTransform.position;
            Vector3 startPosition = _itemTemplate.rectTransform.position;
            foreach (Sprite sprite in sprites)
            {
                Image item = Instantiate(_itemTemplate, _itemTemplate.transform.parent);
                item.sprite = sprite;
                item.gameObject.SetActive(true);
                _items.Add(item);
                Vector3 from = reverse ? targetPosition : startPosition;
                Vector3 to = reverse ? startPosition : targetPosition;
                for (float time = 0f; time < _flightSeconds; time += Time.deltaTime)
                {
                    item.rectTransform.position = Vector3.Lerp(from, to, time / _flightSeconds);
                    yield return null;
                }
                _items.Remove(item);
                Destroy(item.gameObject);
            }
            _target.gameObject.SetActive(keepTarget);
            _task = null;
        }
    }
}
