/*
 * Second counts as constants: SixtyMinuteSeconds and OneHourSeconds both equal 3600, and
 * OneDaySeconds equals 86400.
 */
namespace lannevik.Types
{
    public static class TimeCalculate
    {
        public const int OneMinuteSeconds = 60;
        public const int SixtyMinuteSeconds = 60 * TimeCalculate.OneMinuteSeconds;
        public const int OneHourSeconds = 60 * TimeCalculate.OneMinuteSeconds;
        public const int OneDaySeconds = 24 * TimeCalculate.OneHourSeconds;
    }
}
