/*
 * Three dialog kinds; Normal comes first, so it is the default.
 */
namespace A
{
    public enum DialogType
    {
        Normal,
        DecisionNeeded,
        Choice,
    }
}
