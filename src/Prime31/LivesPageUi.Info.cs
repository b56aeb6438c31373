namespace Prime31
{
	public sealed partial class LivesPageUi
	{
		/// <summary>
		/// The info and free life buttons show or hide the info text.
		/// </summary>
		private void HandleInfoButtonClicked()
		{
			InfoLabel.gameObject.SetActive(!InfoLabel.gameObject.activeSelf);
		}
	}
}
