/*
 * A calendar date kept as three public integer fields, where all-zero fields stand for no date.
 * Parsing, formatting and comparison work on the fields directly. Day arithmetic goes through
 * DateCalculate instead: DaysOfDate counts days from the first day of 1900, and the Seconds
 * property turns that count into seconds and back. Any shift by days or seconds therefore rebuilds
 * Year, Month and Day from one number. Comparisons order by Year, then Month, then Day.
 */
using System;
using System.Collections.Generic;
using lannevik.Basic;
using lannevik.StringExtensions;
using lannevik.Transform;

namespace lannevik.Types {
  [Serializable]
  [System.Diagnostics.DebuggerDisplay("{DebuggerDisplay(),nq}")]
  public class Date : IComparer<object> {
    public enum Formats {
      Default = 0,
      EuropeFull = 1,
      EuropeShort = 2,
      GermanFull = 3,
      GermanShort = 13,
      dBase = 101,

      Neutral = -1
    }

    public int Year;

    public int Month;

    public int Day;

    public Date() {
      Day = 0;
      Month = 0;
      Year = 0;
    }

    public Date(Date ts) {
      Year = ts.Year;
      Month = ts.Month;
      Day = ts.Day;
    }

    /// <summary>
    /// The separator decides the field order. A comma means Year,Month,Day and is checked before
    /// anything is cut. Otherwise the text is cut at the first space, then at the first underscore,
    /// and trimmed. It is then read as Day.Month.Year, Year-Month-Day or Month/Day/Year, in that
    /// order of precedence. With none of these it must be eight characters in yyyyMMdd form. Too
    /// few fields throw from the list index, and in the last branch any error becomes the Unknown
    /// String Format exception.
    /// </summary>
    public Date(Text dstr) {
      List<Text> list;
      if(dstr.Contains(',')) {
        list = dstr.Split(',');
        Year = TransformText.TextToInt32Exception(list[0]);
        Month = TransformText.TextToInt32Exception(list[1]);
        Day = TransformText.TextToInt32Exception(list[2]);
        return;
      }
      Text text = dstr;
      if(text.Contains(" ")) {
        text = text.Split(' ')[0];
      }
      if(text.Contains("_")) {
        text = text.Split('_')[0];
      }
      text = text.Trim();
      if(text.Contains(".")) {
        list = text.Split('.');
        Year = TransformText.TextToInt32Exception(list[2]);
        Month = TransformText.TextToInt32Exception(list[1]);
        Day = TransformText.TextToInt32Exception(list[0]);
        return;
      }
      if(text.Contains("-")) {
        list = text.Split('-');
        Year = TransformText.TextToInt32Exception(list[0]);
        Month = TransformText.TextToInt32Exception(list[1]);
        Day   = TransformText.TextToInt32Exception(list[2]);
        return;
      }
      if(text.Contains("/")) {
        list = text.Split('/');
        Year  = TransformText.TextToInt32Exception(list[2]);
        Month = TransformText.TextToInt32Exception(list[0]);
        Day   = TransformText.TextToInt32Exception(list[1]);
        return;
      }
      try {
        Year  = TransformText.TextToInt32Exception(text.Lefttext(4));
        Month = TransformText.TextToInt32Exception(text.Subtext(4, 2));
        Day   = TransformText.TextToInt32Exception(text.Subtext(6, 2));
        return;
      }
      catch(Exception) {}
      throw new Exception("lannevik.Basic.Date : Unknown String Format");
    }

    public Date(DateTime dt) {
      Year = dt.Year;
      Month = dt.Month;
      Day = dt.Day;
    }

    public Date(TimeSpan ts) {
      var dateTime = new DateTime(ts.Ticks);
      Year = dateTime.Year;
      Month = dateTime.Month;
      Day = dateTime.Day;
    }

    public Date(int Years, int Month, int Days) {
      Year = Years;
      this.Month = Month;
      Day = Days;
    }

