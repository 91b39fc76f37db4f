/*
 * Seconds per minute, hour and day as constants; OneDaySeconds is 24 * 3600 = 86400.
 */
namespace lannevik.Types
{
    public static class TimeCalculate
    {
        public const int OneMinuteSeconds = 60;
        public const int SixtyMinuteSeconds = OneHourSeconds;

        public const int OneHourSeconds = 60 * OneMinuteSeconds;
        public const int OneDaySeconds = 24 * OneHourSeconds;

    }
}
