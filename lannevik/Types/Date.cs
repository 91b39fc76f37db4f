/*
 * Stores a calendar date as three unchecked public integers and converts it to and from strings,
 * DateTime and seconds since 1900-01-01. Add and Sub go through the Seconds property: its getter
 * asks DateCalculate for the day count and its setter walks years and months up from 1900, so
 * every call renormalizes Year, Month and Day. Each layout written by ToString(WorldRegions),
 * Neutral or dBase matches one branch of the Text constructor, so those strings parse back.
 * Ordering compares Year, then Month, then Day.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using lannevik.x86;

namespace lannevik.Types
{
	[Serializable()]
	[DebuggerDisplay("{DebuggerDisplay(),nq}")]
	public class Date : IComparer<object>
	{
		#region Konstanten

		/// <summary>
		/// dBaseDatestring and isoDate reuse the numbers of dBase and EuropeFull, so
		/// ToString(Formats) treats each pair identically.
		/// </summary>
		public enum Formats
		{
			Neutral = -1,
			Default = 0,
			EuropeFull = 1,
			EuropeShort = 2,
			GermanFull = 3,
			GermanShort = 13,
			dBase = 101,
			// Other names used by the dBase reader and writer.
			dBaseDatestring = dBase,
			isoDate = EuropeFull,
		}

		#endregion

		#region public Daten

		public int Year;
		public int Month;
		public int Day;

		#endregion

		#region Konstruktoren - Destruktor

		public Date()
		{
			Year = 0;
			Month = 0;
			Day = 0;
		}

        public Date(Date ts)
        {
            this.Year = ts.Year;
            this.Month = ts.Month;
            this.Day = ts.Day;
        }

        /// <summary>
        /// Picks the layout by separator: a comma means Y,M,D and is checked before any trimming;
        /// otherwise text after the first space or underscore is dropped, so '05.03.2024 14:30'
        /// keeps '05.03.2024', then dots mean D.M.Y, dashes Y-M-D and slashes M/D/Y. Errors in
        /// these branches surface as Convert's or the list's own exceptions.
        /// </summary>
        public Date(Text dstr)
		{
			if (dstr.Contains(',')) {
				List<Text> items = dstr.Split(',');
				Year = Convert.ToInt32((string)items[0], 10);
				Month = Convert.ToInt32((string)items[1], 10);
				Day = Convert.ToInt32((string)items[2], 10);
				return;
			}
			Text ds = dstr;
			if (ds.Contains(" "))
				ds = ds.Split(' ')[0];
			if (ds.Contains("_"))
				ds = ds.Split('_')[0];
			ds = ds.Trim();

			if (ds.Contains(".")) {
				List<Text> items = ds.Split('.');
				Year = Convert.ToInt32((string)items[2], 10);
				Month = Convert.ToInt32((string)items[1], 10);
				Day = Convert.ToInt32((string)items[0], 10);
				return;
			}
			if (ds.Contains("-")) {
				List<Text> items = ds.Split('-');
				Year = Convert.ToInt32((string)items[0], 10);
				Month = Convert.ToInt32((string)items[1], 10);
				Day = Convert.ToInt32((string)items[2], 10);
				return;
			}
			if (ds.Contains("/")) {
				List<Text> items = ds.Split('/');
				Year = Convert.ToInt32((string)items[2], 10);
				Month = Convert.ToInt32((string)items[0], 10);
				Day = Convert.ToInt32((string)items[1], 10);
				return;
			}

			// With no separator the string is read by position as YYYYMMDD, the dBase layout, so
			// '20240305' gives 2024-03-05; any exception here is replaced by the generic 'Unknown
			// String Format' one.
			try {
				Year = Convert.ToInt32((string)ds.Lefttext(4), 10);
				Month = Convert.ToInt32((string)ds.Subtext(4, 2), 10);
				Day = Convert.ToInt32((string)ds.Subtext(6, 2), 10);
			} catch (Exception) {
				throw new Exception("lannevik.Basic.Date : Unknown String Format");
			}
		}

		public Date(DateTime dt)
		{
			Year = dt.Year;
			Month = dt.Month;
			Day = dt.Day;
		}

		/// <summary>
		/// Ticks are read as a DateTime counted from 0001-01-01, so a one-day span gives
		/// 0001-01-02.
		/// </summary>
		public Date(TimeSpan ts)
		{
			DateTime dt = new DateTime(ts.Ticks);
			Year = dt.Year;
			Month = dt.Month;
			Day = dt.Day;
		}

		public Date(int Years, int Month, int Days)
		{
			Year = Years;
			this.Month = Month;
			Day = Days;
		}

		public Date(long Value)
		{
			Seconds = Value;
		}
		#endregion

		#region public Eigenschaften


		public static Date Now {
			get {
				NativeSystemTime i = new NativeSystemTime();
				Native.GetLocalTime(ref i);
				return new Date((int)i.Year, (int)i.Month, (int)i.Day);
			}
		}

		/// <summary>
		/// A fresh 0,0,0 instance, not a null reference: IsNull returns false for it and IsValid is
		/// false.
		/// </summary>
		public static Date Null {
			get { return new Date(0, 0, 0); }
		}

		public long DaysOfDate
		{
			get { return DateCalculate.DaysOfDate(this); }
		}

		public long DaysOfDateInYear
		{
			get { return DateCalculate.DaysOfDateInYear(this); }
		}

		/// <summary>
		/// Whole days since 1900-01-01 times 86400, so the getter always returns a multiple of a
		/// day.
		/// </summary>
		public long Seconds
		{
			get
			{
				return DaysOfDate * DateCalculate.SecondsOfADay;
			}
			// Adds year lengths from 1900 until the total passes value, backs out the year that
			// overshot, does the same with months, and takes Day from the remaining whole days
			// plus one. Example: 0 gives 1900-01-01, and 2678400 (31 days) passes January and
			// gives 1900-02-01.
			set
			{
				int y; long acm = 0; long seconds = 0;
				for (y = 1900; seconds <= value; y++) {
					acm = DateCalculate.DaysOfYear(y) * DateCalculate.SecondsOfADay;
					seconds += acm;
				}
				Year = y - 1;
				seconds -= acm;
				for (y = 1; seconds <= value; y++) {
					acm = DateCalculate.DaysOfMonth(Year, y) * DateCalculate.SecondsOfADay;
					seconds += acm;
				}
				Month = y - 1;
				seconds -= acm;

				acm = (value - seconds) / DateCalculate.SecondsOfADay;
				Day = ((int)acm) + 1;
			}
		}

		/// <summary>
		/// Day 0, 1900-01-01, maps to Monday in DateCalculate.DayOfWeek, as does every seventh day
		/// after it.
		/// </summary>
		public DateCalculate.DayOfWeek DayOfWeek
		{
			get { return (DateCalculate.DayOfWeek)(DateCalculate.DaysOfDate(this) % 7); }
		}

		#endregion public Eigenschaften

		#region public Methoden

		public Date Clone()
		{
			return new Date(this);
		}

		/// <summary>
		/// The digits are joined without separators, so 2001-1-11 and 2001-11-1 hash the same
		/// string.
		/// </summary>
		public override int GetHashCode()
		{
			return lannevik.Crypt.Hashes.GetHashCode(Year.ToString() + Month.ToString() + Day.ToString());
		}

		public override bool Equals(object obj)
		{
			return obj is Date && this == (Date)obj;
		}

		public string DebuggerDisplay()
		{
			Text sb = new Text();
			sb.AppendDebuggerDisplay("Date", ToString(WorldRegions.SystemDefault), true);
			return sb.ToString();
		}

		public override string ToString()
		{
			return this.ToString(WorldRegions.SystemDefault);
		}

		/// <summary>
		/// Unlike the string and region overloads there is no zero check, so Date.Null prints as
		/// 00.00.0000. EuropeShort drops the first two characters of the padded year: 2024 gives
		/// '24', and years below 100 give an empty year part.
		/// </summary>
		public string ToString(Date.Formats Format)
		{
			Text sb = new Text();
			switch (Format) {
				case Date.Formats.Default:
				case Date.Formats.GermanFull:
					sb += Day.ToString("00") + "." + Month.ToString("00") + "." + Year.ToString("0000");
					break;
				case Date.Formats.GermanShort:
					sb += Day.ToString("00") + "." + Month.ToString("00") + "." + Year.ToString("0000").Righttext(2);
					break;
				case Date.Formats.EuropeFull:
					sb += Year.ToString("0000") + "-" + Month.ToString("00") + "-" + Day.ToString("00");
					break;
				case Date.Formats.EuropeShort:
					sb += Year.ToString("00").Substring(2) + "-" + Month.ToString("00") + "-" + Day.ToString("00");
					break;
				case Date.Formats.dBase:
					sb += Year.ToString("0000") + Month.ToString("00") + Day.ToString("00");
					break;
				case Date.Formats.Neutral:
					sb.Append(Year.ToString("0000"), ",", Month.ToString("00"), ",", Day.ToString("00"));
					break;

			}

			return (string)sb;
		}

		/// <summary>
		/// Appends a field for a run of one letter: YYYY or YY, MM, DD; any other length or letter
		/// appends nothing.
		/// </summary>
		void ToString(ref System.Text.StringBuilder SB, char CH, int Length)
		{
			switch (CH) {
				case 'Y':
					if (Length == 4) {
						SB.Append(Year.ToString("0000"));
					} else if (Length == 2) {
						SB.Append(Year.ToString("0000").Substring(2));
					}
					break;
				case 'M':
					if (Length == 2) {
						SB.Append(Month.ToString("00"));
					}
					break;
				case 'D':
					if (Length == 2) {
						SB.Append(Day.ToString("00"));
					}
					break;
				default:
					break;
			}
		}

		/// <summary>
		/// Counts runs of Y, M or D and flushes each run to the helper when the letter changes, a
		/// literal appears or the pattern ends; other characters are copied. For 2024-03-05,
		/// 'DD.MM.YYYY' gives '05.03.2024'.
		/// </summary>
		public string ToString(string Format)
		{
			if (Year == 0 || Month == 0 || Day == 0) {
				return "";
			}

			int i, len = 0;
			char c, code = (char)0;
			char[] fmt = Format.ToCharArray();
			System.Text.StringBuilder sb = new System.Text.StringBuilder();

			for (i = 0; i < Format.Length; i++) {
				c = fmt[i];
				switch (c) {
					case 'Y':
					case 'M':
					case 'D':
						if (code == c) {
							len++;
							continue;
						}
						if (len > 0) {
							ToString(ref sb, code, len);
						}
						code = c;
						len = 1;
						break;
					default:
						if (len > 0) {
							ToString(ref sb, code, len);
							len = 0;
						}
						sb.Append(c);
						break;
				}
			}

			if (len > 0) {
				ToString(ref sb, code, len);
			}

			return sb.ToString();
		}

		/// <summary>
		/// The year is unpadded; SystemDefault behaves like German, and any unlisted region falls
		/// to Y-M-D.
		/// </summary>
		public string ToString(WorldRegions Region)
		{
			if (Year == 0 || Month == 0 || Day == 0) {
				return "";
			}
			string y = Year.ToString();
			string m = Month.ToString("00");
			string d = Day.ToString("00");
			switch (Region) {
				case WorldRegions.SystemDefault:
				case WorldRegions.German:
					return d + "." + m + "." + y;
				case WorldRegions.US:
					return m + "/" + d + "/" + y;
				case WorldRegions.Europe:
				default:
					return y + "-" + m + "-" + d;
			}
		}

		/// <summary>
		/// Culture Invariant
		/// </summary>
		/// <returns></returns>
		public string ToCultureInvariant()
		{
			return ToString(Date.Formats.Neutral);
		}

		/// <summary>
		/// Culture Invariant
		/// </summary>
		/// <returns></returns>
		public static Date ParseCultureInvariant(string TS)
		{
			return new Date((Text)TS);
		}

		public DateTime ToDateTime()
		{
			return new DateTime(Year, Month, Day);
		}

		public static bool IsNull(Date Date)
		{
			return Date is null;
		}

		/// <summary>
		/// Both arguments must be non-null Dates: 'as' turns anything else into null, and the
		/// static Compare reads its fields directly.
		/// </summary>
		public int Compare(object Left, object Right)
		{
			return Compare(Left as Date, Right as Date);
		}

		public static int Compare(Date Left, Date Right)
		{
			int y = GenericComparers.Compare(Left.Year, Right.Year);
			if (y != 0) {
				return y;
			}
			y = GenericComparers.Compare(Left.Month, Right.Month);
			if (y != 0) {
				return y;
			}
			y = GenericComparers.Compare(Left.Day, Right.Day);
			if (y < 0)
				y = -1;
			else if (y > 0)
				y = 1;
			return y;
		}

		public int CompareTo(Date Date)
		{
			if (IsNull(Date))
				return 1;
			int y = GenericComparers.Compare(this.Year, Date.Year);
			if (y == 0)
				y = GenericComparers.Compare(this.Month, Date.Month);
			if (y == 0)
				y = GenericComparers.Compare(this.Day, Date.Day);
			if (y < 0)
				y = -1;
			if (y > 0)
				y = 1;
			return y;
		}

		public int Compare(DateTime DateTime)
		{
			Date Date = new Date(DateTime.Year, DateTime.Month, DateTime.Day);
			return CompareTo(Date);
		}

		public bool Equals(Date Right)
		{
			return CompareTo(Right) == 0;
		}

		/// <summary>
		/// Two nulls are equal; a null on one side only compares as unequal.
		/// </summary>
		public static bool operator ==(Date Left, Date Right)
		{
			if (IsNull(Left)) return IsNull(Right);
			return Left.CompareTo(Right) == 0;
		}

		public static bool operator !=(Date Left, Date Right)
		{
			return !(Left == Right);
		}

		/// <summary>
		/// Left must not be null; a null Right makes CompareTo return 1, so x &gt; null is true.
		/// </summary>
		public static bool operator <(Date Left, Date Right)
		{
			return Left.CompareTo(Right) < 0;
		}

		public static bool operator <=(Date Left, Date Right)
		{
			return Left.CompareTo(Right) <= 0;
		}

		public static bool operator >(Date Left, Date Right)
		{
			return Left.CompareTo(Right) > 0;
		}

		public static bool operator >=(Date Left, Date Right)
		{
			return Left.CompareTo(Right) >= 0;
		}

		/// <summary>
		/// Adds the specified amount of the given TimeSpan to this instance.
		/// </summary>
		/// <param name="Years">Wie Viele Jahre sollen addiert werden</param>
		/// <param name="Month">Wie viele Months sollen addiert werden</param>
		/// <param name="Days">Wie viele Days sollen addiert werden</param>
		public void Add(int Years, int Month, int Days)
		{
			// Months fold into years first: 2023-11-15 plus 14 months adds one year and two
			// months, month 13 becomes January, giving 2025-01-15. The Seconds round trip runs
			// even when Days is 0 and carries overflowing days into the next month: 2023-01-31
			// plus one month is 2023-02-31, 61 days into 2023, which comes back as 2023-03-03.
			this.Year += Years;
			this.Year += Month / 12;
			this.Month += Month % 12;
			if (this.Month > 12) { this.Month -= 12; this.Year++; }
			this.Seconds += Days * TimeCalculate.OneDaySeconds;
		}
		public void Sub(int Years, int Month, int Days)
		{
			this.Year -= Years;
			this.Year -= Month / 12;
			this.Month -= Month % 12;
			if (this.Month < 1) { this.Month += 12; this.Year--; }
			this.Seconds -= Days * TimeCalculate.OneDaySeconds;
		}

		/// <summary>
		/// Adds the specified amount of the given TimeSpan to this instance.
		/// </summary>
		/// <param name="Seconds">Zusätzliche Sekunden im Zeitraum</param>
		public void Add(long Seconds)
		{
			// The setter truncates to the start of the day holding the new total, so adding less
			// than a day keeps the date, while Sub of any positive amount below a day moves a date
			// after 1900-01-01 to the previous day.
			this.Seconds += Seconds;
		}

		/// <summary>
		/// Subtracts the specified amount of the given TimeSpan to this instance.
		/// </summary>
		/// <param name="Seconds">Zusätzliche Sekunden im Zeitraum</param>
		public void Sub(long Seconds)
		{
			this.Seconds -= Seconds;
		}

		/// <summary>
		/// Gibt true zurück wenn das Datum gültig ist
		/// </summary>
		/// <param name="Date">Datum</param>
		/// <returns></returns>
		public static bool Validate(Date Date)
		{
			return Validate(Date.Year, Date.Month, Date.Day);
		}

		/// <summary>
		/// The &amp;&amp; chain stops before DaysOfMonth unless Month is 1 to 12, so its table
		/// lookup stays in range; the 1900 floor matches where the Seconds setter starts.
		/// </summary>
		public static bool Validate(int Year, int Month, int Day)
		{
			try {
				return (Day > 0 && Month > 0 && Month < 13 && Year >= 1900 && Day <= DateCalculate.DaysOfMonth(Year, Month));
			} catch (Exception) {
				return false;
			}
		}

		/// <summary>
		/// Gibt true zurück wenn das Datum gültig ist
		/// </summary>
		/// <returns></returns>
		public bool IsValid { get { return Date.Validate(this); } }

		#endregion public Methoden

	}
}
