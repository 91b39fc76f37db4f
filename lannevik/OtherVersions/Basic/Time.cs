/*
 * Time holds a clock value as three public integer fields for hour, minute and second, built from
 * a DateTime, TimeSpan, text, a second count or the native local time. The Seconds property
 * converts between those fields and a total second count, and the Add and Sub overloads all go
 * through it. CompareTo reduces both sides to seconds and returns only the sign, and the
 * relational operators build on it. Text output runs through ToString(Formats), while the Format
 * setting is static and shared by every instance.
 */
using System;

namespace lannevik.Basic
{
    /// <summary>
    /// Time defines a hour/minute/second based time
    /// </summary>
    public class Time
	{
        public enum Formats
        {
            Default = 0,
            HourMinuteSeconds = 1,
            HourMinute = 2,
            HourMinuteSecondsDotted = 11
        }
        /// <summary>
        /// Listed formats: dotted, colon with seconds, and colon without seconds.
        /// </summary>
        private static System.String[] FormatStrings = {"HH.mm.ss", "HH:mm:ss", "HH:mm" };

		/// <summary>
		/// No range check is made here or in the integer constructor, so a minute of 75 is stored
		/// as given.
		/// </summary>
		public System.Int32 hour;
		public System.Int32 minute;
		public System.Int32 second;

        /// <summary>
        /// Setting Format on one instance changes it for all of them; the parameterless ToString
        /// does not read it and always uses Default.
        /// </summary>
        private static Formats format;

		public Time()
		{
            hour = 0;
            minute = 0;
            second = 0;
        }

		public Time(Time ts)
		{
            // A null ts throws NullReferenceException when its fields are read.
            hour = ts.hour;
            minute = ts.minute;
            second = ts.second;
        }

        public Time(System.DateTime dt)
        {
            this.hour = dt.Hour;
            this.minute = dt.Minute;
            this.second = dt.Second;
        }

        /// <summary>
        /// The time is taken after the first space or underscore, so the string must hold a date
        /// part before it. Dots are read like colons, and seconds default to 0.
        /// </summary>
        public Time(System.String tstr)
        {
            System.String str;

            str = tstr;

            // Split takes only the piece after the first separator and before the next one, so "a
            // b c" keeps "b"; text with no separator passes through whole. For "d_13.45.10", the
            // underscore split gives "13.45.10".
            if (str.Contains(" ")) str = str.Split(' ')[1];
            if (str.Contains("_")) str = str.Split('_')[1];

            str = str.Trim();

            str = str.Replace('.', ':');

            if (str.Contains(":"))
            {
                System.String[] strs = str.Split(':');

                // The Contains check guarantees at least two parts. Parts beyond the third are
                // ignored, so "1:2:3:4" gives second 0 because Length is 4.
                this.hour = lannevik.Transform.TransformText.TextToInt32(strs[0]);
                this.minute = lannevik.Transform.TransformText.TextToInt32(strs[1]);
                this.second = 0;

                if (strs.Length == 3) this.second = lannevik.Transform.TransformText.TextToInt32(strs[2]);

                return;
            }
            
            // Reached when no colon or dot remains, as with "1345".
            throw new System.Exception("lannevik.Basic.Date : Unknown String Format");
        }

		public Time(System.Int32 Hour, System.Int32 Minute, System.Int32 Second)
		{
            hour = Hour;
            minute = Minute;
            second = Second;
		}

        public Time(System.TimeSpan TimeSpan)
        {
            // The span's ticks are read as a DateTime counted from year 1, so only its time of day
            // is kept: 1 day 2 hours gives hour 2. Negative ticks make DateTime throw
            // ArgumentOutOfRangeException.
            System.DateTime dt = new System.DateTime(TimeSpan.Ticks);

            hour = dt.Hour;
            minute = dt.Minute;
            second = dt.Second;
        }

        public Time(System.Int64 Seconds)
        {
            // The value goes through the Seconds setter, so 90000 gives hour 25.
            this.Seconds = Seconds;
        }
               
