/*
 * Fills a slot with an avatar sprite, its position number and a name, then activates the slot's
 * game object.
 */
using UnityEngine;
using UnityEngine.UI;

namespace A
    {
    public sealed class MNA : MonoBehaviour
        {
        public Image avatarImage;
        public LocalizedText levelT;
        public LocalizedText nameT;

        public void InitSlot(int position, string name, Sprite sprite)
            {
            avatarImage.sprite = sprite;

            levelT.Text = position.ToString();
            nameT.Text = name;
            gameObject.SetActive(true);
            }
        }
    }
