/*
 * Keeps a time of day as one Int32 count of milliseconds, built from hour, minute, second and
 * millisecond parts, a raw count or a DateTime. TimeFromValues turns parts into the count and also
 * supplies the unit constants that TimeToValues divides by. Comparison, equality and hashing use
 * the count, and Add and Sub change it in place.
 */
using System;

namespace lannevik.Types {
    public class NTime {
        public NTime() => time = 0;
        public NTime(Int32 Hours = 0, Int32 Minutes = 0, Int32 Seconds = 0, Int32 Ticks = 0) => time = Ticks + ((Seconds + Minutes*60 + Hours*60*60)*1000);
        /// <summary>
        /// new NTime(5) binds here rather than to the parts constructor, and holds 5 milliseconds.
        /// </summary>
        public NTime(Int32 Value) => time = Value; //ticks
        /// <summary>
        /// The cast truncates the fractional millisecond of TotalMilliseconds.
        /// </summary>
        public static NTime Now => new NTime((Int32)DateTime.Now.TimeOfDay.TotalMilliseconds);
        public NTime(DateTime Value) => time = (Int32)Value.TimeOfDay.TotalMilliseconds;


        private static readonly Int32 ONE_HOUR   = TimeFromValues(Hours: 1);
        private static readonly Int32 ONE_MINUTE = TimeFromValues(Minutes: 1);
        private static readonly Int32 ONE_SECOND = TimeFromValues(Seconds: 1);
        /// <summary>
        /// Hours above 596 exceed the Int32 range once multiplied out to milliseconds.
        /// </summary>
        internal static Int32 TimeFromValues(Int32 Hours = 0, Int32 Minutes = 0, Int32 Seconds = 0, Int32 Ticks = 0) => Ticks + ((Seconds + Minutes*60 + Hours*60*60)*1000);
        private static (Int32 hour , Int32 min, Int32 sec, Int32 ms)
            TimeToValues(Int32 Time) {
            // Each unit takes what the larger one leaves, so 3,723,004 gives 1 hour, 2 minutes, 3
            // seconds and 4 ms.
            Int32 hours   = Time / ONE_HOUR  ; Time -= hours*  ONE_HOUR  ;
            Int32 mins    = Time / ONE_MINUTE; Time -= mins *  ONE_MINUTE;
            Int32 secs    = Time / ONE_SECOND; Time -= secs *  ONE_SECOND;
            Int32 ms      = Time             ;
            return (hours, mins, secs, ms);
        }
        public  (Int32 hour , Int32 min, Int32 sec, Int32 ms)
                Values => TimeToValues(this.time);
        /// <summary>
        /// Minutes and Seconds are totals of the whole count rather than the parts from Values, so
        /// 3,723,004 gives 62 minutes.
        /// </summary>
        public  Int32 Minutes => time / ONE_MINUTE;
        public  Int32 Seconds => time / ONE_SECOND;
        public  Int32 Ticks => time;
        public override Int32 GetHashCode() => time.GetHashCode();
        public override bool Equals(object Right) => Right is NTime other && time == other.time;
        public Int32 Compare(object Left, object Right) => Compare(Left as NTime, Right as NTime);
        public static Int32 Compare(NTime Left, NTime Right) => GenericComparers.Compare(Left.time, Right.time);
        public Int32 CompareTo(NTime Right) => GenericComparers.Compare(time, Right.time);
        /// <summary>
        /// Unlike ==, these operators call CompareTo on Left directly, so a null Left throws
        /// NullReferenceException.
        /// </summary>
        public static Boolean operator < (NTime Left, NTime Right) => Left.CompareTo(Right) == -1;
        public static Boolean operator > (NTime Left, NTime Right) => Left.CompareTo(Right) ==  1;
        public static Boolean operator <=(NTime Left, NTime Right) => Left.CompareTo(Right) <=  0;
        public static Boolean operator >=(NTime Left, NTime Right) => Left.CompareTo(Right) >=  0;
        public static Boolean operator ==(NTime Left, NTime Right) => ReferenceEquals(Left, Right) || (!ReferenceEquals(Left, null) && !ReferenceEquals(Right, null) && Left.CompareTo(Right) ==  0);
        public static Boolean operator !=(NTime Left, NTime Right) => !(Left == Right);
        /// <summary>
        /// A single Int32 argument binds here rather than to the Hours overload, so Add(5) adds 5
        /// milliseconds.
        /// </summary>
        public void Add(Int32 Ticks = 0) => this.time += Ticks;
        public void Add(Int32 Hours, Int32 Minutes = 0, Int32 Seconds = 0, Int32 Milliseconds = 0) => this.time += TimeFromValues(Hours, Minutes, Seconds, Milliseconds);
        public void Sub(Int32 Hours, Int32 Minutes = 0, Int32 Seconds = 0, Int32 Milliseconds = 0) => this.time -= TimeFromValues(Hours, Minutes, Seconds, Milliseconds);
        private Int32 time;
    }
}
