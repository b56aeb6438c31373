/*
 * Builds duplicate dialogs, passing the character and the new flag straight through.
 */
namespace A
{
    public static class DialogManager
    {
        public static DuplicateDialog NewDuplicateDialog(Character character, bool isNew)
        {
            return new DuplicateDialog(character, isNew);
        }
    }
}
