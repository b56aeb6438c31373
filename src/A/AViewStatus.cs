/*
 * Open or closed state of an AView, set by its NC and VC.
 */
namespace A
{
    public enum AViewStatus
    {
        Closed,
        Open,
    }
}
