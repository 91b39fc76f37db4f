using System;
using System.Runtime.InteropServices;
using System.Linq;
using System.Security.Cryptography;
using System.Net.NetworkInformation;

namespace lannevik.Types
{
    /// <summary>
    /// Compact Date Class. the value contains year, month and day packed into one number
    /// </summary>
    public class DateCompact
    {
        public enum Formats: int {
            Default=0,
            EuropeFull=1,
            GermanFull=2,
            GermanShort=13,
            dBase=101
        }

        /// <summary>
        /// Date Value, packed as year &lt;&lt; 16 | month &lt;&lt; 8 | day
        /// </summary>
        public long value;

        /// <summary>
        /// creates an empty instance of the class
        /// </summary>
        public DateCompact() {
            this.value=0;
        }

        /// <summary>
        /// creates an instance of the class, initialized with the values of the parameter
        /// </summary>
        /// <param name="ts">sorce for the new instance</param>
        public DateCompact(DateCompact ts) {
            this.value=ts.value;
            // The Seconds setter rebuilds value from the source's seconds, so the copy ends on the
            // day that DaysOfDate maps back to, not always on the raw packed bits.
            this.Seconds=ts.Seconds;
        }

        /// <summary>
        /// creates an new instance of the class and initializes it with the datevalues from the parameter
        /// </summary>
        /// <param name="ts">sorce for the new instance</param>
        public DateCompact(lannevik.Basic.Date ts) {
            // Each part keeps its own bit field, day in bits 0-7, month in bits 8-15, year from
            // bit 16 up, so fields only stay apart while day and month are below 256.
            this.value = ts.year << 16 | ts.month << 8 | ts.day;
        }

        /// <summary>
        /// creates a new instance of the class and initializes it from a string. stringformat will be estimated
        /// </summary>
        /// <param name="dstr">string that contains the data</param>
        public DateCompact(string dstr) {
            // Only the part before the first space or underscore is parsed, so a trailing time
            // such as "20240131 120000" or "20240131_120000" is dropped.
            string tstr=dstr;
            if(tstr.Contains(" ")){
                tstr=tstr.Split(' ')[0];
            }
            if(tstr.Contains("_")){
                tstr=tstr.Split('_')[0];
            }
            tstr=tstr.Trim();
            string[] si;
            // A dot means day.month.year; fewer than three parts make the index throw, and this
            // happens outside the try below.
            if(tstr.Contains(".")){
                si=tstr.Split('.');
                this.value= Transform.TransformText.TextToInt32(si[2]) <<16 | Transform.TransformText.TextToInt32(si[1]) <<8 | Transform.TransformText.TextToInt32(si[0]);
                return;
            }
            // A dash means year-month-day, e.g. "2024-01-31" packs to 2024<<16 | 1<<8 | 31 =
            // 132645151.
            if(tstr.Contains("-")){
                si=tstr.Split('-');
                this.value= Transform.TransformText.TextToInt32(si[0]) <<16 | Transform.TransformText.TextToInt32(si[1]) <<8 | Transform.TransformText.TextToInt32(si[2]);
                return;
            }
            // A slash means month/day/year, the order the US region format writes.
            if(tstr.Contains("/")){
                si=tstr.Split('/');
                this.value= Transform.TransformText.TextToInt32(si[2]) <<16 | Transform.TransformText.TextToInt32(si[0]) <<8 | Transform.TransformText.TextToInt32(si[1]);
                return;
            }
            // Without a separator the first four characters are the year and the next two pairs
            // are month and day, so "20240131" gives the same value as "2024-01-31".
            try{ //format yyyymmdd or  yyyymmdd_hhmmss  or yyyymmdd hhmmss
                this.value = Transform.TransformText.TextToInt32(Text.Edit.Lefttext(tstr,4)) <<16 | Transform.TransformText.TextToInt32(Text.Edit.Subtext(tstr,4,2)) <<8 | Transform.TransformText.TextToInt32(Text.Edit.Subtext(tstr,6,2));
                return;
            }
            catch (Exception){
                throw new Exception("lannevik.Basic.Date : Unknown String Format");
            }
        }

        /// <summary>
        /// creates a new instance of the class and initializes it from a DateTime Instance
        /// </summary>
        /// <param name="dt">the DateTime</param>
        public DateCompact(DateTime dt) {
            this.value = dt.Year <<16 | dt.Month <<8 | dt.Day;
        }

