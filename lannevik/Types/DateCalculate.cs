/*
 * Calendar arithmetic for Date, counting from 1900-01-01: year and month lengths, days before a
 * date within its year, and days since 1900. Leap years follow IsLeapYear: divisible by 4 and not
 * by 100, unless also divisible by 1000.
 */
using System;

namespace lannevik.Types
{
	public static class DateCalculate
	{
		public enum DayOfWeek
		{
			Monday = 0,
			Tuesday = 1,
			Wednesday = 2,
			Thursday = 3,
			Friday = 4,
			Saturday = 5,
			Sunday = 6,
		}

		static long[] days_in_month = new long[12] { 31, 28, 31, 30, 31, 30, 31, 31, 30, 31, 30, 31 };

		static bool IsLeapYear(this long Year)
		{
			return Year % 4 == 0 && (Year % 100 != 0 || (Year % 1000 == 0));
		}

		public static long SecondsOfADay = 86400;

		public static long DaysOfYear(this int Year)
		{
			return DaysOfYear((long)Year);
		}
		public static long DaysOfYear(this long Year)
		{
			long result = 365;
			if (IsLeapYear(Year)) {
				result++;
			}
			return result;
		}

		public static long DaysOfMonth(this int Year, int Month)
		{
			return DaysOfMonth((long)Year, (long)Month);
		}
		public static long DaysOfMonth(this long Year, long Month)
		{
			long result = days_in_month[Month - 1];
			if (Month == 2 && IsLeapYear(Year)) {
				result++;
			}
			return result;
		}

		/// <summary>
		/// Zero-based: January 1 gives 0, and March 1, 2023 gives 59.
		/// </summary>
		public static long DaysOfDateInYear(this Date Date)
		{
			int i;
			long result = 0;

			for (i = 1; i < Date.Month; i++) {
				result += DaysOfMonth(Date.Year, i);
			}
			result += Date.Day - 1;
			return result;
		}

		/// <summary>
		/// Days of 1900 through 1999 under IsLeapYear: 100 × 365 plus 24 leap years, 1904 to 1996.
		/// DaysOfDate uses it to start counting at 2000.
		/// </summary>
		internal static long Century2000Days = 36524;

		public static long DaysOfDate(this Date Date)
		{
			int i = 1900;
			long result = 0;

			if (Date.Year >= 2000) {
				result = Century2000Days;
				i = 2000;
			}

			while (i < Date.Year) {
				result += DaysOfYear(i);
				i++;
			}

			result += DaysOfDateInYear(Date);
			return result;
		}
	}
}
