/*
 * Builds a readable English duration from a TimeSpan, joining day, hour, minute and second counts
 * with spaces, pluralising each and skipping units that are zero.
 */
using System;
using System.Collections.Generic;

namespace BrideLin.Common
{
    public static class Text
    {
        /// <summary>
        /// Returns a readable duration such as "1 day 2 hours 5 minutes 3 seconds".
        /// </summary>
        public static string GetDurationText(TimeSpan duration)
        {
            List<string> parts = new List<string>();
            addDurationPart(parts, duration.Days, "day");
            addDurationPart(parts, duration.Hours, "hour");
            addDurationPart(parts, duration.Minutes, "minute");
            // Seconds are also written when no other part was added, so TimeSpan.Zero gives "0
            // seconds"; 90 seconds gives "1 minute 30 seconds".
            if (duration.Seconds > 0 || parts.Count == 0)
                parts.Add(duration.Seconds + (duration.Seconds == 1 ? " second" : " seconds"));
            return string.Join(" ", parts.ToArray());
        }

        private static void addDurationPart(List<string> parts, int value, string unit)
        {
            if (value > 0)
                parts.Add(value + " " + unit + (value == 1 ? "" : "s"));
        }
    }
}
