using System;

namespace SYRIVO.GameShared
{
    /// <summary>
    /// Epoch time (UTC) and the countdown texts of the UI.
    /// </summary>
    public static class TimeUtility
    {
        private static readonly DateTime Epoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        public static long EpochSeconds()
        {
            return EpochSeconds(DateTime.UtcNow);
        }

        /// <summary>
        /// A time whose kind is not Local is taken as UTC.
        /// </summary>
        public static long EpochSeconds(DateTime time)
        {
            if (time.Kind == DateTimeKind.Local)
            {
                time = time.ToUniversalTime();
            }
            return (long)(time - Epoch).TotalSeconds;
        }

        public static long EpochMilliSeconds()
        {
            return (long)(DateTime.UtcNow - Epoch).TotalMilliseconds;
        }

        public static DateTime FromEpochSeconds(long seconds)
        {
            return Epoch.AddSeconds(seconds);
        }

        /// <summary>
        /// "01:05:09"; a negative count shows as "00:00:00".
        /// </summary>
        public static string SecondsToHoursMinutesSeconds(long seconds)
        {
            if (seconds < 0)
            {
                seconds = 0;
            }
            return string.Format("{0:00}:{1:00}:{2:00}", seconds / 3600, seconds / 60 % 60, seconds % 60);
        }

        /// <summary>
        /// "2d 01:05:09", or as SecondsToHoursMinutesSeconds under a day.
        /// </summary>
        public static string SecondsToDaysHoursMinutesSeconds(long seconds)
        {
            if (seconds < 86400)
            {
                return SecondsToHoursMinutesSeconds(seconds);
            }
            return (seconds / 86400) + "d " + SecondsToHoursMinutesSeconds(seconds % 86400);
        }
    }
}
