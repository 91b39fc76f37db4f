using lannevik.x86;
using lannevik.Crypt;
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Diagnostics;
using System.Xml.Serialization;

namespace lannevik.Types
{
  /// <summary>Zeitstempel mit Date- und Time-Feldern</summary>
  /// <seealso cref="lannevik.Types.Text"/>
  /// <seealso cref="Format"/>
  /// <seealso cref="System.TimeSpan"/>
  [Serializable]
  [DebuggerDisplay("{DebuggerDisplay(),nq}")]
  [TypeConverter(typeof(TimeStampConverter))]
  public class TimeStamp : IComparer<object>
  {
    /// <summary>Datum</summary>
    public Date date;
    /// <summary>Uhrzeit</summary>
    public Time time;
    /// <summary>Zeitformat</summary>
    private static Formats format;

    /// <summary>
    /// Template for Null. Every caller gets its own copy, so Set, Add, Sub or the Compact setter
    /// on a Null value does not change it for later users.
    /// </summary>
    private static readonly TimeStamp null_value = new TimeStamp();

    /// <summary>Zeitformat-Bezeichner</summary>
    public enum Formats
    {
      /// <summary>Vorgabewert (Europäische vollständige Formatierung)</summary>
      /// <remarks><c>1962-04-17 00:00:00</c></remarks>
      Default,
      /// <summary>Europäische vollständige Formatierung</summary>
      /// <remarks><c>1962-04-17 12:30:10</c></remarks>
      EuropeFull,
      /// <summary>Europäische Kurzformatierung (ohne Sekunden)</summary>
      /// <remarks><c>1962-04-17 12:30</c></remarks>
      EuropeYearToMinute,
      /// <summary>Deutsche Kurzformatierung (ohne Sekunden)</summary>
      /// <remarks><c>9.1.1988 09:35</c></remarks>
      GermanYearToMinute,
      /// <summary>Deutsche Kurzformatierung (ohne Sekunden und ohne Jahrhundert)</summary>
      /// <remarks><c>9.1.88 09:35</c></remarks>
      GermanYearShortToMinute = GermanYearToMinute + 10,
      /// <summary>Deutsche lange Kurzformatierung (ohne Sekunden)</summary>
      /// <remarks><c>26.12.2008   15:30</c></remarks>
      WideGermanYearToMinute = GermanYearToMinute + 1000,
      /// <summary>Horizontale Ausgabe nach japanischer Art</summary>
      /// <remarks><c>1962-04-17 - 12:30:10</c></remarks>
      DelimiterDotted = 10000,
      /// <summary>Invariante Kulturformatierung nach ISO 8601</summary>
      /// <remarks><c>1962-04-17;12:30:10</c></remarks>
      Neutral = -1,
      /// <summary>Lange Formatierung, wie EuropeFull</summary>
      Long = EuropeFull,
      /// <summary>Datum und Uhrzeit, wie EuropeFull</summary>
      DateTime = EuropeFull,
    }

    /// <summary>Neuen Zeitstempel mit den aktuellen Werten erstellen</summary>
    /// <remarks>
    ///   <note type="note">Zusätzliche Informationen finden Sie unter <see cref="lannevik.Types.TimeStamp.TimeStamp()" /></note>
    /// </remarks>
    public TimeStamp()
    {
      // Date and time are built separately by their own parameterless constructors. What values
      // they hold is decided in Date and Time, not here.
      date = new Date();
      time = new Time();
    }

    /// <summary>Neuen Zeitstempel mit dem Wert des TimeStamp-Parameters erstellen</summary>
    /// <param name="ts">Quelle zum Kopieren</param>
    /// <remarks>
    ///   <note type="note">Zusätzliche Informationen finden Sie unter <see cref="lannevik.Types.TimeStamp.TimeStamp(TimeStamp)" /></note>
    /// </remarks>
    public TimeStamp(TimeStamp ts)
    {
      // New Date and Time objects are built, so Add or Sub on the copy leaves the source's parts
      // untouched.
      date = new Date(ts.date);
      time = new Time(ts.time);
    }

    /// <summary>Neuen Zeitstempel aus einen System.TimeSpan-Wert erstellen</summary>
    /// <param name="ts">Interne .NET TimeSpan-Struktur</param>
    /// <remarks>
    ///   <note type="note">Zusätzliche Informationen finden Sie unter <see cref="TimeStamp.TimeStamp(TimeSpan)" /></note>
    /// </remarks>
    public TimeStamp(TimeSpan ts)
    {
      date = new Date(ts);
      time = new Time(ts);
    }

