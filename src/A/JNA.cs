/*
 * Renders one tournament list row from TournamentItemListData. It fills the position, prize, name
 * and level, and takes the avatar from the characters catalog through ServiceLocator. Row height
 * 100 and spacing 14 are fixed. The button colours depend on whether the entry is owned.
 */
using UnityEngine;
using UnityEngine.UI;

namespace A
    {
    public sealed class JNA : MonoBehaviour, IListRendererRenderer<TournamentItemListData>
        {
        public LocalizedText levelT;
        public LocalizedText prizeT;
        public LocalizedText nameT;
        public Image avatarImage;
        public LocalizedText rankT;
        public ButtonColorData btnData;

        private float scaleDuration;

        public Color ownedButtonColor;
        public Color ownedButtonTextColor;
        public Color unownedButtonColor;
        public Color unownedButtonTextColor;

        private int _minSize;
        private int _maxSize;

        /// <summary>
        /// Nothing in this class assigns MinSize, MaxSize or ScaleDuration, and their backing
        /// fields are private, so they read 0.
        /// </summary>
        public int MinSize
            {
            get { return _minSize; }
            private set { _minSize = value; }
            }

        public int MaxSize
            {
            get { return _maxSize; }
            private set { _maxSize = value; }
            }

        public int Height => 100;

        public int Spacing => 14;

        public float ScaleDuration { get => scaleDuration; private set => scaleDuration = value; }

        public void uiRender(TournamentItemListData listData)
            {
            levelT.Text = listData.position.ToString();
            prizeT.Text = listData.prize;
            nameT.Text = listData.name.ToString();
            avatarImage.sprite = ServiceLocator.Get<ResourcesProvider>().resourcesState.CharactersCatalog.GetCharacter(listData.characterLogicData.Code)
                .GetCharacterSprite(listData.characterLogicData.Unlocked);
            rankT.Text = listData.level.ToString();

            // Both branches set both colours, so a reused row never keeps colours left from
            // earlier data.
            if (listData.owned)
                {
                btnData.color = ownedButtonColor;
                btnData.TextColorOverride = ownedButtonTextColor;
                }
            else
                {
                btnData.color = unownedButtonColor;
                btnData.TextColorOverride = unownedButtonTextColor;
                }
            }

        /// <summary>
        /// Leaves the row unchanged for any factor; BeforeScaleStarted likewise does nothing.
        /// </summary>
        public void Scale(float factor)
            {
            }

        public void BeforeScaleStarted()
            {
            }
        }
    }
