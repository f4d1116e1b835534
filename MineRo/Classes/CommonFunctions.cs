/*
 * Current UTC time in milliseconds since the Unix epoch, with the cast dropping any fraction.
 */
using System;

namespace MineRo.Classes
{
    public static class CommonFunctions
    {
        public static long CurrentTimeMillis()
        {
            return (long)(DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalMilliseconds;
        }
    }
}