    /// <summary>Zeitstempel mit den Teileinträgen erstellen</summary>
    /// <param name="Year">Jahreszahl als vierstelliger Wert (0..9999)</param>
    /// <param name="Month">Monatszahl (1..12)</param>
    /// <param name="Day">Tageszahl (1..31)</param>
    /// <param name="Hour">Stundenzahl (0..23)</param>
    /// <param name="Minute">Minutenzahl (1...59)</param>
    /// <param name="Seconds">Sekundenzahl (0..59)</param>
    /// <remarks>
    ///   <note type="note">Beispiel</note>
    /// <code lang="cs">
    /// TimeStamp Ts = new TimeStamp(1962, 4, 17, 13, 30, 10);
    /// </code>
    /// </remarks>
    public TimeStamp(int Year, int Month, int Day, int Hour, int Minute, int Seconds)
    {
      date = new Date(Year, Month, Day);
      time = new Time(Hour, Minute, Seconds);
    }

    /// <summary>Zeitstempel mit einem .Net-Zeitobjekt erstellen</summary>
    /// <param name="DT">Zeitstempel vom Typ <c>System.DateTime</c></param>
    /// <remarks>
    /// <note type="note">Beispiel</note>
    /// <code lang="cs">
    /// DateTime dt;
    /// dt = DateTime.Now;
    /// TimeStamp Ts = new TimeStamp(dt);
    /// </code>
    /// </remarks>
    public TimeStamp(DateTime DT)
    {
      date = new Date(DT);
      time = new Time(DT);
    }

    /// <summary>Neue Zeitstempelvariable aus dem Datum erstellen</summary>
    /// <param name="Date">Objekt mit Datumsangaben</param>
    public TimeStamp(Date Date)
    {
      // The caller's Date is cloned so later Add or Sub here does not alter it. The time is fixed
      // at 0:00:00.
      date = Date.Clone();
      time = new Time(0, 0, 0);
    }

    /// <summary>Neue Zeitstempelvariable aus dem Datum und der Uhrzeit erstellen</summary>
    /// <param name="Date">Objekt mit Datumsangaben</param>
    /// <param name="Time">Objekt mit Uhrzeitangaben</param>
    public TimeStamp(Date Date, Time Time)
    {
      date = Date.Clone();
      time = Time.Clone();
    }

    /// <summary>Neue TiemStamp Variable aus einem Unixtimestamp generieren</summary>
    /// <param name="Value">UnixTimeStamp erzeugt an allen Unixsystemen mit Aufruf von: <c>time_t GetUnixTimeStamp(NULL)</c></param>
    /// <example>
    /// <h4>Beispiel</h4>
    /// <code lang="c">
    /// time_t T;
    /// int I;
    /// 
    /// T = GetUnixTimeStamp(NULL);
    /// I = ToCString(&T);
    /// // Unixzeitstring: "Thu Jul  2 14:32:55 2009\n"
    /// </code>
    /// </example>
    /// <example>
    /// <h4>Beispiel</h4>
    /// <code lang="cs">
    /// // Erzeugt einen Stempel für den 2.07.2009 um 15:38:22 Uhr
    /// TimeStamp dts = new TimeStamp(1246538302);
    /// </code>
    /// <h4>Name in Unix und Unixähnlichen Systemen</h4>
    /// <code lang="c">
    /// inline time_t GetUnixTimeStamp(time_t *toktime)
    ///   {
    ///     if (toktime == NULL)
    ///       return toktime = (time(NULL));
    ///     else
    ///       return *toktime = (time(NULL));
    ///   }
    /// </code>
    /// </example>
    public TimeStamp(long Value)
    {
      // Order matters: the date is built first. date.Seconds then gives the count at the start of
      // that day, and only the remainder goes to Time. For example, a Value 3661 past the day's
      // start gives a time of 1:01:01.
      date = new Date(Value);                             // Setze Datum
      time = new Time(Value - date.Seconds);              // Setze Zeit
    }

    /// <summary>Neuen Zeitstempel aus einer <c>NativeSystemTime</c>-Structure erstellen</summary>
    /// <param name="Timestamp">Interne Windows <c>NativeSystemTime</c>-Structure</param>
    public TimeStamp(NativeSystemTime Timestamp)
    {
      date = new Date(Timestamp.Year, Timestamp.Month, Timestamp.Day);
      time = new Time(Timestamp.Hour, Timestamp.Minute, Timestamp.Second);
    }

    /// <summary>Neuen Zeitstempel aus einer <c>NativeFileTime</c>-Structure erstellen</summary>
    /// <param name="Timestamp">Interne Windows <c>NativeFileTime</c>-Structure</param>
    public TimeStamp(NativeFileTime Timestamp)
    {
      // The file time is converted to a system time first, and only its second-precision fields
      // are taken over.
      NativeSystemTime LocalTime = Timestamp.ToSystemTime();
      date = new Date(LocalTime.Year, LocalTime.Month, LocalTime.Day);
      time = new Time(LocalTime.Hour, LocalTime.Minute, LocalTime.Second);
    }