        /// <summary>
        /// creates a new instance of the class and initializes it from a TimeSpan instance
        /// </summary>
        /// <param name="ts">TimeSpan source</param>
        public DateCompact(System.TimeSpan ts) {
            // Ticks are counted from 1.1.0001, so the span is read as a point in time from that
            // origin.
            DateTime temp=new DateTime(ts.Ticks);
            value = temp.Year <<16 | temp.Month <<8 | temp.Day;
        }

        /// <summary>
        /// creates a new instance of the class and initializes it from 3 integers
        /// </summary>
        /// <param name="Years">the initial Year</param>
        /// <param name="Month">the initial Month</param>
        /// <param name="Days">the initial day</param>
        public DateCompact(int Years, int Month, int Days) {
            value = Years << 16 | Month << 8 | Days;
        }

        /// <summary>
        /// creates a new instance and initializes it from Number of Seconds since 1.1.1900
        /// </summary>
        /// <param name="Value">Number of Seconds</param>
        public DateCompact(long Value) {
            // The value is handed to the Seconds setter, which turns it into year, month and day
            // and throws away any time of day.
            Seconds = Value;
        }

        /// <summary>
        /// Date of System Time
        /// </summary>
        public static DateCompact Now {
            get {
                x86.Native.Structure.NativeSystemTime temp=new x86.Native.Structure.NativeSystemTime();
                x86.Native.Functions.GetLocalTime(ref temp);
                return new DateCompact(temp.Year,temp.Month,temp.Day);
            }
        }

        /// <summary>
        /// Null Date (0.0.0)
        /// </summary>
        public static lannevik.Basic.Date Null {
            get{
                return new lannevik.Basic.Date(0,0,0);
            }
        }

        /// <summary>
        /// Number of Days since 1.1.1900
        /// </summary>
        public long DaysOfDate {
            get{
                return lannevik.Basic.DateCalculate.DaysOfDate(this);
            }
        }

        /// <summary>
        /// Number of Days since the beginning of the year
        /// </summary>
        public long DaysOfDateInYear {
            get{
                return lannevik.Basic.DateCalculate.DaysOfDateInYear(this);
            }
        }

        /// <summary>
        /// retuns and sets the value in seconds since 1.1.1900
        /// </summary>
        public long Seconds {
            get {
                return DaysOfDate * lannevik.Basic.DateCalculate.SecondsOfADay;
            }
            set {
                long tvalue;
                long days;
                int tyear, tmonth, tday;
                this.ToParts(out tyear,out tmonth, out tday);
                days=0;
                tvalue=0;
                // Whole years are added from 1900 until the running total passes the target; the
                // last year added is then undone so tvalue is the start of the target's year.
                for(tyear=1900;tvalue<=value;tyear++){
                    days=lannevik.Basic.DateCalculate.DaysOfYear(tyear) * lannevik.Basic.DateCalculate.SecondsOfADay;
                    tvalue=tvalue+days;
                }
                tyear--;
                tvalue=tvalue-days;
                // The same overshoot-and-step-back walk finds the month inside that year.
                for(tmonth=1;tvalue<=value;tmonth++){
                    days=lannevik.Basic.DateCalculate.DaysOfMonth(tyear,tmonth) * lannevik.Basic.DateCalculate.SecondsOfADay;
                    tvalue=tvalue+days;
                }
                tmonth--;
                tvalue=tvalue-days;
                // The seconds left over give the zero-based day, e.g. 86400*2+5 seconds into a
                // month is day 3.
                days = (value - tvalue)/86400L;
                tday = (int)days +1 ;
                this.value= tyear <<16 | tmonth<<8 | tday;
            }
        }

        /// <summary>
        /// returns the Weekday if this Date
        /// </summary>
        public lannevik.Basic.DateCalculate.DayOfWeek DayOfWeek {
            get{
                // The weekday comes from the day count since 1.1.1900 taken modulo 7 and cast
                // straight to the enum.
                return (lannevik.Basic.DateCalculate.DayOfWeek)(int)(lannevik.Basic.DateCalculate.DaysOfDate(this) % 7);
            }
        }

        /// <summary>
        /// returns a copy if this instance
        /// </summary>
        /// <returns>copy of the instance</returns>
        public DateCompact Clone() {
            return new DateCompact(this);
        }

