using System;

namespace VelraVel {
    public static class Utils {
        /// <summary>
        /// Minutes and seconds with two digits each: 75 seconds give "01:15".
        /// </summary>
        public static string GetFormattedTimeSpan(TimeSpan timeSpan)
        {
            return string.Format("{0:00}:{1:00}", (int)timeSpan.TotalMinutes, timeSpan.Seconds);
        }
    }
}