    /// <summary>Neue TimeStamp-Variable an Hand eines formatierten Zeitstempels erstellen</summary>
    /// <param name="timestamp">Zeitstempel als Formatierter (freies Format) String</param>
    /// <example>
    ///   <h4>Beispiel 1</h4>
    ///   <code lang="cs">TimeStamp Stamp = new TimeStamp("1962-04-17 13:30:10");</code>
    ///   <h4>Beispiel 2</h4>
    ///   <code lang="cs">TimeStamp Stamp = new TimeStamp("2008-10-15,19:23:10");</code>
    ///   <h4>Beispiel 3</h4>
    ///   <code lang="cs">TimeStamp Stamp = new TimeStamp("1962-04-17;13:0");</code>
    ///   <h4>Beispiel 4</h4>
    ///   <code lang="cs">TimeStamp Stamp = new TimeStamp("17.04.1962 13:15:20");</code>
    /// </example>
    public TimeStamp(string timestamp)
    {
      // All string forms go through Set(Text), which chooses the separator.
      Set((Text)timestamp);
    }

    /// <summary>Gibt den Date-Time-Wert als Ticks zurück</summary>
    /// <value>Der Wert für die Genauigkeit tiefer flüchtiger Zeiten</value>
    public long Ticks
    {
      get
      {
        // The local shadows the date field, so the fields are read through this. Year, month and
        // day must fit DateTime's ranges, or the constructor throws ArgumentOutOfRangeException.
        // Year 0 and month 0 are rejected.
        DateTime date = new DateTime(this.date.Year, this.date.Month, this.date.Day,
            time.Hour, time.Minute, time.Second, DateTimeKind.Utc);
        return date.Ticks;
      }
    }

    /// <summary>Gibt einen fortlaufenden Sekundenzähler mit bezug auf den x-MEZ 1.1 0:0 zurück</summary>
    /// <value>Der Wert steht für Dateisystemangaben zur Verfügung</value>
    public long Seconds
    {
      // This is the sum of the day-start count and the seconds within the day. The setter splits
      // the value the same way the long constructor does.
      get { return date.Seconds + time.Seconds; }
      set
      {
        date = new Date(value);
        time = new Time(value - date.Seconds);
      }
    }

    /// <summary>Zeitstempelformatieren</summary>
    /// <remarks>
    ///   <note type="note">Zusätzliche Informationen finden Sie unter <see cref="lannevik.Types.TimeStamp.Format" /></note>
    /// </remarks>
    public Formats Format
    {
      // The backing field is static, so setting Format on one instance changes it for every
      // TimeStamp.
      get { return format; }
      set { format = value; }
    }

    /// <summary>Gibt den Wochentag eines Datums als <see cref="DateCalculate.DayOfWeek">DayOfWeek</see>-Typ zurück</summary>
    /// <remarks>
    ///   <note type="note">Zusätzliche Informationen finden Sie unter <see cref="lannevik.Types.TimeStamp.DayOfWeek" /></note>
    /// </remarks>
    public DateCalculate.DayOfWeek DayOfWeek { get { return date.DayOfWeek; } }

    /// <summary>Stellt eine vollwertige Kopie des TimeStamp-Objektes bereit</summary>
    /// <returns>Eine exakte Kopie des Objektes (Daten und Methoden)</returns>
    /// <remarks>
    ///   <note type="note">Zusätzliche Informationen finden Sie unter <see cref="lannevik.Types.TimeStamp.Clone()" /></note>
    /// </remarks>
    public TimeStamp Clone()
    {
      return new TimeStamp(this);
    }


    /// <summary>Ausgabe eines formatierten Zeitstempel in einen Debugger</summary>
    /// <returns>Formatierter Zeitstempel</returns>
    /// <returns>Datumsstruktur als formatierten Textwert</returns>
    /// <remarks>
    ///   <note type="note">Zusätzliche Informationen finden Sie unter <see cref="lannevik.Types.TimeStamp.DebuggerDisplay" /></note>
    /// </remarks>
    public string DebuggerDisplay()
    {
      Text Ret = new Text();
      // A null delimiter selects the "_" separator in the Default branch of ToString.
      Ret.AppendDebuggerDisplay("TimeStamp", this.ToString(Formats.Default, null), true);
      return Ret.ToString();
    }

    /// <summary>Formatierten Zeitstempel ausgeben</summary>
    /// <remarks>
    ///   <note type="note">Zusätzliche Informationen finden Sie unter <see cref="lannevik.Types.TimeStamp.ToString()" /></note>
    /// </remarks>
    public override string ToString()
    {
      // A null delimiter means the output is joined with "_", not with a blank.
      return ToString(Formats.Default, null);
    }

    /// <summary>Formatierten Zeitstempel für ein bestimmtes Format ausgeben</summary>
    /// <param name="Format">Ausgabeformat</param>
    /// <remarks>
    ///   <note type="note">Zusätzliche Informationen finden Sie unter <see cref="lannevik.Types.TimeStamp.ToString(Formats)" /></note>
    /// </remarks>
    public string ToString(Formats Format)
    {
      // This overload joins date and time with a single blank, except in the Neutral format.
      return ToString(Format, " ");
    }