    public Date(long Value) {
      Seconds = Value;
    }

    public static Date Now {
      get {
        var SystemTime = new x86.NativeSystemTime();
        x86.Native.GetLocalTime(ref SystemTime);
        return new Date(SystemTime.Year, SystemTime.Month, SystemTime.Day);
      }
    }

    public static Date Null {
      get {
        return new Date(0, 0, 0);
      }
    }

    public long DaysOfDate {
      get {
        return DateCalculate.DaysOfDate(this);
      }
    }

    public long DaysOfDateInYear {
      get {
        return DateCalculate.DaysOfDateInYear(this);
      }
    }

    public long Seconds {
      get {
        return DaysOfDate * DateCalculate.SecondsOfADay;
      }
      // Walks forward from 1900 adding whole years while the running total stays at or below
      // value, backs off the last one, then does the same with the months of that year; the
      // remaining whole days plus one become Day. Example: value 2678400 passes 1900 with total 0,
      // January raises the total to 2678400, which is still not above value, and February
      // overshoots, so Month is 2 and Day is 1.
      set {
        int index = 1900;
        long step = 0;
        long total = 0;
        while(total <= value) {
          step = index.DaysOfYear() * DateCalculate.SecondsOfADay;
          total += step;
          index++;
        }
        Year = index - 1;
        total -= step;
        index = 1;
        while(total <= value) {
          step = Year.DaysOfMonth(index) * DateCalculate.SecondsOfADay;
          total += step;
          index++;
        }
        Month = index - 1;
        total -= step;
        step = (value - total) / 86400;
        Day = (int)step + 1;
      }
    }

    public DateCalculate.DayOfWeek DayOfWeek {
      get {
        // DaysOfDate is zero on the first day of 1900, which the enum maps to Monday, and each
        // further day moves one place along the enum.
        return (DateCalculate.DayOfWeek)(DaysOfDate % 7);
      }
    }

    public Date Clone() {
      return new Date(this);
    }

    /// <summary>
    /// The field digits are joined without separators, so equal dates always hash alike. Different
    /// dates can also share a string: year 2001 with month 1 and day 11, and with month 11 and day
    /// 1, both give 2001111.
    /// </summary>
    public override int GetHashCode() {
      return Crypt.Hashes.GetRealHashCode(Year.ToString() + Month.ToString() + Day.ToString());
    }

    public override bool Equals(object obj) {
      // A non-Date argument or null comes back as not equal.
      return obj is Date && this == (Date)obj;
    }

    public string DebuggerDisplay() {
      Text text = new Text();
      text.AppendDebuggerDisplay("Date", ToString(Universal.WorldRegions.SystemDefault), true);
      return text.ToString();
    }

    public override string ToString() {
      return ToString(Universal.WorldRegions.SystemDefault);
    }

    /// <summary>
    /// Default, GermanFull and any value without a case give dd.MM.yyyy. EuropeShort keeps only the
    /// last two digits of a four-digit year. Neutral and dBase give the comma and yyyyMMdd forms
    /// that the Text constructor reads back. Unlike the other ToString overloads, this one does not
    /// turn an all-zero date into an empty string.
    /// </summary>
    public string ToString(Formats Format) {
      Text text = new Text();
      switch(Format) {
      default:
        text += Day.ToString("00") + "." + Month.ToString("00") + "." + Year.ToString("0000");
        break;
      case Formats.GermanShort:
        text += Day.ToString("00") + "." + Month.ToString("00") + "." + Year.ToString("0000").Righttext(2);
        break;
      case Formats.EuropeFull:
        text += Year.ToString("0000") + "-" + Month.ToString("00") + "-" + Day.ToString("00");
        break;
      case Formats.EuropeShort:
        text += Year.ToString("00").Substring(2) + "-" + Month.ToString("00") + "-" + Day.ToString("00");
        break;
      case Formats.dBase:
        text += Year.ToString("0000") + Month.ToString("00") + Day.ToString("00");
        break;
      case Formats.Neutral:
        text.Append(Year.ToString("0000"), ",", Month.ToString("00"), ",", Day.ToString("00"));
        break;
      }
      return (string)text;
    }

