namespace A
{
    public struct WJV
    {
        /// <summary>
        /// Pairs a Unity Sprite with a PZV value in one struct.
        /// </summary>
        public UnityEngine.Sprite I;

        public PZV Z;
    }
}
