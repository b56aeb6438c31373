using System;
using System.Globalization;

namespace Pellevex
{
    public static class FormatUtils
    {
        /// <summary>
        /// Minutes and seconds, with hours in front from one hour on: 125 s gives "02:05", 3725 s
        /// gives "01:02:05".
        /// </summary>
        public static string FormatTime(double seconds)
        {
            TimeSpan time = TimeSpan.FromSeconds(Math.Floor(seconds));
            if (time.TotalHours >= 1d)
                return string.Format("{0:D2}:{1:D2}:{2:D2}", (int)time.TotalHours, time.Minutes, time.Seconds);
            return string.Format("{0:D2}:{1:D2}", time.Minutes, time.Seconds);
        }

        /// <summary>
        /// The time in its largest whole unit, e.g. 3 days, 1 hour, 5 minutes, 1 second.
        /// </summary>
        public static string FormatElapsedTimeWithPlural(double seconds)
        {
            TimeSpan time = TimeSpan.FromSeconds(Math.Floor(seconds));
            if (time.Days > 0)
                return WithPlural(time.Days, "day");
            if (time.Hours > 0)
                return WithPlural(time.Hours, "hour");
            if (time.Minutes > 0)
                return WithPlural(time.Minutes, "minute");
            return WithPlural(time.Seconds, "second");
        }

        /// <summary>
        /// Two decimals, e.g. 4.5 gives "4.50".
        /// </summary>
        public static string FormatMoney(double amount)
        {
            return amount.ToString("0.00", CultureInfo.InvariantCulture);
        }

        private static string WithPlural(int count, string unit)
        {
            return count + " " + unit + (count == 1 ? string.Empty : "s");
        }
    }
}
