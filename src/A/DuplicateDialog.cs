namespace A
{
    /// <summary>
    /// The dialog that shows a character's duplicate; IsNew when it was just bought.
    /// </summary>
    public sealed class DuplicateDialog
    {
        public readonly Character Character;
        public readonly bool IsNew;

        public DuplicateDialog(Character character, bool isNew)
        {
            Character = character;
            IsNew = isNew;
        }
    }
}