    private void ToString(ref System.Text.StringBuilder SB, char CH, int Length)
    {
      switch(CH)
      {
      case 'D':
        if(Length == 2)
        {
          SB.Append(Day.ToString("00"));
        }
        break;
      case 'M':
        if(Length == 2)
        {
          SB.Append(Month.ToString("00"));
        }
        break;
      case 'Y':
        if(Length == 4)
        {
          SB.Append(Year.ToString("0000"));
        }
        else if(Length == 2)
        {
          SB.Append(Year.ToString("0000").Substring(2));
        }
        break;
      }
    }

    /// <summary>
    /// Collects runs of D, M or Y. A run is handed to the private helper when a different letter or
    /// any other character ends it, and other characters are copied as they are. Example: DD.MM.YY
    /// flushes DD at the first dot, MM at the second and YY after the loop. A single D, or a run of
    /// three, adds nothing.
    /// </summary>
    public string ToString(string Format) {
      if(((Year == 0) || (Month == 0)) || (Day == 0)) {
        return "";
      }
      char current = '\0';
      var count = 0;
      var stringBuilder = new System.Text.StringBuilder();
      for(int i = 0; i < Format.Length; i++) {
        char ch = Format[i];
        if(((ch == 'D') || (ch == 'M')) || (ch == 'Y')) {
          if(current == ch)
          {
            count++;
          }
          else
          {
            if(count > 0)
            {
              ToString(ref stringBuilder, current, count);
            }
            current = ch;
            count = 1;
          }
        }
        else
        {
          if(count > 0)
          {
            ToString(ref stringBuilder, current, count);
            count = 0;
          }
          stringBuilder.Append(ch);
        }
      }
      if(count > 0)
      {
        ToString(ref stringBuilder, current, count);
      }
      return stringBuilder.ToString();
    }

    /// <summary>
    /// Europe and any unlisted region give yyyy-MM-dd, German and SystemDefault give dd.MM.yyyy,
    /// and US gives MM/dd/yyyy. Each matches the field order the Text constructor uses for that
    /// separator, though the year is not zero-padded here.
    /// </summary>
    public string ToString(Universal.WorldRegions Region) {
      if(((Year == 0) || (Month == 0)) || (Day == 0)) {
        return "";
      }
      string result;
      string year = Year.ToString();
      string month = Month.ToString("00");
      string day = Day.ToString("00");
      switch(Region) {
      case Universal.WorldRegions.Europe:
      default:
        result = year + "-" + month + "-" + day;
        break;
      case Universal.WorldRegions.German:
      case Universal.WorldRegions.SystemDefault:
        result = day + "." + month + "." + year;
        break;
      case Universal.WorldRegions.US:
        result = month + "/" + day + "/" + year;
        break;
      }
      return result;
    }

    public DateTime ToDateTime() {
      return new DateTime(Year, Month, Day);
    }

    /// <summary>
    /// The object cast forces a reference check, so the overloaded == is not called, which would
    /// recurse back into IsNull.
    /// </summary>
    public static bool IsNull(Date Date) {
      return (object)Date == null;
    }

    public int Compare(object Left, object Right) {
      return Compare(Left as Date, Right as Date);
    }

    public static int Compare(Date Left, Date Right) {
      int result = Universal.NullComparer.Compare(Left, Right);
      if(result != 0) {
        return result;
      }
      result = Numeric.Compare(Left.Year, Right.Year);
      if(result == 0) {
        result = Numeric.Compare(Left.Month, Right.Month);
      }
      if(result == 0) {
        result = Numeric.Compare(Left.Day, Right.Day);
      }
      if(result < 0) {
        result = -1;
      }
      if(result > 0) {
        result = 1;
      }
      return result;
    }

