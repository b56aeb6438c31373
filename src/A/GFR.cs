/*
 * Declares three parameterless static methods whose bodies do no work.
 */
namespace A
{
    public static class GFR
    {
        public static void AR()
        {
        }

        public static void RR()
        {
        }

        public static void VR()
        {
        }
    }
}