    /// <summary>Formatierten Zeitstempel für ein bestimmtes Format ausgeben</summary>
    /// <param name="Format">Ausgabeformat</param>
    /// <param name="Delemiter">Trennzeichen für die überschauliche Ausgabe</param>
    /// <remarks>
    ///   <note type="note">Zusätzliche Informationen finden Sie unter <see cref="lannevik.Types.TimeStamp.ToString(Formats, String)" /></note>
    /// </remarks>
    public string ToString(Formats Format, string Delemiter)
    {
      Text Ret = new Text();

      // From here on Delemiter is never null or empty. Null and "" both become "_".
      if (Delemiter == null || Delemiter.IsEmpty()) Delemiter = "_";
      try
      {
        switch (Format)
        {
          // Neutral always uses ';' and ignores the delimiter, because Set(Text) checks for ';'
          // first and so reads this form back.
          case Formats.Neutral:
            {
              Ret.Append(date.ToString(Date.Formats.Neutral), ";", time.ToString(Time.Formats.Neutral));
              break;
            }
          // Any value not listed, including unknown casts of the enum, is formatted like Default.
          case Formats.Default:
          default:
            {
              Ret = (date.ToString(Date.Formats.EuropeFull) + Delemiter +
                time.ToString(Time.Formats.Default));
              break;
            }
          case Formats.EuropeFull:
            {
              Ret = (date.ToString(Date.Formats.EuropeFull) + Delemiter +
                time.ToString(Time.Formats.HourMinuteSeconds));
              break;
            }
          case Formats.EuropeYearToMinute:
            {
              Ret = (date.ToString(Date.Formats.EuropeFull) + Delemiter +
                time.ToString(Time.Formats.HourMinute));
              break;
            }
          case Formats.GermanYearToMinute:
            {
              Ret = (date.ToString(Date.Formats.GermanFull) + Delemiter +
                time.ToString(Time.Formats.HourMinute));
              break;
            }
          case Formats.GermanYearShortToMinute:
            {
              Ret = (date.ToString(Date.Formats.GermanShort) + Delemiter +
                time.ToString(Time.Formats.HourMinute));
              break;
            }
          case Formats.WideGermanYearToMinute:
            {
              if (Delemiter.IsEmpty()) Delemiter = "   ";
              Ret = (date.ToString(Date.Formats.GermanFull) + Delemiter +
                time.ToString(Time.Formats.HourMinute));
              break;
            }
          case Formats.DelimiterDotted:
            {
              if (Delemiter.IsEmpty()) Delemiter = " - ";
              Ret = (date.ToString(Date.Formats.EuropeFull) + Delemiter +
                time.ToString(Time.Formats.HourMinuteSecondsDotted));
              break;
            }
        }
      }
      catch (Exception) { }
      return Ret;
    }

    /// <summary>Zeitstempel nach BC Dateiformat formatieren</summary>
    /// <param name="Format">BC Dateiformat nach OpenGroup Message Catalog</param>
    /// <remarks>
    ///   <note type="note">Zusätzliche Informationen finden Sie unter <see cref="lannevik.Types.TimeStamp.ToString(String)" /></note>
    /// </remarks>
    public string ToString(string Format)
    {
      // The date fills its placeholders first, and the partly filled string becomes the format the
      // time works on.
      string Buffer = this.date.ToString(Format);
      return this.time.ToString(Buffer);
    }

    /// <summary>Eine Zeitstempelvariable im neutralen Format ausgeben</summary>
    /// <returns>Neutrales Ausgabeformat (Invariant Kultur Output)</returns>
    /// <remarks>
    ///   <note type="note">Zusätzliche Informationen finden Sie unter <see cref="lannevik.Types.TimeStamp.ToCultureInvariant()" /></note>
    /// </remarks>
    public string ToCultureInvariant()
    {
      // The " " argument has no effect, because the Neutral branch always joins with ';'.
      return this.ToString(Formats.Neutral, " ");
    }

    /// <summary>Gibt einen TimeStamp-Wert in culture invariant zurück</summary>
    /// <param name="TS">TimeStamp-Wert in culture invariant</param>
    public static TimeStamp ParseCultureInvariant(string TS)
    {
      // This parses through the string constructor, which splits on ';' before it tries any other
      // separator.
      return new TimeStamp(TS);
    }

    /// <summary>Implizite Konversion nach System-Zeit</summary>
    /// <param name="Timestamp">Zeitstempel vom Typ <c>TimeStamp</c></param>
    /// <returns>Das .Net <c>DateTime</c>-Objekt</returns>
    public static implicit operator DateTime(TimeStamp Timestamp)
    {
      // The result has DateTimeKind.Unspecified and second precision. Fields outside DateTime's
      // ranges make the constructor throw.
      return new DateTime(Timestamp.date.Year, Timestamp.date.Month, Timestamp.date.Day,
          Timestamp.time.Hour, Timestamp.time.Minute, Timestamp.time.Second);
    }

