/*
 * Pairs a Date and a Time object into one timestamp with second resolution. Every constructor and
 * Set overload builds both parts from one source, such as a DateTime, a string, a second count or
 * a native system or file time. Comparisons check the date first and the time only on a tie, and
 * the comparison operators, Equals and GetHashCode all build on that. Formatting joins the date
 * and time texts by the chosen Formats value, and conversions to DateTime, ticks and native
 * structures read the year-to-second fields.
 */
using System;

namespace lannevik.Basic
{
    /// <summary>
    /// Date and Time for Objektes, where Date is a Clock and a Calendar
    /// </summary>
    public class TimeStamp
        : System.IComparable
    {
        /// <summary>
        /// ToString has a case for each of these six values.
        /// </summary>
        public enum Formats
        {
            /// <summary>
            /// Representation of Date and Time in European notation. Times are always in the format "HH.mm.ss" and dates are always in the format "yyyy-MM-dd"
            /// </summary>
            Default = 0,
            /// <summary>
            /// Representation of Date and Time in European notation. Times are always in the format "HH:mm:ss" and dates are always in the format "yyyy-MM-dd"
            /// </summary>
            EuropeFull = 1,
            /// <summary>
            /// Representation of Date and Time in European notation. Times are always in the format "HH:mm" and dates are always in the format "yyyy-MM-dd"
            /// </summary>
            EuropeYearToMinute = 2,
            /// <summary>
            /// Representation of Date and Time in German notation. Times are always in the format "HH:mm" and dates are always in the format "dd.MM.yyyy"
            /// </summary>
            GermanYearToMinute = 3,
            /// <summary>
            /// Representation of Date and Time in German notation. Times are always in the format "HH:mm" and dates are always in the format "dd.MM.yy"
            /// </summary>
            GermanYearShortToMinute = 13,
            /// <summary>
            /// Representation of Date and Time in German notation. Times are always in the format "HH:mm" and dates are always in the format "dd.MM.yyyy"
            /// </summary>
            WideGermanYearToMinute = 1003
        }

        /// <summary>
        /// Public and replaceable; Set overloads assign new objects, while Add and Sub change the
        /// existing ones in place.
        /// </summary>
        public Date date;
		public Time time;

        /// <summary>
        /// Static, so the chosen format is one value shared by every TimeStamp, whichever instance
        /// sets it.
        /// </summary>
        private static Formats format;
        
        public TimeStamp()
		{
            date = new Date();
            time = new Time();
        }

        public TimeStamp(lannevik.Basic.TimeStamp ts)
        {
            // Builds new Date and Time objects from the source parts rather than sharing the
            // source's references.
            date = new Date(ts.date);
            time = new Time(ts.time);
        }

        public TimeStamp(System.TimeSpan ts)
        {
            date = new Date(ts);
            time = new Time(ts);
        }

        public TimeStamp(int Year, int Month, int Day, int Hour, int Minute, int Seconds)
        {
            date = new Date(Year, Month, Day);
            time = new Time(Hour, Minute, Seconds);
        }

        public TimeStamp(System.DateTime DT)
        {
            date = new Date(DT);
            time = new Time(DT);
        }

        public TimeStamp(Date Date, Time Time)
        {
            this.date = Date.Clone();
            this.time = Time.Clone();
        }

        public TimeStamp(System.Int64 Value)
        {
            // The date is built first because the time gets the seconds left after date.Seconds;
            // for example, if date.Seconds is 86400 for a Value of 90000, the time gets 3600.
            date = new Date(Value);
            time = new Time(Value - date.Seconds);
        }

        public TimeStamp(lannevik.x86.Native.Structure.NativeSystemTime Timestamp)
        {
            date = new Date(Timestamp.Year, Timestamp.Month, Timestamp.Day);
            time = new Time(Timestamp.Hour, Timestamp.Minute, Timestamp.Second);
        }

        public TimeStamp(lannevik.x86.Native.Structure.NativeFileTime Timestamp)
        {
            lannevik.x86.Native.Structure.NativeSystemTime NSysTime;

            // The file time is turned into a system time first so its calendar fields can be read.
            NSysTime = Timestamp.ToSystemTime();

            date = new Date(NSysTime.Year, NSysTime.Month, NSysTime.Day);
            time = new Time(NSysTime.Hour, NSysTime.Minute, NSysTime.Second);
        }

        /// <summary>
        /// https://msdn.microsoft.com/en-us/library/system.datetime.ticks(v=vs.85).aspx
        /// </summary>
        public long Ticks
        {
            get
            {
                DateTime DT;
                System.Int64 Ret;

                // Kind Utc only marks the value; Ticks counts 100-nanosecond intervals since 1
                // January 0001 either way. Parts outside DateTime's ranges throw
                // ArgumentOutOfRangeException.
                DT = new DateTime(date.year, date.month, date.day, time.hour, time.minute, time.second, System.DateTimeKind.Utc);
                Ret = DT.Ticks;

                return Ret;
            }
        }

        public  System.Int64 Seconds
        {
            get
            {
                // Sum of both parts; the setter splits a total the same way as the Int64
                // constructor.
                return ((this.date.Seconds) + this.time.Seconds);
            }
            set
            {
                date = new Date(value);
                time = new Time(value - date.Seconds);
            }        
        }

        public Formats Format
        {
            get
            {
                return format;
            }
            set
            {
                format = value;
            }
        }

        public DateCalculate.DayOfWeek DayOfWeek
        {
            get
            {
                return date.DayOfWeek;
            }
        }

        public TimeStamp Clone()
        {
            // Relies on the copy constructor, which builds new Date and Time objects.
            return new TimeStamp(this);
        }

        public System.String ToString(Formats Format)
        {
            System.String Ret;

            Ret = "";

            // Ret is assigned only after a whole concatenation succeeds, so any exception from the
            // parts, or a Format value with no case, returns the empty string.
            try
            {
                switch (Format)
                {
                    case Formats.Default:
                        Ret = date.ToString(Date.Formats.EuropeFull) + "_" + time.ToString(Time.Formats.Default);
                        break;
                    case Formats.EuropeFull:
                        Ret = date.ToString(Date.Formats.EuropeFull) + " " + time.ToString(Time.Formats.HourMinuteSeconds);
                        break;
                    case Formats.EuropeYearToMinute:
                        Ret = date.ToString(Date.Formats.EuropeFull) + " " + time.ToString(Time.Formats.HourMinute);
                        break;
                    case Formats.GermanYearToMinute:
                        Ret = date.ToString(Date.Formats.GermanFull) + " " + time.ToString(Time.Formats.HourMinute);
                        break;
                    case Formats.GermanYearShortToMinute:
                        Ret = date.ToString(Date.Formats.GermanShort) + " " + time.ToString(Time.Formats.HourMinute);
                        break;
                    // Same parts as GermanYearToMinute but separated by three spaces.
                    case Formats.WideGermanYearToMinute:
                        Ret = date.ToString(Date.Formats.GermanFull) + "   " + time.ToString(Time.Formats.HourMinute);
                        break;
                }
            }
            catch(System.Exception)
            {
            }

            return Ret;
        }

        public override System.String ToString()
        {
            // Uses Formats.Default, not the Format property.
            return ToString(Formats.Default);
        }

        public lannevik.Basic.TimeStamp ToUTC()
        {
            TimeStamp ret = this.Clone();
            // ToDateTime yields an Unspecified kind, which TimeZone.ToUniversalTime treats as
            // local time and shifts by this machine's offset.
            ret = new lannevik.Basic.TimeStamp(System.TimeZone.CurrentTimeZone.ToUniversalTime(ret.ToDateTime()));

            return ret;
        }

        public System.DateTime ToDateTime()
        {
            System.DateTime DT;

            // No kind is given, so the DateTime is Unspecified; invalid parts throw
            // ArgumentOutOfRangeException.
            DT = new System.DateTime(this.date.year, this.date.month, this.date.day, this.time.hour, this.time.minute, this.time.second);

            return DT;
        }

        public lannevik.x86.Native.Structure.NativeSystemTime ToNativeSystemTime()
        {
            lannevik.x86.Native.Structure.NativeSystemTime ret;

            ret = new lannevik.x86.Native.Structure.NativeSystemTime();
            // Only year through second are set; each value is cast to UInt16.
            ret.Year = (System.UInt16)this.date.year;
            ret.Month = (System.UInt16)this.date.month;
            ret.Day = (System.UInt16)this.date.day;

            ret.Hour = (System.UInt16)this.time.hour;
            ret.Minute = (System.UInt16)this.time.minute;
            ret.Second = (System.UInt16)this.time.second;
            
            return ret;
        }
        
        public lannevik.x86.Native.Structure.NativeFileTime ToNativeFileTime()
        {
            lannevik.x86.Native.Structure.NativeSystemTime NSysTime;

            NSysTime = this.ToNativeSystemTime();

            lannevik.x86.Native.Structure.NativeFileTime NFileTime;
            NFileTime = new lannevik.x86.Native.Structure.NativeFileTime(NSysTime);

            return NFileTime;
        }

        public int Compare(System.DateTime dt)
        {
            int ret;

            // The time is compared only when the dates are equal, giving date-then-time ordering.
            ret = this.date.Compare(dt);
            if (ret == 0) ret = this.time.CompareTo(dt);

            return ret;
        }

        public int CompareTo(lannevik.Basic.TimeStamp ts)
        {
            int ret;

            ret = this.date.Compare(ts.date);
            if (ret == 0) ret = this.time.CompareTo(ts.time);

            return ret;
        }

        public int CompareTo(object ts)
        {
            // Implements IComparable; the as cast hands null to the typed overload for any object
            // that is not a TimeStamp.
            return CompareTo(ts as TimeStamp);
        }

        public static TimeStamp Now
        {
            get
            {
                lannevik.x86.Native.Structure.NativeSystemTime Timestamp = new lannevik.x86.Native.Structure.NativeSystemTime();
                // GetLocalTime fills the structure with the machine's local time; only year
                // through second are kept.
                lannevik.x86.Native.Functions.GetLocalTime(ref Timestamp);

                return new TimeStamp(Timestamp.Year, Timestamp.Month, Timestamp.Day, Timestamp.Hour, Timestamp.Minute, Timestamp.Second);
            }
        }

        public void Set(TimeStamp ts)
        {
            date = new Date(ts.date);
            time = new Time(ts.time);
        }

        public void Set(System.DateTime dt)
        {
            date = new Date(dt);
            time = new Time(dt);
        }

        public void Set(string dtstr)
        {
            // Date and Time each parse the same string.
            date = new Date(dtstr);
            time = new Time(dtstr);
        }

        public void SetDate(System.DateTime dt)
        {
            Set(dt);
        }

        public void SetDate(string dstr)
        {
            Set(dstr);
        }

        public void SetTime(System.DateTime dt)
        {
            time = new Time(dt);
        }

        public void SetTime(System.String tstr)
        {
            time=new Time(tstr);
        }

        public void Add(int Year, int Month, int Day, int Hour, int Minute, int Seconds)
        {
            // Each part adjusts itself; this method passes nothing between date and time.
            date.Add(Year, Month, Day);
            time.Add(Hour, Minute, Seconds);
        }

        public void Sub(int Year, int Month, int Day, int Hour, int Minute, int Seconds)
        {
            date.Sub(Year, Month, Day);
            time.Sub(Hour, Minute, Seconds);
        }

        /// <summary>
        /// The ordering operators call CompareTo on Left, so Left must not be null.
        /// </summary>
        public static bool operator >(TimeStamp Left, TimeStamp Right)
        {
            return Left.CompareTo(Right) > 0;
        }

        public static bool operator <(TimeStamp Left, TimeStamp Right)
        {
            return Left.CompareTo(Right) < 0;
        }

        public static bool operator >=(TimeStamp Left, TimeStamp Right)
        {
            return Left.CompareTo(Right) >= 0;
        }

        public static bool operator <=(TimeStamp Left, TimeStamp Right)
        {
            return Left.CompareTo(Right) <= 0;
        }

        public static bool operator ==(TimeStamp Left, TimeStamp Right)
        {
            // ReferenceEquals avoids recursing into this operator: two nulls are equal, one null
            // is unequal.
            if (ReferenceEquals(Left, null) || ReferenceEquals(Right, null)) return ReferenceEquals(Left, Right);
            return Left.CompareTo(Right) == 0;
        }

        public static bool operator !=(TimeStamp Left, TimeStamp Right)
        {
            // Defined through ==, so null handling is the same.
            return !(Left == Right);
        }

        public override int GetHashCode()
        {
            // Hashes the Default-format text, so stamps whose dates and times print alike get the
            // same hash, in line with Equals.
            return lannevik.Crypt.Hashes.GetRealHashCode(this.ToString());
        }

        public override bool Equals(object obj)
        {
            TimeStamp ts = obj as TimeStamp;
            // The object cast makes this a reference check instead of a call to the overloaded
            // operator.
            if ((object)ts == null) return false;
            return (this == ts);
        }
    }
}
