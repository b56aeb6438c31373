/*
 * Delegate type for callbacks that take a hub, its original message and an error.
 */
namespace A
{
    public delegate void RIN(XHV hub, GHV originalMessage, NQV error);
}
