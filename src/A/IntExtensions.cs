using System.Globalization;

namespace A
{
    public static class IntExtensions
    {
        /// <summary>
        /// The number with its thousands grouped, as in "12,500".
        /// </summary>
        public static string ToHumanRepresentation(this int value)
        {
            return value.ToString("#,0", CultureInfo.InvariantCulture);
        }
    }
}
