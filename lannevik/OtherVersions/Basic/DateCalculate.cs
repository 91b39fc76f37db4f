/*
 * Calendar arithmetic as extension methods, counting days from 1 January 1900 as day 0. DaysOfDate
 * adds whole years through DaysOfYear, then DaysOfDateInYear adds whole months through DaysOfMonth
 * plus the day of the month less one; every leap decision goes through IsLeapYear.
 */
namespace lannevik.Basic
{
    public static class DateCalculate
    {
        /// <summary>
        /// Numbered from Monday as 0, unlike System.DayOfWeek, where Sunday is 0.
        /// </summary>
        public enum DayOfWeek
        {
            Monday=0,
            Tuesday=1,
            Wednesday=2,
            Thursday=3,
            Friday=4,
            Saturday=5,
            Sunday=6
        }

        /// <summary>
        /// Divisible by 4 and either not by 100 or by 1000: 1996 and 2000 count as leap years, 1900
        /// does not.
        /// </summary>
        private static bool IsLeapYear(this long Year)
        {
            return ((Year % 4) == 0) && ((Year % 100) != 0 || (Year % 1000) == 0);
        }

        public static System.Int64 DaysOfYear(this System.Int32 Year)
        {
            return DaysOfYear((System.Int64)Year);
        }

        public static System.Int64 DaysOfYear(this System.Int64 Year)
        {
            System.Int64 days = 365;

            if (IsLeapYear(Year)) days++;

            return days;
        }

        private static System.Int64[] days_in_month = new System.Int64[] { 31, 28, 31, 30, 31, 30, 31, 31, 30, 31, 30, 31 };

        public static System.Int64 DaysOfMonth(this System.Int32 Year, System.Int32 Month)
        {
            return DaysOfMonth((System.Int64)Year, (System.Int64)Month);
        }

        public static System.Int64 DaysOfMonth(this System.Int64 Year, System.Int64 Month)
        {
            // Month must be 1 to 12; other values fall outside the table and throw.
            System.Int64 days = days_in_month[Month - 1];

            if ((Month == 2) && IsLeapYear(Year)) days++;

            return days;
        }

        public static System.Int64 DaysOfDateInYear(this Date Date)
        {
            System.Int32 Month;
            System.Int64 days = 0;

            for(Month = 1; Month < Date.month; Month++)
            {
                days += DaysOfMonth(Date.year, Month);
            }

            days += Date.day - 1;

            return days;
        }

        /// <summary>
        /// Days from 1900 to 2000: 100 years of 365 plus 24 leap days, 1904 to 1996, giving 36524.
        /// </summary>
        internal static long Century2000Days = ((2000 - 1900) * 365) + 24;

        public static System.Int64 DaysOfDate(this Date Date)
        {
            System.Int32 Year;
            System.Int64 days = 0;

            Year = 1900;

            // Starting at 2000 with the stored count skips summing a century; 2000-03-01 gives
            // 36524 + 31 + 29 = 36584.
            if (Date.year >= 2000)
            {
                days = Century2000Days;
                Year = 2000;
            }

            while(Year < Date.year)
            {
                days += DaysOfYear(Year);
                Year++;
            }

            days += DaysOfDateInYear(Date);

            return days;
        }


        public static System.Int64 SecondsOfADay = 86400; // 24*60*60
    }
}
