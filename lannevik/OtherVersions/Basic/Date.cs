/*
 * Holds a calendar date as three public integer fields and converts it to and from text, DateTime,
 * TimeSpan and a count of seconds since 1900-01-01. The Seconds property is the hub: its getter
 * asks DateCalculate for the day count, and its setter rebuilds year, month and day from a count,
 * so Add and Sub with days or seconds pass through it and come back normalised. Comparison runs
 * year, month, then day in Compare, on which Equals and every operator rest; a null Date counts as
 * smaller than any date.
 */
using System;


namespace lannevik.Basic
{
    /// <summary>
    /// Date defines a year/month/day based date, where year can be any integer value.
    /// </summary>
    public class Date
	{
        /// <summary>
        /// GermanShort is 13, not 3, so it cannot be treated as the next value in sequence.
        /// </summary>
        public enum Formats
        {
            Default = 0,
            EuropeFull = 1,
            GermanFull = 2,
            GermanShort = 13
        }

		/// <summary>
		/// No range is enforced on the fields; all three zero is the Null value that
		/// ToString(WorldRegions) prints as empty.
		/// </summary>
		public System.Int32 year;
		public System.Int32 month;
		public System.Int32 day;

		/// <summary>
		/// Gives the same fields as Date.Null.
		/// </summary>
		public Date()
		{
		    day = 0;
		    month = 0;
		    year = 0;
		}

		public Date(Date ts)
		{
            year = ts.year;
            month = ts.month;
            day = ts.day;
		}

        // System.String → Date
		public Date(System.String dstr)
		{
            System.String str;

            str = dstr;

            // Anything after a space or underscore is cut off first, so "2024-03-05 12:30" or
            // "2024-03-05_log" both parse as "2024-03-05".
            if (str.Contains(" ")) str = str.Split(' ')[0];
            if (str.Contains("_")) str = str.Split('_')[0];

            str = str.Trim();

            // Dotted text is read as day.month.year, dashed text as year-month-day, and slashed
            // text as month/day/year. The first separator found decides.
            if (str.Contains("."))
            {
                System.String[] strs = str.Split('.');

                // "05.03.2024" gives day 5, month 3, year 2024; fewer than three parts makes the
                // index throw.
                year = lannevik.Transform.TransformText.TextToInt32(strs[2]);
                month = lannevik.Transform.TransformText.TextToInt32(strs[1]);
                day = lannevik.Transform.TransformText.TextToInt32(strs[0]);

                return;
            }

            if (str.Contains("-"))
            {
                System.String[] strs = str.Split('-');

                year = lannevik.Transform.TransformText.TextToInt32(strs[0]);
                month = lannevik.Transform.TransformText.TextToInt32(strs[1]);
                day = lannevik.Transform.TransformText.TextToInt32(strs[2]);

                return;
            }

            if (str.Contains("/"))
            {
                System.String[] strs = str.Split('/');

                // "03/05/2024" gives month 3, day 5, year 2024.
                year = lannevik.Transform.TransformText.TextToInt32(strs[2]);
                month = lannevik.Transform.TransformText.TextToInt32(strs[0]);
                day = lannevik.Transform.TransformText.TextToInt32(strs[1]);

                return;
            }
            
            throw new System.Exception("lannevik.Basic.Date : Unknown String Format");
        }

		public Date(System.DateTime dt)
		{
            year = dt.Year;
            month = dt.Month;
            day = dt.Day;
		}

        /// <summary>
        /// The span's ticks are read as an absolute DateTime, so the date is counted from 1 January
        /// of year 1.
        /// </summary>
        public Date(System.TimeSpan ts)
        {
            System.DateTime dt = new System.DateTime(ts.Ticks);

            year = dt.Year;
            month = dt.Month;
            day = dt.Day;
        }

        public Date(System.Int32 Years, System.Int32 Month, System.Int32 Days)
		{
			year = Years;
			month = Month;
			day = Days;
		}

		/// <summary>
		/// The value is seconds since 1900-01-01; any part of a day is dropped.
		/// </summary>
		public Date(System.Int64 Value)
		{
            // The setter splits the count into year, month and day.
            Seconds = Value;
		}

        public static Date Now
        {
            get
            {
                lannevik.x86.Native.Structure.NativeSystemTime Timestamp = new lannevik.x86.Native.Structure.NativeSystemTime();
                // Local time, not UTC, so the date follows the machine's time zone.
                lannevik.x86.Native.Functions.GetLocalTime(ref Timestamp);

                return new Date(Timestamp.Year, Timestamp.Month, Timestamp.Day);
            }
        }

