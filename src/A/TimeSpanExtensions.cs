using System;

namespace A
{
    public static class TimeSpanExtensions
    {
        /// <summary>
        /// Hours, minutes and seconds, as in "1:05:09"; minutes and seconds below an hour.
        /// </summary>
        public static string ToTimeRepresentation(this TimeSpan time)
        {
            return time.ToString(time.TotalHours >= 1 ? @"h\:mm\:ss" : @"m\:ss");
        }
    }
}
