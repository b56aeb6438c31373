/*
 * Delegate taking a hub, a method name and any number of object arguments.
 */
namespace A
{
    public delegate void YIN(XHV hub, string method, params object[] args);
}
