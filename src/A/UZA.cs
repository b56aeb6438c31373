/*
 * Shows one chat message as a channel icon and a single line of text, or clears the item to an
 * empty line with the icon hidden.
 */
using System.Text;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;

namespace A
{
	public sealed class UZA : MonoBehaviour
	{
		[JetBrains.Annotations.UsedImplicitly]
		[UnityEngine.SerializeField]
		private Image AVATAR;
		[SerializeField]
		[UsedImplicitly]
		private AYA _MESSAGE;

		public void KA(OFF message)
		{
			AVATAR.sprite = HHA.FA(message.I == ChatChannel.Alliance ? IconType.AllianceChat : IconType.GlobalChat);
			AVATAR.enabled = true;
			_MESSAGE.KI(FormatMessage(message));
		}

		public void AA()
		{
			AVATAR.enabled = false;
			_MESSAGE.KI(string.Empty);
		}

		private string FormatMessage(OFF message)
		{
			var builder = new StringBuilder();
			// The sender is bracketed and followed by a space before colouring.
			var sender = "[" + message.FA + "] ";
			// System senders are coloured yellow and everyone else cyan.
			builder.Append(JQF.GI(sender, message.Z == ChatMessageType.System ? Color.yellow : Color.cyan));
			// Carriage returns and line feeds become spaces, so the entry stays on one line.
			builder.Append(JQF.WF(message.EA).Replace('\r', ' ').Replace('\n', ' '));
			return builder.ToString();
		}
	}
}
