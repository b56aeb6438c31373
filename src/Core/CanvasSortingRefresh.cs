/*
 * On Start, nudges the Canvas sorting order up and back down, leaving its value unchanged.
 */
using JetBrains.Annotations;
using UnityEngine;

namespace Core
{
    public sealed class CanvasSortingRefresh : MonoBehaviour
    {
        [UsedImplicitly]
        private void Start()
        {
            var c = GetComponent<Canvas>();
            c.sortingOrder++;
            c.sortingOrder--;
        }
    }
}