    /// <summary>
    /// A null argument gives 1, so any date sorts after null; the instance call itself needs a
    /// non-null left side.
    /// </summary>
    public int CompareTo(Date Date) {
      if(IsNull(Date)) {
        return 1;
      }
      int result = Numeric.Compare(Year, Date.Year);
      if(result == 0) {
        result = Numeric.Compare(Month, Date.Month);
      }
      if(result == 0) {
        result = Numeric.Compare(Day, Date.Day);
      }
      if(result < 0) {
        result = -1;
      }
      if(result > 0) {
        result = 1;
      }
      return result;
    }

    public int Compare(DateTime DateTime) {
      var date = new Date(DateTime.Year, DateTime.Month, DateTime.Day);
      return CompareTo(date);
    }

    public bool Equals(Date Right) {
      return CompareTo(Right) == 0;
    }

    /// <summary>
    /// Two nulls are equal; a null on one side only compares as unequal.
    /// </summary>
    public static bool operator ==(Date Left, Date Right) {
      if(IsNull(Left)) return IsNull(Right);
      return Left.CompareTo(Right) == 0;
    }

    public static bool operator !=(Date Left, Date Right) {
      return !(Left == Right);
    }

    /// <summary>
    /// These operators call CompareTo on Left, so Left must not be null, while a null Right counts
    /// as smaller.
    /// </summary>
    public static bool operator <(Date Left, Date Right) {
      return Left.CompareTo(Right) < 0;
    }

    public static bool operator <=(Date Left, Date Right) {
      return Left.CompareTo(Right) <= 0;
    }

    public static bool operator >(Date Left, Date Right) {
      return Left.CompareTo(Right) > 0;
    }

    public static bool operator >=(Date Left, Date Right) {
      return Left.CompareTo(Right) >= 0;
    }

    /// <summary>
    /// Whole years in Month go to Year and the rest to Month, carrying past December. The day
    /// shift goes through Seconds, which rebuilds all three fields.
    /// </summary>
    public void Add(int Years, int Month, int Days) {
      Year += Years;
      Year += Month / 12;
      this.Month += Month % 12;
      if(this.Month > 12) { this.Month -= 12; Year++; }
      // This runs even when Days is zero, so the get-and-set round trip also rolls an overflowing
      // day forward. Day 31 in February of a non-leap year counts 61 days into the year and comes
      // back as day 3 of March.
      Seconds += Days * 86400;
    }

    /// <summary>
    /// Mirrors Add, borrowing a year when Month drops below 1. Example: Month 2 with Sub(0, 3, 0)
    /// becomes Month 11 of the previous year.
    /// </summary>
    public void Sub(int Years, int Month, int Days) {
      Year -= Years;
      Year -= Month / 12;
      this.Month -= Month % 12;
      if(this.Month < 1) { this.Month += 12; Year--; }
      Seconds -= Days * 86400;
    }

    public void Add(long Seconds) {
      this.Seconds += Seconds;
    }

    /// <summary>
    /// The setter rounds down to whole days, so taking away even one second moves the date back a
    /// full day.
    /// </summary>
    public void Sub(long Seconds) {
      this.Seconds -= Seconds;
    }

    public static bool Validate(Date Date) {
      return Validate(Date.Year, Date.Month, Date.Day);
    }

    /// <summary>
    /// Years before 1900 fail because the day counting starts there. Month is checked to lie
    /// between 1 and 12 before DaysOfMonth indexes its table, and any exception still yields false.
    /// </summary>
    public static bool Validate(int Year, int Month, int Day) {
      try {
        if(((Day <= 0) || (Month <= 0)) || (Month >= 13)) {
          return false;
        }
        if(Year < 1900) {
          return false;
        }
        if(Day > Year.DaysOfMonth(Month)) {
          return false;
        }
        return true;
      }
      catch(Exception) {}
      return false;
    }

    public bool IsValid {
      get {
        return Validate(this);
      }
    }
  }
}
