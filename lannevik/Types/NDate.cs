/*
 * Keeps a calendar date as one Int32 count of days, built from year, month and day parts, a
 * millisecond count or a DateTime. DaysOfDate turns parts into that count and DateToValues inverts
 * it by calling DaysOfDate repeatedly. Comparison, equality and hashing all use the day count, and
 * Add and Sub change it in place.
 */
using System;

namespace lannevik.Types {
    public class NDate {
        public NDate() => date = 0;
        /// <summary>
        /// Month and Days are zero-based offsets, so Month 0 is the first month and Days 0 is its
        /// first day.
        /// </summary>
        public NDate(Int32 Years = 0, Int32 Month = 0, Int32 Days = 0) => date = DaysOfDate(Years, Month, Days);
        /// <summary>
        /// Value is read as milliseconds, and the division drops any part of a day.
        /// </summary>
        public NDate(Int64 Value) => date = (Int32)(Value / ONE_DAY_TICKS);
        public NDate(DateTime Value) => date = (Int32)(Value.Ticks / TimeSpan.TicksPerDay);

        public static NDate Now => new NDate(DateTime.Now);

        /// <summary>
        /// For Years 4, Month 2, Days 0, the three earlier years give 1460. The month table adds
        /// 59, and year 4 passes the leap test with Month above 1, which gives 1520.
        /// </summary>
        public static Int32 DaysOfDate(Int32 Years, Int32 Month, Int32 Days) {
            Int32 days;
            Int32 b4ThisYear = Years - 1;
            days     = Years * ONE_YEAR + b4ThisYear / LEAP_YEAR_INTERVAL - b4ThisYear / LEAP_YEAR_SKIP + b4ThisYear / LEAP_YEAR_MUST;
            days += DAYS_BY_MONTH[Month];
            if (Month > 1 && Years > 0 && Years % LEAP_YEAR_INTERVAL == 0 && (Years % LEAP_YEAR_SKIP != 0 || Years % LEAP_YEAR_MUST == 0)) days++;
            days += Days;
            return days;
        }

        private static (Int32 year, Int32 month, Int32 day) DateToValues(Int32 Date) {
            // DaysOfDate is inverted by search: a year has at least 365 days, so Date / 365 is
            // never below the year, and the loops step to the year and month that hold Date.
            Int32 used = Date / ONE_YEAR;
            while (DaysOfDate(used, 0, 0) > Date) used--;
            Int32 month;
            // Date 1520 gives used 4 and then month 2, because 1520 is not below DaysOfDate(4, 2,
            // 0) = 1520 but is below DaysOfDate(4, 3, 0) = 1551, which leaves day 0.
            for(month = 0; month < 11; month++) if (Date < DaysOfDate(used, month + 1, 0)) break;

            return (used, month, Date - DaysOfDate(used, month, 0));
        }

        public  (Int32 year, Int32 month, Int32 day) Values => DateToValues(this.date);
        public  Int64 Ticks => (Int64)date * ONE_DAY_TICKS;
        public override Int32 GetHashCode() => date.GetHashCode();
        public override bool Equals(object Right) => Right is NDate other && date == other.date;
        public Int32 Compare(object Left, object Right) => Compare(Left as NDate, Right as NDate);
        /// <summary>
        /// A null argument throws NullReferenceException. The object overload above turns a
        /// non-NDate into null, so it throws as well.
        /// </summary>
        public static Int32 Compare(NDate Left, NDate Right) => GenericComparers.Compare(Left.date, Right.date);
        public  Int32 CompareTo(NDate Right) => GenericComparers.Compare(date, Right.date);
        /// <summary>
        /// The ordering operators return false when either side is null, while == counts two nulls
        /// as equal.
        /// </summary>
        public static Boolean operator < (NDate Left, NDate Right) => !(Left is null) && !(Right is null) && Left.CompareTo(Right) == -1;
        public static Boolean operator > (NDate Left, NDate Right) => !(Left is null) && !(Right is null) && Left.CompareTo(Right) ==  1;
        public static Boolean operator <=(NDate Left, NDate Right) => !(Left is null) && !(Right is null) && Left.CompareTo(Right) <=  0;
        public static Boolean operator >=(NDate Left, NDate Right) => !(Left is null) && !(Right is null) && Left.CompareTo(Right) >=  0;
        public static Boolean operator ==(NDate Left, NDate Right) => Left is null ? Right is null : !(Right is null) && Left.CompareTo(Right) ==  0;
        public static Boolean operator !=(NDate Left, NDate Right) => !(Left == Right);

        /// <summary>
        /// A single Int32 argument binds here rather than to the Years overload, so Add(5) adds 5
        /// milliseconds, which truncates to zero days.
        /// </summary>
        public void Add(Int32 Ticks = 0) => this.date += Ticks / ONE_DAY_TICKS;
        /// <summary>
        /// Adds the day count of the parts measured from year 0, so Add(1, 0) adds 365 days.
        /// </summary>
        public void Add(Int32 Years, Int32 Month = 0, Int32 Days = 0) => this.date += new NDate(Years, Month, Days).date;
        public void Sub(Int32 Years, Int32 Month = 0, Int32 Days = 0) => this.date -= new NDate(Years, Month, Days).date;


        private static readonly Int32 ONE_YEAR         = 365;
        private static readonly Int32 LEAP_YEAR_INTERVAL = 4;
        private static readonly Int32 LEAP_YEAR_SKIP   = 100;
        private static readonly Int32 LEAP_YEAR_MUST   = 1000;
        private static readonly Int32[] DAYS_BY_MONTH = new Int32[] { 0, 31, 59, 90, 120, 151, 181, 212, 243, 273, 304, 334, 365 };
        private static readonly Int32 ONE_DAY_TICKS = NTime.TimeFromValues(24);//24 * 60 * 60 * 1000
        

        private Int32 date;
    }
}