        /// <summary>
        /// returns the Hashcode for this instance
        /// </summary>
        /// <returns>hashcode</returns>
        public override int GetHashCode() {
            // The hash is taken from the packed number's decimal text, so dates with equal value
            // hash alike.
            return lannevik.Crypt.Hashes.GetRealHashCode(this.value.ToString());
        }

        public override bool Equals(object obj) {
           // The cast throws for objects of another type; a null argument reaches Compare, which
           // returns 1, so the result is false.
           DateCompact a = (DateCompact)obj;
           return this==a;
        }

        /// <summary>
        /// this function returns a string representation of this date
        /// </summary>
        /// <param name="Format">the string format</param>
        /// <returns>string representaion for the date</returns>
        public string ToString(Formats Format) {
            string stemp="";
            int tyear, tmonth, tday;
            this.ToParts(out tyear, out tmonth, out tday);
            switch (Format){
                case Formats.Default:
                case Formats.GermanFull:
                    stemp = stemp + tday.ToString("00") + "." + tmonth.ToString("00") + "." + tyear.ToString("0000");
                    break;
                case Formats.GermanShort:
                    // Only the last two digits of the year are kept, e.g. 2024 gives "24".
                    stemp = stemp + tday.ToString("00") + "." + tmonth.ToString("00") + "." + Text.Edit.Righttext(tyear.ToString("0000"), 2);
                    break;
                case Formats.EuropeFull:
                    stemp = stemp + tyear.ToString("0000")  + "-" + tmonth.ToString("00") + "-" + tday.ToString("00");
                    break;
                case Formats.dBase:
                    stemp = stemp + tyear.ToString("0000") + tmonth.ToString("00") + tday.ToString("00");
                    break;
            }
            return stemp;
        }

        /// <summary>
        /// this function returns a string representation of this date
        /// </summary>
        /// <returns>string representation of the date</returns>
        public override string ToString() {
            return this.ToString(Universal.WorldRegions.SystemDefault);
        }

        /// <summary>
        /// this function returns a string representation of this date
        /// </summary>
        /// <param name="Region">the worldregion for the format</param>
        /// <returns>string representation of the date</returns>
        public string ToString(Universal.WorldRegions Region) {
            string returntext;
            string t_t, t_m, t_d;
            int yy, mm, dd;
            this.ToParts(out yy,out mm,out dd);
            // A date with any zero part, such as Null, prints as an empty string.
            if(yy==0 || mm==0 || dd==0) { return "";}
            t_t=yy.ToString();
            t_m = mm.ToString("00");
            t_d = dd.ToString("00");
            switch (Region){
                case Universal.WorldRegions.SystemDefault:
                case Universal.WorldRegions.German:
                    returntext=t_d + "." + t_m + "." + t_t;
                    break;
                case Universal.WorldRegions.Europe:
                default:
                    returntext=t_t + "-" + t_m + "-" + t_d;
                    break;
                case Universal.WorldRegions.US:
                    returntext=t_m + "/" + t_d + "/" + t_t;
                    break;
            }
            return returntext;
        }

        /// <summary>
        /// this converts the instance to an lannevik.Basic.Date /// 
        /// /// </summary>
        /// <returns>converts this instance to a lannevik.Basic.Date</returns>
        public lannevik.Basic.Date ToDate()
        {
            // Reads the same bit fields that ToParts reads.
            return new lannevik.Basic.Date((int)this.value >> 16, (int)(this.value >> 8) & 0xff, (int)this.value & 0xff);
        }

        /// <summary>
        /// returns a DateTime-Object from this instance
        /// </summary>
        /// <returns>the DateTime for this date</returns>
        public DateTime ToDateTime() {
            int yy, mm, dd;
            this.ToParts(out yy, out mm, out dd);
            return new DateTime(yy,mm,dd);
        }

        /// <summary>
        /// check if the instance is null
        /// </summary>
        /// <returns>true, if the instance is null</returns>
        public static bool IsNull(DateCompact Date) {
            return ((object)Date==null);
        }

        /// <summary>
        /// Returns -1, 0 or 1, comparing year, then month, then day; a null argument counts as
        /// earlier, so any date compares greater.
        /// </summary>
        public int Compare(DateCompact Date) {
            int yy, mm, dd;
            int _yy, _mm, _dd;
            int back;
            if (IsNull(Date)) { return 1; }
            this.ToParts(out yy, out mm, out dd);
            Date.ToParts(out _yy, out _mm, out _dd);
            back = lannevik.Basic.Numeric.Compare<int>(yy, _yy);
            if(back==0) { back = lannevik.Basic.Numeric.Compare<int>(mm, _mm);}
            if(back == 0) { back = lannevik.Basic.Numeric.Compare<int>(dd, _dd); }
            if (back < 0) { back = -1;}
            if (back > 0) { back = 1; }
            return back;
        }

