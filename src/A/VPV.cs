/*
 * Interface extending NPV that also exposes a second NPV through FV and an int through AV.
 */
namespace A
{
    public interface VPV : NPV
    {
        NPV FV { get; }

        int AV { get; }
    }
}