        /// <summary>
        /// The setter does not wrap at 24 hours: 90000 gives hour 25, minute 0, second 0.
        /// </summary>
        public System.Int64 Seconds
        {
            get
            {
                // Hour 1, minute 2, second 3 gives (62 * 60) + 3 = 3723.
                return ((this.hour * 60 + this.minute) * 60 + this.second);
            }
            set
            {
                // Integer division truncates toward zero, so -30 gives hour 0, minute 0 and second
                // -30, which Sub can produce.
                this.hour = (int)(value / 3600);

                System.Int64 value2 = (value % 3600);

                this.minute = (int)(value2 / 60);
                this.second = (int)(value2 % 60);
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

        public Time Clone()
        {
            return new Time(this);
        }

        /// <summary>
        /// Default and HourMinuteSecondsDotted give the same "HH.mm.ss" text.
        /// </summary>
        public string ToString(Formats Format)
        {
            // The builder starts from empty text, so a Format value matching no case returns an
            // empty string.
            lannevik.Text.TextBuilder sb = (lannevik.Text.TextBuilder)(System.String)"";

            switch (Format)
            {
                case Formats.Default:
                    sb.Append(this.hour.ToString("00"), ".", this.minute.ToString("00"), ".", this.second.ToString("00"));
                    break;
                case Formats.HourMinuteSeconds:
                    sb.Append(this.hour.ToString("00"), ":", this.minute.ToString("00"), ":" + this.second.ToString("00"));
                    break;

                case Formats.HourMinute:
                    sb.Append(this.hour.ToString("00"), ":", this.minute.ToString("00"));
                    break;

                case Formats.HourMinuteSecondsDotted:
                    sb.Append(this.hour.ToString("00"), ".", this.minute.ToString("00"), ".", this.second.ToString("00"));
                    break;
            }

            return sb.ToString();
        }

        public override System.String ToString()
        {
            return (ToString(Formats.Default));
        }

        public System.TimeSpan ToStimeSpan()
        {
            System.TimeSpan TimeSpan;

            // TimeSpan normalises out-of-range parts, so hour 25 becomes 1 day 1 hour.
            TimeSpan = new TimeSpan(hour, minute, second);

            return TimeSpan;
        }

        /// <summary>
        /// Only the clock time is compared; the date of dt is ignored.
        /// </summary>
        public Int32 CompareTo(System.DateTime dt)
        {
            Int64 Result;
            Int32 Ret;

            // For 10:00:00 against 09:59:59 the difference is 36000 - 35999 = 1, so the result is
            // 1.
            Result = ((this.hour * 60 * 60) + (this.minute * 60) + this.second);
            Result -= ((dt.Hour * 60 * 60) + (dt.Minute * 60) + dt.Second);

            if (Result < 0) Ret = -1;
            else if (Result > 0) Ret = 1;
            else Ret = 0;

            return Ret;
        }

        /// <summary>
        /// A null t throws NullReferenceException.
        /// </summary>
        public Int32 CompareTo(Time t)
        {
            Int64 Result;
            Int32 Ret;

            Result = ((this.hour * 60 * 60) + (this.minute * 60) + this.second);
            Result -= ((t.hour * 60 * 60) + (t.minute * 60) + t.second);

            if (Result < 0) Ret = -1;
            else if (Result > 0) Ret = 1;
            else Ret = 0;

            return Ret;
        }

        public static Time Now
        {
            get
            {
                lannevik.x86.Native.Structure.NativeSystemTime Timestamp = new lannevik.x86.Native.Structure.NativeSystemTime();
                lannevik.x86.Native.Functions.GetLocalTime(ref Timestamp);

                // Only the hour, minute and second are taken from the filled structure.
                return new Time(Timestamp.Hour, Timestamp.Minute, Timestamp.Second);
            }
        }

        /// <summary>
        /// CompareTo only returns -1, 0 or 1, so testing for -1 and 1 is the same as testing the
        /// sign.
        /// </summary>
        public static bool operator <(Time Left, Time Right)
        {
            // These four operators do not check for null, so a null Left throws.
            return Left.CompareTo(Right) == -1;
        }

        public static bool operator >(Time Left, Time Right)
        {
            return Left.CompareTo(Right) == 1;
        }

        public static bool operator <=(Time Left, Time Right)
        {
            return Left.CompareTo(Right) <= 0;
        }

        public static bool operator >=(Time Left, Time Right)
        {
            return Left.CompareTo(Right) >= 0;
        }

        public static bool operator ==(Time Left, Time Right)
        {
            // Two nulls are equal and one null is unequal. Otherwise values are compared by total
            // seconds, so Time(0, 60, 0) == Time(1, 0, 0) holds.
            if (ReferenceEquals(Left, null) || ReferenceEquals(Right, null)) return ReferenceEquals(Left, Right);
            return Left.CompareTo(Right) == 0;
        }
        
        public static bool operator !=(Time Left, Time Right)
        {
            return !(Left == Right);
        }

        /// <summary>
        /// The sum goes through Seconds, so carries from minutes into hours happen, but never into
        /// days.
        /// </summary>
        public void Add(System.Int32 Hours, System.Int32 Minutes, System.Int32 Seconds)
        {
            // At 23:30:00, Add(1, 0, 0) sets Seconds to 88200, which gives hour 24, minute 30.
            this.Seconds += (Hours * 3600) + (Minutes * 60) + Seconds;
        }

        public void Sub(System.Int32 Hours, System.Int32 Minutes, System.Int32 Seconds)
        {
            // Going below zero leaves negative fields, as the Seconds setter shows.
            this.Seconds -= (Hours * 3600) + (Minutes * 60) + Seconds;
        }

        public void Add(Time Time)
        {
            Seconds += Time.Seconds;
        }

        public void Sub(Time Time)
        {
            Seconds -= Time.Seconds;
        }

        public void Add(System.Int64 Seconds)
        {
            this.Seconds += Seconds;
        }

        public void Sub(System.Int64 Seconds)
        {
            this.Seconds -= Seconds;
        }

        public override int GetHashCode()
        {
            // Both Equals and GetHashCode use object identity, so two instances that == calls
            // equal are still not Equals.
            return base.GetHashCode();
        }

        public override bool Equals(object Right)
        {
            return base.Equals(Right);
        }
    }
}
