/*
 * Delegate in event-handler form, taking a sender object and an LA argument.
 */
namespace A
{
    public delegate void XAN(object sender, LA e);
}