        public int Compare(DateTime DateTime) {
            DateCompact right = new DateCompact(DateTime.Year,DateTime.Month,DateTime.Day);
            return Compare(right);
        }

        public bool Equals(DateCompact Right) {
            return (Compare(Right)==0);
        }

        /// <summary>
        /// A null left side is equal only to a null right side; otherwise the dates are compared.
        /// </summary>
        public static bool operator == (DateCompact Left, DateCompact Right) {
            if (IsNull(Left)) { return IsNull(Right); }
            return (Left.Compare(Right) == 0);
        }

        public static bool operator !=( DateCompact Left, DateCompact Right) {
            return !(Left == Right);
        }

        public static bool operator <( DateCompact Left, DateCompact Right) {
            return (Left.Compare(Right) < 0);
        }

        public static bool operator <=( DateCompact Left, DateCompact Right) {
            return (Left.Compare(Right) <= 0);
        }

        public static bool operator >( DateCompact Left, DateCompact Right) {
            return (Left.Compare(Right) > 0);
        }

        public static bool operator >=(DateCompact Left, DateCompact Right) {
            return (Left.Compare(Right) >= 0);
        }

        /// <summary>
        /// Months are split into whole years and a rest, and a rest that runs past December carries
        /// into the next year, e.g. 11 plus 3 months gives month 2 of the following year. Without Days
        /// the day is kept as it is and can end up past the month's last day; otherwise Days are added as whole days.
        /// </summary>
        public void Add(int Years, int Month, int Days) {
            int yy, mm, dd;
            ToParts(out yy, out mm, out dd); 
            yy +=Years;
            yy +=Month/12;
            mm +=Month%12;
            if (mm > 12) { mm -= 12; yy++; }
            this.value=yy<<16 |mm <<8 | dd;
            if (Days != 0) { this.Add((long)Days * lannevik.Basic.DateCalculate.SecondsOfADay); }
        }

        /// <summary>
        /// Mirror of Add: a month that drops below 1 borrows a year, e.g. month 2 minus 3 gives
        /// month 11 of the previous year.
        /// </summary>
        public void Sub(int Years, int Month, int Days) {
            int yy, mm, dd;
            ToParts(out yy, out mm, out dd);
            yy -=Years;
            yy -=Month/12;
            mm -=Month%12;
            if (mm < 1) { mm += 12; yy--; }
            this.value=yy<<16 |mm<<8 | dd;
            if (Days != 0) { this.Sub((long)Days * lannevik.Basic.DateCalculate.SecondsOfADay); }

        }

        /// <summary>
        /// Goes through the Seconds setter, so the result is truncated to a whole day.
        /// </summary>
        public void Add(long Seconds) {
            this.Seconds+=Seconds ;
        }

        public void Sub(long Seconds) {
            this.Seconds-=Seconds;
        }

        public static bool Validate(DateCompact Date) {
            int yy, mm, dd;
            Date.ToParts(out yy, out mm, out dd);
            return Validate(yy, mm, dd);
        }

        /// <summary>
        /// Cheap range checks run first so that DaysOfMonth is only asked for a month between 1 and
        /// 12.
        /// </summary>
        public static bool Validate(int Year, int Month, int Day) {
            bool check=true;
            check &= Day>0;
            check &= Day<32;
            check &= Month>0;
            check &= Month<13;
            check &= Year>=1900;
            if(!check) { return check; }
            check &= Day <= lannevik.Basic.DateCalculate.DaysOfMonth(Year, Month);
            return check;
        }

        public bool IsValid {
            get {
                return Validate(this);
            }
        }

        /// <summary>
        /// Decodes the layout written by the constructors: bits 16 and up hold the year, bits 8-15
        /// the month, bits 0-7 the day.
        /// </summary>
        internal void ToParts(out int Year, out int Month, out int Day) {
            Year = (int)this.value>>16;
            Month = (int)(this.value>>8) & 0xff;
            Day = (int)this.value & 0xff;
        }

    }//class DateCompact
}
