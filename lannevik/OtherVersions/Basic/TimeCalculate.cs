/*
 * Second counts for one minute, one hour and one day, as integer constants.
 */
namespace lannevik.Basic
{
    public static class TimeCalculate
    {
        public const int OneMinuteSeconds = 60;
        public const int SixtyMinuteSeconds = 3600;
        public const int OneHourSeconds = 3600;
        public const int OneDaySeconds = 86400;
    }
}