        /// <summary>
        /// Year, month and day are all zero. ToString(WorldRegions) returns an empty string for
        /// this value.
        /// </summary>
        public static Date Null
        {
            get
            {
                return new Date(0,0,0);
            }
        }

        public System.Int64 DaysOfDate
        {
            get
            {
                return lannevik.Basic.DateCalculate.DaysOfDate(this);
            }
        }

        public System.Int64 DaysOfDateInYear
        {
            get
            {
                return lannevik.Basic.DateCalculate.DaysOfDateInYear(this);
            }
        }

        /// <summary>
        /// The getter counts only whole days: 2 January 1900 gives 86400.
        /// </summary>
        public System.Int64 Seconds
        {
            get
            {
                return (this.DaysOfDate * lannevik.Basic.DateCalculate.SecondsOfADay);
            }
            set
            {
                // Worked case with value 86400: the first pass adds all of 1900, Left exceeds
                // 86400, so year is 1900 and Left returns to 0; January's seconds exceed 86400, so
                // month is 1 and Left returns to 0; Temp is 86400 / 86400 = 1, so day is 2.
                System.Int32 Year, Month;
                System.Int64 Left, Temp = 0;

                Left = 0;

                // The loop adds whole years until the total passes the value, then takes one year
                // back. Month is found the same way below.
                for (Year = 1900; Left <= value; Year++)
                {
                    Temp = Year.DaysOfYear() * lannevik.Basic.DateCalculate.SecondsOfADay;
                    Left += Temp;
                }

                year = Year - 1;
                Left -= Temp;

                for (Month = 1; Left <= value; Month++)
                {
                    Temp = year.DaysOfMonth(Month) * lannevik.Basic.DateCalculate.SecondsOfADay;
                    Left += Temp;
                }

                month = Month - 1;
                Left -= Temp;

                // The seconds left inside the month become a zero-based day, so day 1 covers 0 to
                // 86399.
                Temp = (value - Left) / lannevik.Basic.DateCalculate.SecondsOfADay;

                day = (System.Int32)Temp + 1;
            }
        }
               

        public lannevik.Basic.DateCalculate.DayOfWeek DayOfWeek
        {
            get
            {
                // Weekday value 0 falls on any date whose DaysOfDate is a multiple of 7.
                return (lannevik.Basic.DateCalculate.DayOfWeek)(DateCalculate.DaysOfDate(this) % 7);
            }
        }

        public Date Clone()
        {
            return new Date(this);
        }

        public override int GetHashCode()
        {
            // The fields are joined without a separator, so equal dates always give equal strings;
            // distinct dates such as 1-11-1 and 11-1-1 can share "1111", which only costs hash
            // spread.
            return lannevik.Crypt.Hashes.GetRealHashCode(year.ToString() + month.ToString() + day.ToString());
        }

        public override bool Equals(object obj)
        {
            // Goes through operator ==, so it agrees with Compare.
            return obj is Date && (this == (Date)(obj));
        }

        public string ToString(Formats Format)
        {
            string ret = "";

            switch (Format)
            {
                case Formats.Default:
                // Default and GermanFull both give "05.03.2024"; a value not listed here returns
                // an empty string.
                case Formats.GermanFull:
                    // German
                    ret += (day).ToString("00") + "." + (month).ToString("00") + "." + (year).ToString("0000");
                    break;

                case Formats.GermanShort:
                    // German
                    ret += (day).ToString("00") + "." + (month).ToString("00") + "." + lannevik.Text.Edit.Righttext(year.ToString("0000"), 2);
                    break;

                case Formats.EuropeFull:
                    // Europe
                    ret += (year).ToString("0000") + "-" + (month).ToString("00") + "-" + (day).ToString("00");
                    break;
            }

            return ret;
        }

        public override System.String ToString()
        {
            // SystemDefault is mapped to the German day.month.year order in the switch below.
            return this.ToString(lannevik.Enum.WorldRegions.SystemDefault);
        }

