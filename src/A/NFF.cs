/*
 * A selectable avatar button: cc sets its sprite, Id, click action and account, and KXI shows the
 * FSA marker only when this avatar matches the given Id, or the account's avatar if no Id is
 * given.
 */
#region using

using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

#endregion

namespace A
{
    public sealed class NFF : XHA
    {
        [UsedImplicitly, SerializeField]
        private Button SF;

        [UsedImplicitly, SerializeField]
        private Image MGA;

        [UsedImplicitly, SerializeField]
        private GameObject FSA;

        private ALA account;

        private string avatarId;

        protected override Button Button
        {
            get
            {
                return SF;
            }
        }

        public void cc(ITA.AvatarClientData avatar, ALA playerAccount, System.Action onClick)
        {
            MGA.sprite = avatar.I();
            avatarId = avatar.Id;
            LF = onClick;
            account = playerAccount;
            KXI();
        }

        /// <summary>
        /// An empty or null argument falls back to the account's stored avatar Id.
        /// </summary>
        public void KXI(string selectedAvatarId = "")
        {
            var currentAvatarId = string.IsNullOrEmpty(selectedAvatarId) ? account.RXF.QA.AvatarId : selectedAvatarId;
            var isSelected = avatarId == currentAvatarId;
            FSA.SetActive(isSelected);
        }
    }
}
