/*
 * Day counting for Date on a calendar whose day zero is the first day of 1900. A year is a leap
 * year when it is divisible by 4 and either not by 100 or by 1000; only then does February gain a
 * day. For later dates DaysOfDate starts at 2000 with the stored 36524 days of 1900 to 1999. It
 * then adds whole years and the zero-based day within the year.
 */
using lannevik.Universal;

namespace lannevik.Types {
  public static class DateCalculate {
    public enum DayOfWeek {
      Monday,
      Tuesday,
      Wednesday,
      Thursday,
      Friday,
      Saturday,
      Sunday
    }

    private static long[] days_in_month = new long[]{
      31, 28, 31, 30, 31, 30, 31, 31, 30, 31, 30, 31
    };

    public static long SecondsOfADay = 0x15180L;

    internal static long Century2000Days = 36524L;

    private static bool IsLeapYear(this long Year) {
      return (Year % 4 == 0) && ((Year % 100 != 0) || (Year % 1000 == 0));
    }

    public static long DaysOfYear(this int Year) {
      return ((long)Year).DaysOfYear();
    }

    public static long DaysOfYear(this long Year) {
      long days = 365;
      if(Year.IsLeapYear()) {
        days++;
      }
      return days;
    }

    public static long DaysOfMonth(this int Year, int Month) {
      return ((long)Year).DaysOfMonth(Month);
    }

    public static long DaysOfMonth(this long Year, long Month) {
      // Month must be 1 to 12; any other value throws from the table index.
      long days = days_in_month[Month - 1L];
      if((Month == 2) && Year.IsLeapYear()) {
        days++;
      }
      return days;
    }

    public static long DaysOfDateInYear(this Date Date) {
      long days = 0;
      for(int i = 1; i < Date.Month; i++) {
        days += Date.Year.DaysOfMonth(i);
      }
      days += Date.Day - 1;
      return days;
    }

    public static long DaysOfDate(this Date Date) {
      long days = 0;
      var year = 1900;
      if(Date.Year >= 2000)
      {
        days = Century2000Days;
        year = 2000;
      }
      if(year < Date.Year)
      {
        while(true)
        {
          days += year.DaysOfYear();
          year++;
          if(year >= Date.Year)
          {
            break;
          }
        }
      }
      return days + Date.DaysOfDateInYear();
    }
  }
}