    /// <summary>Implizite Konversion von Date nach Timestamp</summary>
    /// <param name="Date">Variable mit Datumsangabe vom Typ <c>Date</c></param>
    /// <remarks>Datum wird auf 0:00:00 Uhr normalisiert</remarks>
    public static implicit operator TimeStamp(Date Date)
    {
      // Only the date fields are used, and the time is midnight.
      return new TimeStamp(Date.Year, Date.Month, Date.Day, 0, 0, 0);
    }

    /// <summary>Normalisiert die Zeitstempelvariable nach UTC, korrigiert aber nicht die Zeitzonenfehler</summary>
    /// <returns>Neues korrigiertes UTC Zeitstempelobjekt</returns>
    /// <remarks>
    ///   <note type="note">Zusätzliche Informationen finden Sie unter <see cref="lannevik.Types.TimeStamp.ToUTC()" /></note>
    /// </remarks>
    public TimeStamp ToUTC()
    {
      TimeStamp UTC = this.Clone();

      // ToDateTime yields an Unspecified value, which the current machine time zone treats as
      // local. It is shifted by that zone's offset for the date.
      UTC = new TimeStamp(TimeZone.CurrentTimeZone.ToUniversalTime(UTC.ToDateTime()));

      return UTC;
    }

    /// <summary>Normalisiert die Zeitstempelvariable nach einem UTC Zeitstempelvariableninhalt auf die lokale Zeit korrigiert Zeitzonenfehler</summary>
    /// <returns>Neues korrigiertes UTC Zeitstempelobjekt</returns>
    /// <remarks>
    ///   <note type="note">Zusätzliche Informationen finden Sie unter <see cref="lannevik.Types.TimeStamp.UtcToLocalTime()" /></note>
    /// </remarks>
    public TimeStamp UtcToLocalTime()
    {
      TimeStamp UTC = this.Clone();

      // The Unspecified value from ToDateTime is treated as UTC and shifted by the machine's local
      // offset for that date.
      UTC = new TimeStamp(TimeZone.CurrentTimeZone.ToLocalTime(UTC.ToDateTime()));

      return UTC;
    }

    /// <summary>Datum und Zeit ausgeben</summary>
    /// <returns>Zusammengesetzte Aus- und Eingabedatenstruktur</returns>
    /// <remarks>
    ///   <note type="note">Zusätzliche Informationen finden Sie unter <see cref="lannevik.Types.TimeStamp.ToDateTime()" /></note>
    /// </remarks>
    public DateTime ToDateTime()
    {
      // Seconds are the finest unit, and the kind is Unspecified.
      return new DateTime(date.Year, date.Month, date.Day,
          time.Hour, time.Minute, time.Second);
    }

    /// <summary>Den internen Zeitstempelwert in ein NativeSystemTime Objekt zurückgeben</summary>
    /// <returns>Windows Nativer Objektzeitstempel</returns>
    /// <remarks>
    ///   <note type="note">Zusätzliche Informationen finden Sie unter <see cref="lannevik.Types.TimeStamp.ToNativeSystemTime()" /></note>
    /// </remarks>
    public NativeSystemTime ToNativeSystemTime()
    {
      NativeSystemTime SysTime = new NativeSystemTime();

      // Each field is cast to ushort without a check, so a negative or too-large value wraps
      // instead of failing.
      SysTime.Year = (ushort)date.Year;
      SysTime.Month = ((ushort)date.Month);
      SysTime.Day = ((ushort)date.Day);
      SysTime.Hour = ((ushort)time.Hour);
      SysTime.Minute = ((ushort)time.Minute);
      SysTime.Second = ((ushort)time.Second);

      return SysTime;
    }

    /// <summary>Den internen Zeitstempelwert in ein NativeFileTime Objekt zurückgeben</summary>
    /// <returns>Windows Nativer Objektzeitstempel</returns>
    /// <remarks>
    ///   <note type="note">Zusätzliche Informationen finden Sie unter <see cref="lannevik.Types.TimeStamp.ToNativeFileTime()" /></note>
    /// </remarks>
    public NativeFileTime ToNativeFileTime()
    {
      NativeSystemTime SysTime = this.ToNativeSystemTime();

      // Going through NativeSystemTime keeps second precision and drops milliseconds.
      return new NativeFileTime(SysTime);
    }

    public int Compare(object Left, object Right)
    {
      return Compare(Left as TimeStamp ?? (TimeStamp)(Left as Date), Right as TimeStamp ?? (TimeStamp)(Right as Date));
    }

    public static int Compare(TimeStamp Left, TimeStamp Right)
    {
      int Buffer;

      // The date decides first, and the time is compared only when the dates are equal.
      Buffer = Date.Compare(Left.date, Right.date);

      if (Buffer != 0)
        return Buffer;

      return Time.Compare(Left.time, Right.time);
    }

