/*
 * The chat channel values: None, Global and Alliance.
 */
namespace A
{
    public enum ChatChannel
    {
        None,
        Global,
        Alliance
    }
}
