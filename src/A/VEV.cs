/*
 * Interface where AY returns a VEV and BY takes another VEV instance.
 */
namespace A
{
    public interface VEV
    {
        VEV AY();

        void BY(VEV other);
    }
}