    /// <summary>Kompatibilität zu .Net DateTime</summary>
    public int Compare(DateTime dt)
    {
      // The date part decides, and the time is consulted only on a tie.
      int Buffer = this.date.Compare(dt);

      if (Buffer == 0)
        Buffer = this.time.CompareTo(dt);

      return Buffer;
    }

    /// <summary>Vergleicht die internen Vergleichswerte des TimeStamp-Objekts mit dem einer anderen Instanz und gibt eine ganze Zahl zurück, die angibt, ob der Wert dieser Instanz kleiner, gleich oder größer als der des anderen Objekts ist.</summary>
    public int CompareTo(TimeStamp ts)
    {
      int Cmp;

      // A null ts throws NullReferenceException when its date is read.
      Cmp = this.date.CompareTo(ts.date);
      if (Cmp == 0)
        Cmp = this.time.CompareTo(ts.time);

      return Cmp;
    }

    public int CompareTo(object ts)
    {
      // A value that is not a TimeStamp becomes null here, and CompareTo then throws.
      return CompareTo(ts as TimeStamp);
    }

    /// <summary>NULL TimeStamp-Konstante</summary>
    /// <value>Ungültiger Inhalt (0.0.0.0);</value>
    /// <seealso cref="lannevik.Types.TimeStamp" />
    public static TimeStamp Null
    {
      // A new copy of the shared template is returned on every call.
      get { return null_value.Clone(); }
    }

    /// <summary>Systemzeit</summary>
    /// <value>Die Systemzeit als lesbare Datenvariable</value>
    public static TimeStamp Now
    {
      get
      {
        NativeSystemTime T = new NativeSystemTime();

        // Local time is read from the native call. Any sub-second part is dropped by the
        // constructor call below.
        Native.GetLocalTime(ref T);

        return new TimeStamp((int)T.Year, (int)T.Month, (int)T.Day,
            (int)T.Hour, (int)T.Minute, (int)T.Second);
      }
    }

    /// <summary>TimeStamp Wertzuweisung</summary>
    /// <param name="ts">Zu kopierender Inhalt</param>
    public void Set(TimeStamp ts)
    {
      date = new Date(ts.date);
      time = new Time(ts.time);
    }

    /// <summary>TimeStamp Wertzuweisung</summary>
    /// <param name="dt">Zu kopierender Inhalt</param>
    public void Set(DateTime dt)
    {
      date = new Date(dt);
      time = new Time(dt);
    }

    /// <summary>TimeStamp Wertzuweisung</summary>
    /// <param name="dtstr">Zeit als Text</param>
    public void Set(Text dtstr)
    {
      List<Text> strlist;

      // ';' is checked first because it is the Neutral separator. Only the first two parts are
      // used.
      if (dtstr.Contains(";"))
      {
        strlist = dtstr.Split(';');

        // Erwartet wird ein TimeStamp Date auf 10 Bytes
        // Time auf 8 Bytes normalisiert
        date = new Date(strlist[0]);          // 0.DDMMYYYY
        time = new Time(strlist[1]);          // 1.HHmmSS
        return;
      }

      // The separator priority is '_', then 'T', then a blank. A text such as
      // "2008-10-15,19:23:10" has none of them and stays one part.
      if (dtstr.Contains("_"))
        strlist = dtstr.Split('_');
      else if (dtstr.Contains("T"))
        strlist = dtstr.Split('T');
      else
        strlist = dtstr.Split(' ');

      // Exactly two parts are read as date and time. Any other count falls back to parsing the
      // whole text as a date.
      if (strlist.Count == 2)
      {
        date = new Date(strlist[0]);          // 0.DDMMYYYY
        time = new Time(strlist[1]);          // 1.HHmmSS
      }
      else
      {
        date = new Date(dtstr);               // Gesamt DD.MM.YYYY
        // The time is taken from position 8 on only when the text left after RemoveAllChar is
        // longer than eight characters. Otherwise the time comes from the parameterless Time
        // constructor.
        if (dtstr.RemoveAllChar("1234567890", true).Length > 8)
          time = new Time(dtstr.Subtext(8));      // 8 Zeichen für den Datumsbereich, alles andere
        else
          time = new Time();
      }
    }

    /// <summary>Setzt das Datum des TimeStamps</summary>
    /// <param name="dt">Zeitstempel</param>
    public void SetDate(DateTime dt)
    {
      // Set replaces the time as well as the date.
      Set(dt);
    }

    /// <summary>Setzt das Datum des TimeStamps</summary>
    /// <param name="dstr">Zeitstempel</param>
    public void SetDate(string dstr)
    {
      // Set(Text) replaces both date and time from the text.
      Set((Text)dstr);
    }

    /// <summary>Setzt den zeitlichen Inhalt des TimeStamps</summary>
    /// <param name="dt">Zeitstempel</param>
    public void SetTime(DateTime dt)
    {
      time = new Time(dt);
    }

