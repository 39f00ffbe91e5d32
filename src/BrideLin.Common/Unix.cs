using System;

namespace BrideLin.Common
{
    public static class Unix
    {
        /// <summary>
        /// Converts a unix time stamp (seconds since 1970-01-01 UTC) to a UTC DateTime.
        /// </summary>
        public static DateTime UnixToDateTime(long seconds)
        {
            // Negative values give times before 1970. Results outside the DateTime range throw.
            return new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).AddSeconds(seconds);
        }
    }
}