        public System.String ToString(lannevik.Enum.WorldRegions Region)
        {
            System.String ret;

            // Returns an empty string if any field is zero, as Date.Null is.
            if (this.year == 0 || this.month==0 || this.day==0) return "";

            System.String y, m, d;

            // Unlike ToString(Formats), the year is not padded, so year 5 prints as "5".
            y = this.year.ToString();
            m = this.month.ToString("00");
            d = this.day.ToString("00");

            switch (Region)
            {
                case Enum.WorldRegions.SystemDefault:
                case Enum.WorldRegions.German:
                    ret = d + "." + m + "." + y;
                    break;
                case Enum.WorldRegions.US:
                    ret = m + "/" + d + "/" + y;
                    break;
                // Any region not named falls through to the year-month-day form.
                default:
                case Enum.WorldRegions.Europe:
                    ret = y + "-" + m + "-" + d;
                    break;
            }

            return ret;
        }
        
        public System.DateTime ToDateTime()
        {
            // DateTime rejects year, month or day outside its ranges, so Date.Null throws here.
            System.DateTime DT = new System.DateTime(this.year, this.month, this.day);
            return DT;
        }

        public static bool IsNull(Date Date)
        {
            // object.Equals is used instead of == because == on Date would call this method again
            // and never end.
            bool ret = System.Object.Equals(Date, null);

            return ret;
        }

        /// <summary>
        /// A null argument counts as smaller, so the result is 1. The result is always -1, 0 or 1.
        /// </summary>
        public System.Int32 Compare(Date Date)
        {
            System.Int32 ret = 0;

            if (Date.IsNull(Date))
            {
                ret = 1;
            }
            else
            {
                // Year decides first and month and day only break ties, so 2023-12-31 is smaller
                // than 2024-01-01.
                ret = Numeric.Compare<Int32>(this.year, Date.year);
                if (ret == 0) ret = Numeric.Compare<Int32>(this.month, Date.month);
                if (ret == 0) ret = Numeric.Compare<Int32>(this.day, Date.day);

                if (ret < 0) ret = -1;
                if (ret > 0) ret = 1;
            }

            return ret;
        }

        public System.Int32 Compare(System.DateTime DateTime)
        {
            Date d;

            // The time of day is dropped, so any moment of the same day compares equal.
            d = new Date(DateTime.Year, DateTime.Month, DateTime.Day);

            return this.Compare(d);
        }

        public System.Boolean Equals(Date Right)
        {
            bool ret = this.Compare(Right) == 0;

            return ret;
        }

        public static bool operator ==(Date Left, Date Right)
        {
            // Two nulls are equal; a null Left with a non-null Right is not; a null Right makes
            // Compare return 1, so the result is false.
            if (Date.IsNull(Left)) return Date.IsNull(Right);
            return Left.Compare(Right) == 0;
        }

        public static bool operator !=(Date Left, Date Right)
        {
            return !(Left == Right);
        }

        public static bool operator <(Date Left, Date Right)
        {
            // Left is dereferenced here and in the other ordering operators, so it must not be
            // null; a null Right counts as smaller.
            return Left.Compare(Right) < 0;
        }

        public static bool operator <=(Date Left, Date Right)
        {
            return Left.Compare(Right) <= 0;
        }

        public static bool operator >(Date Left, Date Right)
        {
            return Left.Compare(Right) > 0;
        }
        
        public static bool operator >=(Date Left, Date Right)
        {
            return Left.Compare(Right) >= 0;
        }

        /// <summary>
        /// Whole years in Month go to year and the rest to month. Days go through Seconds, which
        /// rebuilds all three fields.
        /// </summary>
        public void Add(System.Int32 Years, System.Int32 Month, System.Int32 Days)
        {
            // Adding 14 months to 2020-11-15 gives year 2021 and month 13, which wraps to
            // 2022-01-15.
            this.year += Years;
            this.year += (Month / 12);
            this.month += (Month % 12);
            if (this.month > 12) { this.month -= 12; this.year++; }

            // Assigning through Seconds also normalises the fields when Days is zero.
            this.Seconds += (Days * 86400);
        }

        public void Sub(System.Int32 Years, System.Int32 Month, System.Int32 Days)
        {
            // Subtracting 3 months from 2020-02-10 gives month -1, which wraps to 2019-11-10.
            this.year -= Years;
            this.year -= (Month / 12);
            this.month -= (Month % 12);
            if (this.month < 1) { this.month += 12; this.year--; }

            this.Seconds -= (Days * 86400);
        }

        public void Add(System.Int64 Seconds)
        {
            // The parameter shadows the property, so this.Seconds names the property and the bare
            // name the argument.
            this.Seconds += Seconds;
        }

        public void Sub(System.Int64 Seconds)
        {
            this.Seconds -= Seconds;
        }
    }
}