    /// <summary>Setzt den zeitlichen Inhalt des TimeStamps</summary>
    /// <param name="tstr">Zeitstempel</param>
    public void SetTime(string tstr)
    {
      time = new Time((Text)tstr);
    }

    /// <summary>Date-Time-Werte addieren</summary>
    /// <returns>Modifizerter Zeitstempel</returns>
    /// <remarks>
    ///   <note type="note">Zusätzliche Informationen finden Sie unter <see cref="lannevik.Types.TimeStamp.Add(Int32, Int32, Int32, Int32, Int32, Int32)" /></note>
    /// </remarks>
    /// <seealso cref="lannevik.Types.TimeStamp" />
    public TimeStamp Add(int Year, int Month, int Day, int Hour, int Minute, int Seconds)
    {
      // Date and time are changed independently, then the time's overflow is carried into the
      // date. The same instance is returned, so the change is visible to every holder.
      date.Add(Year, Month, Day);
      time.Add(Hour, Minute, Seconds);
      this.Seconds = this.Seconds;

      return this;
    }

    /// <summary>Date-Time-Werte subtrahieren</summary>
    /// <returns>Modifizerter Zeitstempel</returns>
    /// <remarks>
    ///   <note type="note">Zusätzliche Informationen finden Sie unter <see cref="lannevik.Types.TimeStamp.Sub(Int32, Int32, Int32, Int32, Int32, Int32)" /></note>
    /// </remarks>
    /// <seealso cref="lannevik.Types.TimeStamp" />
    public TimeStamp Sub(int Year, int Month, int Day, int Hour, int Minute, int Seconds)
    {
      // Date and time are subtracted independently on this instance, which is also returned; a
      // negative time borrows from the date.
      date.Sub(Year, Month, Day);
      time.Sub(Hour, Minute, Seconds);
      this.Seconds = this.Seconds;

      return this;
    }

    /// <summary>Logischer Vergleich, ob der Inhalt einer TimeStamp-Variable Größer einem anderen ist</summary>
    /// <param name="Left">Zeitstempel als linker Operand des Vergleich</param>
    /// <param name="Right">Zeitstempel als rechter Operand des Vergleich</param>
    /// <returns>Gibt <c>true</c> zurück, wenn die TimeStamp-Variable größer ist als die Vergleichsvariable</returns>
    public static bool operator >(TimeStamp Left, TimeStamp Right)
    {
      // Left is dereferenced, and a null Right throws inside CompareTo. All the comparison
      // operators share this.
      return Left.CompareTo(Right) > 0;
    }

    /// <summary>Logischer Vergleich, ob der Inhalt einer TimeStamp-Variable Kleiner einem anderen ist</summary>
    /// <param name="Left">Zeitstempel als linker Operand des Vergleich</param>
    /// <param name="Right">Zeitstempel als rechter Operand des Vergleich</param>
    /// <returns>Gibt <c>true</c> zurück, wenn die TimeStamp-Variable kleiner ist als die Vergleichsvariable</returns>
    public static bool operator <(TimeStamp Left, TimeStamp Right)
    {
      return Left.CompareTo(Right) < 0;
    }

    /// <summary>Logischer Vergleich, ob der Inhalt einer TimeStamp-Variable Größer gleich einem anderen ist</summary>
    /// <param name="Left">Zeitstempel als linker Operand des Vergleich</param>
    /// <param name="Right">Zeitstempel als rechter Operand des Vergleich</param>
    /// <returns>Gibt <c>true</c> zurück, wenn die TimeStamp-Variable größer oder gleich ist als die Vergleichsvariable</returns>
    public static bool operator >=(TimeStamp Left, TimeStamp Right)
    {
      return Left.CompareTo(Right) >= 0;
    }

    /// <summary>Logischer Vergleich, ob der Inhalt einer TimeStamp-Variable Kleiner gleich einem anderen ist</summary>
    /// <param name="Left">Zeitstempel als linker Operand des Vergleich</param>
    /// <param name="Right">Zeitstempel als rechter Operand des Vergleich</param>
    /// <returns>Gibt <c>true</c> zurück, wenn die TimeStamp-Variable kleiner oder gleich ist als die Vergleichsvariable</returns>
    public static bool operator <=(TimeStamp Left, TimeStamp Right)
    {
      return Left.CompareTo(Right) <= 0;
    }

    /// <summary>Logischer Vergleich</summary>
    /// <param name="Left">Zeitstempel als linker Operand des Vergleich</param>
    /// <param name="Right">Zeitstempel als rechter Operand des Vergleich</param>
    /// <returns>Gibt <c>true</c> zurück, wenn die TimeStamp-Variable den gleichen Wert enthällt</returns>
    public static bool operator ==(TimeStamp Left, TimeStamp Right)
    {
      if (ReferenceEquals(Left, null) || ReferenceEquals(Right, null))
        return ReferenceEquals(Left, Right);
      return Left.CompareTo(Right) == 0;
    }

