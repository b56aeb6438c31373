/*
 * Static class with two parameterless methods, ER and TR, returning nothing.
 */
namespace A
{
    public static class VFR
    {
        public static void ER()
        {
        }

        public static void TR()
        {
        }
    }
}