    /// <summary>Logischer Vergleich, ob der Inhalt einer TimeStamp-Variable nicht gleich einem anderen ist</summary>
    /// <param name="Left">Zeitstempel als linker Operand des Vergleich</param>
    /// <param name="Right">Zeitstempel als rechter Operand des Vergleich</param>
    /// <returns>Gibt <c>false</c> zurück, wenn die TimeStamp-Variable den gleichen Wert enthällt</returns>
    public static bool operator !=(TimeStamp Left, TimeStamp Right)
    {
      return !(Left == Right);
    }

    public override int GetHashCode()
    {
      // The hash comes from the Default string, so stamps that compare equal hash equal.
      return Hashes.GetHashCode(this.ToString());
    }

    public override bool Equals(object obj)
    {
      TimeStamp ts = obj as TimeStamp;
      if ((object)ts == null) return false;
      return (this == ts);
    }

    public static bool Validate(TimeStamp Timestamp)
    {
      // Both parts must report valid for the stamp to be valid.
      return (Timestamp.time.IsValid && Timestamp.date.IsValid);
    }

    public static bool Validate(int Year, int Month, int Day, int Hour, int Minutes, int Seconds)
    {
      return Date.Validate(Year, Month, Day) && Time.Validate(Hour, Minutes, Seconds);
    }

    public static int CompareAscending(object Left, object Right)
    {
      // dynamic picks Left's CompareTo overload at run time, which needs Microsoft.CSharp. Left
      // must not be null.
      return ((dynamic)Left).CompareTo(Right);
    }

    /// <summary>Prüft ob der Wert des Zeitstempels G&uuml;ltig ist</summary>
    /// <value><c>true</c> wenn der Inhalt G&uuml;ltig ist</value>
    public bool IsValid { get { return Validate(this); } }

    /// <summary>Zeitstempel in einem 64-Bit Wert unterbringen</summary>
    /// <value>Interner 64-Bit Zeitstempel</value>
    public long Compact
    {
      get
      {
        // Bit layout: year from bit 48, month in 40..47, day in 32..39, hour in 16..31, minute in
        // 8..15, second in 0..7. For example, 1962-04-17 13:30:10 gives 0x07AA0411000D1E0A.
        return (((long)date.Year) << 48) | (((long)date.Month) << 40) |
          (((long)date.Day) << 32) |
            (time.Hour << 16) | (time.Minute << 8) | time.Second;
      }
      set
      {
        // This writes into the existing Date and Time objects in place.
        date.Year = (int)(value >> 48);
        date.Month = (int)((value >> 40) & 0xFF);
        date.Day = (int)((value >> 32) & 0xFF);
        time.Hour = (int)((value >> 16) & 0xFFFF);
        time.Minute = (int)((value >> 8) & 0xFF);
        time.Second = (int)(value & 0xFF);
      }
    }
  }

  /// <summary>TimeStampConverter class ändert Typ-Konformität</summary>
  [TypeConverter(typeof(TimeStamp))]
  public class TimeStampConverter : TypeConverter, IComparer
  {
    public int Compare(object x, object y)
    {
      // Both arguments must be TimeStamp, or the cast throws.
      return TimeStamp.Compare((TimeStamp)x, (TimeStamp)y);
    }

    public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
    {
      // Can convert if the source is just a string.
      if (sourceType == typeof(string) || sourceType == typeof(Text))
        return true;

      return false;
    }

    public bool CanConvertTo(Type destinationType)
    {
      // Can convert if the destination is a string or a char array.
      if (destinationType == typeof(string) || destinationType == typeof(char[]))
        return true;

      return false;
    }

    public object ConvertFromInvariantString(string value)
    {
      // Context and culture are passed as null because ConvertFrom uses neither.
      return ConvertFrom(null, null, value);
    }

    public override object ConvertFrom(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value)
    {
      // Any value is wrapped in Text, turned into a string and parsed, so the input format decides
      // the result and culture plays no part.
      return new TimeStamp((string)new Text(value));
    }

    public string ConvertToInvariantString(object value)
    {
      // Neutral output uses ';' and reads back through ConvertFrom. A value that is not a
      // TimeStamp throws NullReferenceException.
      return (value as TimeStamp).ToString(TimeStamp.Formats.Neutral);
    }

    public override object ConvertTo(ITypeDescriptorContext context, System.Globalization.CultureInfo culture, object value, Type destinationType)
    {
      if (destinationType == typeof(string))
      {
        return ConvertToInvariantString(value);
      }
      // Text targets also receive a plain string.
      if (destinationType == typeof(Text))
      {
        return ConvertToInvariantString(value);
      }

      return base.ConvertTo(context, culture, value, destinationType);
    }

    internal System.Globalization.CultureInfo GetCompatibleCulture()
    {
      return System.Globalization.CultureInfo.InvariantCulture;
    }
  }
}
