/*
 * Holds times of day and date-plus-time stamps as plain integer fields, converting them to and
 * from text, DateTime, TimeSpan, native system and file time structures, second counts and a
 * packed 64-bit value. Time keeps hour, minute and second. TimeStamp pairs a Date with a Time,
 * delegates most work to them, and recombines them through their second counts when arithmetic
 * must carry. The time parts written by the Default and Neutral text forms parse back through
 * Time(Text) and TimeStamp.Set. Each class's Format value is static and shared by all its
 * instances. A second namespace adds extension methods that copy LinkedList, List and ICollection
 * contents into other collection types, giving empty results for null sources.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using lannevik.Transform;
using lannevik.x86;

namespace lannevik.Types
{
	/// <summary>
	/// Stores a time of day in three public fields that callers may set freely; ranges are checked
	/// only by Validate or IsValid, and arithmetic through Seconds can leave Hour outside 0 to 23.
	/// </summary>
	[Serializable]
	[DebuggerDisplay("{DebuggerDisplay(),nq}")]
	public class Time : IComparer<Object>
		{
		/// <summary>
		/// The values act only as switch keys in the ToString overloads; Default and
		/// HourMinuteSecondsDotted print the same dotted text.
		/// </summary>
		public enum Formats
			{
			Default = 0,
			HourMinuteSeconds = 1,
			HourMinute = 2,
			HourMinuteSecondsDotted = 11,       // 13.59.59
			HourMinuteSecondsMixed = 12,	    // 13:59.59

			Neutral = -1,
			}
		private static string[] FormatStrings = new string[]
			{
			"HH.mm.ss",
			"HH:mm:ss",
			"HH:mm",
			};

		public int Hour;
		public int Minute;
		public int Second;
		/// <summary>
		/// Static, so the Format property reads and writes one value shared by every Time instance.
		/// </summary>
		private static Formats format;

		#region Constructors
		public Time()
			{
			Hour = 0;
			Minute = 0;
			Second = 0;
			}
		/// <summary>
		/// Copies the three fields; a null argument throws NullReferenceException.
		/// </summary>
		public Time(Time ts)
			{
			Hour = ts.Hour;
			Minute = ts.Minute;
			Second = ts.Second;
			}
		public Time(DateTime dt)
			{
			Hour = dt.Hour;
			Minute = dt.Minute;
			Second = dt.Second;
			}
		public Time(Text tstr)
			{
			// The comma form is the Neutral output, such as 13,05,09; it needs at least three
			// pieces or the list indexing throws.
			if (tstr.Contains(','))
				{
				List<Text> tlist = tstr.Split(',');
				Hour = TransformText.TextToInt32(tlist[0]);
				Minute = TransformText.TextToInt32(tlist[1]);
				Second = TransformText.TextToInt32(tlist[2]);
				}
			else
				{
				// Keeps only the second piece after the first space, then after the first
				// underscore, so a stamp written as date, underscore, 13.05.09 yields 13.05.09;
				// any pieces past the second are dropped.
				Text T = tstr;
				if (T.Contains(" "))
					T = T.Split(' ')[1];
				if (T.Contains("_"))
					T = T.Split('_')[1];

				T = T.Trim();
				// Turning dots into colons lets the dotted 13.05.09 and the mixed 13:05.09 share
				// the colon parser; with only two pieces Second stays 0.
				T = T.Substitute('.', ':');

				if (T.Contains(":"))
					{
					List<Text> tlist = T.Split(':');
					Hour = TransformText.TextToInt32(tlist[0]);
					Minute = TransformText.TextToInt32(tlist[1]);
					Second = 0;
					if (tlist.Count == 3)
						Second = TransformText.TextToInt32(tlist[2]);
					}
				else
					{
					// The digit-only form reads the last six characters as HHmmss, so 135959 gives
					// 13, 59, 59; any slicing or number failure is replaced by one generic
					// exception.
					try
						{
						T = T.Righttext(6);
						Hour = TransformText.TextToInt32(T.Subtext(0, 2));
						Minute = TransformText.TextToInt32(T.Subtext(2, 2));
						Second = TransformText.TextToInt32(T.Subtext(4, 2));
						}
					catch (Exception)
						{
						throw new Exception("lannevik.Basic.Date : Unknown String Format");
						}
					}
				}
			}

		#endregion

		public Time(int Hour, int Minute, int Second)
			{
			this.Hour = Hour;
			this.Minute = Minute;
			this.Second = Second;
			}
		/// <summary>
		/// The span's ticks are read as a DateTime, so whole days fall away: 26 hours 5 minutes
		/// gives Hour 2, Minute 5, and a negative span makes the DateTime constructor throw.
		/// </summary>
		public Time(TimeSpan TimeSpan)
			{
			DateTime DT = new DateTime(TimeSpan.Ticks);
			Hour = DT.Hour;
			Minute = DT.Minute;
			Second = DT.Second;
			}
		public Time(long Seconds)
			{
			this.Seconds = Seconds;
			}

		/// <summary>
		/// Seconds since midnight; the setter splits with truncating division, so 3725 gives 1, 2,
		/// 5, while 90000 gives Hour 25 and -30 gives 0, 0, -30 because C# remainders keep the
		/// sign.
		/// </summary>
		public long Seconds
			{
			get
				{
				return ((Hour * 60) + Minute) * 60 + Second;
				}
			set
				{
				Hour = (int)(value / 3600);
				long sec = value % 3600;
				Minute = (int)(sec / 60);
				Second = (int)(sec % 60);
				}
			}
		/// <summary>
		/// Writes the static field, so setting it on one instance changes it for all instances.
		/// </summary>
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

		public string DebuggerDisplay()
			{
			Text S = new Text();
			S.AppendDebuggerDisplay("Time", ToString(Formats.Default),true);
			return S.ToString();
			}
		public override string ToString()
			{
			return ToString(Formats.Default);
			}
		/// <summary>
		/// Builds the text from zero-padded fields; a Formats value not listed gives an empty
		/// string. Neutral uses commas so that Time(Text) can read it back.
		/// </summary>
		public string ToString(Formats Format)
			{
			using(Text S = "")
				{
				switch (Format)
					{
					case Formats.Default: S.AppendString(new string[] { Hour.ToString("00"), ".", Minute.ToString("00"), ".", Second.ToString("00") });
						break;
					case Formats.HourMinuteSeconds: S.AppendString(new string[] { Hour.ToString("00"), ":", Minute.ToString("00"), ":" + Second.ToString("00") });
						break;
					case Formats.HourMinute: S.AppendString(new string[] { Hour.ToString("00"), ":", Minute.ToString("00") });
						break;
					case Formats.HourMinuteSecondsDotted: S.AppendString(new string[] { Hour.ToString("00"), ".", Minute.ToString("00"), ".", Second.ToString("00") });
						break;
					case Formats.HourMinuteSecondsMixed: S.AppendString(new string[] { Hour.ToString("00"), ":", Minute.ToString("00"), ".", Second.ToString("00") });
						break;
					case Formats.Neutral: S.AppendString(new string[] { Hour.ToString("00"), ",", Minute.ToString("00"), ",", Second.ToString("00") });
						break;
					}
				return S.ToString();
				}
			}
		/// <summary>
		/// The caller supplies both separators; only Default, HourMinuteSeconds and HourMinute
		/// produce output, and any other value returns an empty string.
		/// </summary>
		public string ToString(Formats Format, string H_M, string M_S)
			{
			using(Text Output = "")
				{
				switch (Format)
					{
					case Formats.Default:
					case Formats.HourMinuteSeconds:
						Output.AppendString(new string[] { Hour.ToString("00"), H_M, Minute.ToString("00"), M_S, Second.ToString("00") });
						break;

					case Formats.HourMinute:
						Output.AppendString(new string[] { Hour.ToString("00"), H_M, Minute.ToString("00") });
						break;
					}
				return Output.ToString();
				}
			}

		/// <summary>
		/// Prints one run of letters collected by ToString(string); only runs of exactly two
		/// letters print. Hours are padded to four digits and cut to the last two, so 13 prints 13
		/// but 123 prints 23.
		/// </summary>
		private void ToString(ref System.Text.StringBuilder SB, char CH, int Length)
			{
			switch (CH)
				{
				case 'H':
				case 'h':
					if (Length == 2)
						SB.Append(Hour.ToString("0000").Substring(2));
					break;

				case 'm':
					if (Length == 2)
						SB.Append(Minute.ToString("00"));
					break;

				case 'S':
				case 's':
					if (Length == 2)
						SB.Append(Second.ToString("00"));
					break;
				}
			}

		/// <summary>
		/// Scans the pattern for runs of one letter among H, h, m, S and s; a run ends when a
		/// different character arrives and is then printed by the helper, while other characters
		/// are copied unchanged. HH:mm:ss on 13:05:09 gives 13:05:09, but H:mm gives :05 because a
		/// single H prints nothing.
		/// </summary>
		public string ToString(string Format)
			{
			int i=0;
			int rl=0;
			char rc='\0';
			char ci;
			System.Text.StringBuilder RE = new System.Text.StringBuilder();

			while (i < Format.Length)
				{
				ci = Format[i];
				switch (ci)
					{
					case 'H':
					case 'S':
					case 'h':
					case 'm':
					case 's':
						if (rc == ci)
							rl++;
						else
							{
							if (rl > 0)
								ToString(ref RE,rc,rl);
							rc=ci;
							rl=1;
							}
						break;

					default:
						if (rl > 0)
							{
							ToString(ref RE,rc,rl);
							rl=0;
							}
						RE.Append(ci);
						break;
					}
				i++;
				}
			// Flushes a run that reaches the end of the pattern.
			if (rl > 0)
				{
				ToString(ref RE,rc,rl);
				}
			return RE.ToString();
			}

		/// <summary>
		/// The TimeSpan constructor folds out-of-range parts into the total, so Hour 25 becomes one
		/// day and one hour.
		/// </summary>
		public TimeSpan ToStimeSpan()
			{
			return new TimeSpan(Hour, Minute, Second);
			}
		/// <summary>
		/// Arguments that are not Time become null through as and are then treated as nulls.
		/// </summary>
		public int Compare(object Left, Object Right)
			{
			return Compare(Left as Time,Right as Time);
			}
		/// <summary>
		/// Null cases are settled by Universal.NullComparer, whose nonzero result is returned as
		/// is; otherwise both sides become seconds since midnight and this path returns only -1, 0
		/// or 1 by the sign of the difference.
		/// </summary>
		public static int Compare(Time Left,Time Right)
			{
			long NE;
			NE = Universal.NullComparer.Compare(Left,Right);
			if (NE != 0)
				return (int)NE;
			NE = (Left.Hour * 60 * 60) + (Left.Minute * 60) + Left.Second;
			long T2 = Right.Hour * 60 * 60 + (Right.Minute * 60) + Right.Second;
			NE = NE - T2;

			if (NE < 0)
				return -1;
			else if (NE > 0)
				return 1;
			else
				return 0;
			}
		/// <summary>
		/// Compares only the time of day and ignores dt's date, which is why TimeStamp.Compare
		/// calls it only after the dates match.
		/// </summary>
		public int CompareTo(DateTime dt)
			{
			long NE;
			long T2;

			T2 = (Hour * 60 * 60) + (Minute * 60) + Second;
			NE = (dt.Hour * 60 * 60) + (dt.Minute * 60) + dt.Second;
			NE = T2 - NE;

			if (NE < 0)
				return -1;
			else if (NE > 0)
				return 1;
			else
				return 0;
			}
		/// <summary>
		/// Returns only -1, 0 or 1, which the &lt; and &gt; operators rely on by testing for
		/// exactly -1 and 1.
		/// </summary>
		public int CompareTo(Time Right)
			{
			long NE;
			long T2;

			T2 = (Hour * 60 * 60) + (Minute * 60) + Second;
			NE = (Right.Hour * 60 * 60) + (Right.Minute * 60) + Right.Second;
			NE = T2 - NE;

			if (NE < 0)
				return -1;
			else if (NE > 0)
				return 1;
			else
				return 0;
			}


		/// <summary>
		/// Reads the local clock through Native.GetLocalTime and keeps only hour, minute and
		/// second.
		/// </summary>
		public static Time Now
			{
			get
				{
				NativeSystemTime T = new NativeSystemTime();

				Native.GetLocalTime(ref T);

				return new Time((int)T.Hour, (int)T.Minute, (int)T.Second);
				}
			}
		#region Operators

		public static bool operator < (Time Left, Time Right)
			{
			return (Left.CompareTo(Right) == -1);
			}
		public static bool operator > (Time Left, Time Right)
			{
			return (Left.CompareTo(Right) == 1);
			}
		public static bool operator <= (Time Left, Time Right)
			{
			return (Left.CompareTo(Right) <= 0);
			}
		public static bool operator >= (Time Left, Time Right)
			{
			return (Left.CompareTo(Right) >= 0);
			}
		/// <summary>
		/// A null on either side gives true only when both are null; otherwise the field values
		/// decide.
		/// </summary>
		public static bool operator == (Time Left, Time Right)
			{
			if (ReferenceEquals(Left, null) || ReferenceEquals(Right, null))
				return ReferenceEquals(Left, Right);
			return (Left.CompareTo(Right) == 0);
			}
		public static bool operator != (Time Left, Time Right)
			{
			return !(Left == Right);
			}
		#endregion

		/// <summary>
		/// Every adder and subtracter goes through Seconds, so the result is renormalized: adding
		/// 0, 0, 70 to 13:05:55 gives 13:07:05, while crossing midnight gives Hour 24 or more or a
		/// negative Second instead of wrapping.
		/// </summary>
		public void
		Add(int Hours, int Minutes, int Seconds)
			{
			this.Seconds += Hours * 3600 + Minutes * 60 + Seconds;
			}
		public void
		Sub(int Hours, int Minutes, int Seconds)
			{
			this.Seconds -= Hours * 3600 + Minutes * 60 + Seconds;
			}
		public void Add(Time Time)
			{
			Seconds += Time.Seconds;
			}
		public void Sub(Time Time)
			{
			Seconds -= Time.Seconds;
			}
		public void Add(long Seconds)
			{
			this.Seconds += Seconds;
			}
		public void Sub(long Seconds)
			{
			this.Seconds -= Seconds;
			}
		/// <summary>
		/// GetHashCode and Equals keep object identity, so two Times with equal fields are == yet
		/// not Equals and may hash differently.
		/// </summary>
		public override int GetHashCode()
			{
			return base.GetHashCode();
			}
		#region Validate
		public override bool Equals(object Right)
			{
			return base.Equals(Right);
			}
		public static bool Validate(Time Time)
			{
			return Validate(Time.Hour, Time.Minute, Time.Second);
			}

        /// <summary>
        /// Checks 24-hour ranges; fields produced by Seconds arithmetic past midnight or below zero
        /// fail here.
        /// </summary>
        public static bool Validate(int Hour, int Minutes, int Seconds)
            {
            return
				(
				(Seconds >= 0) && (Seconds < 60) &&
				(Minutes >= 0) && (Minutes < 60) &&
				(Hour >= 0) && (Hour < 24)
				);
            }

		public bool IsValid
			{
			get
				{
				return Validate(this);
				}
			}
		#endregion
		}	// Time

	/// <summary>
	/// Pairs a Date and a Time in public fields that callers may replace; most operations delegate
	/// to those two objects.
	/// </summary>
	[Serializable]
	[DebuggerDisplay("{DebuggerDisplay(),nq}")]
	[Universal.CompactClassAttrib(Universal.CompactClassTypes.IsCompactClass)]
	[System.ComponentModel.TypeConverter(typeof(TimeStampConverter))]
	public class TimeStamp : IComparer<Object>
		{
		/// <summary>
		/// The values act only as switch keys in ToString(Formats, string), where an unlisted value
		/// falls back to Default.
		/// </summary>
		public enum Formats
			{
			Default = 0,
			EuropeFull = 1,
			EuropeYearToMinute = 2,
			GermanYearToMinute = 3,
			GermanYearShortToMinute = 13,
			WideGermanYearToMinute = 1003,
			DelimiterDotted = 10000,

			Neutral = -1,
			}
		public Date date;
		public Time time;
		/// <summary>
		/// Static, so the Format property is shared by every TimeStamp.
		/// </summary>
		private static Formats format;

		#region Constructors
		public TimeStamp()
			{
			date = new Date();
			time = new Time();
			}
		/// <summary>
		/// Builds new Date and Time objects from the source's parts, so the copy shares no part
		/// with the source.
		/// </summary>
		public TimeStamp(TimeStamp ts)
			{
			date = new Date(ts.date);
			time = new Time(ts.time);
			}
		/// <summary>
		/// The Time part drops the span's whole days; the date part comes from Date(TimeSpan).
		/// </summary>
		public TimeStamp(TimeSpan ts)
			{
			date = new Date(ts);
			time = new Time(ts);
			}
		public TimeStamp(int Year, int Month, int Day, int Hour, int Minute, int Seconds)
			{
			date = new Date(Year, Month, Day);
			time = new Time(Hour, Minute, Seconds);
			}
		public TimeStamp(DateTime DT)
			{
			date = new Date(DT);
			time = new Time(DT);
			}
		/// <summary>
		/// Clones the date so later changes to the argument do not reach this stamp; the time is
		/// midnight.
		/// </summary>
		public TimeStamp(Date Date)
			{
			date = Date.Clone();
			time = new Time(0, 0, 0);
			}
		public TimeStamp(Date Date, Time Time)
			{
			date = Date.Clone();
			time = Time.Clone();
			}
		/// <summary>
		/// Date(long) takes the total second count, and the seconds left after the date's own
		/// Seconds become the time of day; the Seconds setter repeats this split.
		/// </summary>
		public TimeStamp(long Value)
			{
			date = new Date(Value);
			time = new Time(Value - date.Seconds);
			}
		public TimeStamp(NativeSystemTime Timestamp)
			{
			date = new Date(Timestamp.Year, Timestamp.Month, Timestamp.Day);
			time = new Time(Timestamp.Hour, Timestamp.Minute, Timestamp.Second);
			}
		/// <summary>
		/// Converts through the native system-time form before copying the fields.
		/// </summary>
		public TimeStamp(NativeFileTime Timestamp)
			{
			NativeSystemTime T = Timestamp.ToSystemTime();
			date = new Date(T.Year, T.Month, T.Day);
			time = new Time(T.Hour, T.Minute, T.Second);
			}
		/// <summary>
		/// Parsing goes through Set(Text), which lists the accepted shapes.
		/// </summary>
		public TimeStamp(string timestamp)
			{
			Set(timestamp);
			}
		#endregion

		/// <summary>
		/// Builds a DateTime of Utc kind only to read its ticks; the kind does not change the tick
		/// count, and invalid fields make the DateTime constructor throw.
		/// </summary>
		public long Ticks
			{
			get
				{
				DateTime DT = new DateTime(date.Year, date.Month, date.Day, time.Hour, time.Minute, time.Second, DateTimeKind.Utc);
				return DT.Ticks;
				}
			}

		/// <summary>
		/// The sum of the date and time second counts; the setter rebuilds both parts from the
		/// total, which is how Add and Sub recompute the split.
		/// </summary>
		public long Seconds
			{
			get
				{
				return date.Seconds + time.Seconds;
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
			return new TimeStamp(this);
			}

		public string DebuggerDisplay()
			{
			Text S = new Text();
			S.AppendDebuggerDisplay("TimeStamp", ToString(Formats.Default,null),true);
			return S.ToString();
			}
		public override string ToString()
			{
			return ToString(Formats.Default,null);
			}
		public string ToString(Formats Format)
			{
			return ToString(Format," ");
			}
		/// <summary>
		/// A null or empty delimiter becomes an underscore, which Set(Text) splits on, while
		/// ToString(Formats) passes a space. An exception from the date or time formatting is
		/// swallowed and leaves the result empty.
		/// </summary>
		public string ToString(Formats Format,string Delemiter)
			{
			Text O = new Text();

			if (Delemiter == null || Delemiter.Length == 0)
				Delemiter = "_";

			try
				{
				switch (Format)
					{
					default:
					case Formats.Default:
						O = date.ToString(Date.Formats.EuropeFull) + Delemiter + time.ToString(Time.Formats.Default);
						break;
					case Formats.EuropeFull:
						O = date.ToString(Date.Formats.EuropeFull) + Delemiter + time.ToString(Time.Formats.HourMinuteSeconds);
						break;

					case Formats.EuropeYearToMinute:
						O = date.ToString(Date.Formats.EuropeFull) + Delemiter + time.ToString(Time.Formats.HourMinute);
						break;

					case Formats.GermanYearToMinute:
						O = date.ToString(Date.Formats.GermanFull) + Delemiter + time.ToString(Time.Formats.HourMinute);
						break;

					case Formats.GermanYearShortToMinute:
						O = date.ToString(Date.Formats.GermanShort) + Delemiter + time.ToString(Time.Formats.HourMinute);
						break;

					case Formats.WideGermanYearToMinute:
						if (Delemiter.IsEmpty())
							Delemiter = "   ";
						O = date.ToString(Date.Formats.GermanFull) + Delemiter + time.ToString(Time.Formats.HourMinute);
						break;

					case Formats.DelimiterDotted:
						if (Delemiter.IsEmpty())
							Delemiter = " - ";
						O = date.ToString(Date.Formats.EuropeFull) + Delemiter + time.ToString(Time.Formats.HourMinuteSecondsDotted);
						break;

					// The semicolon between parts and Time's comma form let the first branch of
					// Set(Text) read this output back.
					case Formats.Neutral:
						O.Append(date.ToString(Date.Formats.Neutral), ";", time.ToString(Time.Formats.Neutral));
						break;
					}
				}
			catch (Exception)
				{
				}
			return O;
			}
		/// <summary>
		/// The date formats the pattern first, and its output becomes the pattern for
		/// Time.ToString(string), so any H, h, m, S or s left in the date text is replaced by time
		/// fields, or dropped when it stands alone.
		/// </summary>
		public string ToString(string Format)
			{
			string Temp = date.ToString(Format);

			return time.ToString(Temp);
			}
		/// <summary>
		/// The result has Unspecified kind; invalid fields make the DateTime constructor throw
		/// ArgumentOutOfRangeException, and a null stamp throws NullReferenceException.
		/// </summary>
		public static implicit operator DateTime(TimeStamp Timestamp)
			{
			return new DateTime(
									Timestamp.date.Year,
									Timestamp.date.Month,
									Timestamp.date.Day,
									Timestamp.time.Hour,
									Timestamp.time.Minute,
									Timestamp.time.Second
								);
			}
		public static implicit operator TimeStamp(Date Date)
			{
			return new TimeStamp(Date.Year, Date.Month, Date.Day, 0, 0, 0);
			}
		#region CurrentTime
		/// <summary>
		/// Treats the stored value as local time and converts it with the process time zone; only
		/// the clone is replaced, so this stamp keeps its value.
		/// </summary>
		public TimeStamp ToUTC()
			{
			TimeStamp T = Clone();

			T = new TimeStamp(TimeZone.CurrentTimeZone.ToUniversalTime(T.ToDateTime()));

			return T;
			}
		public DateTime ToDateTime()
			{
			return new DateTime(date.Year, date.Month, date.Day, time.Hour, time.Minute, time.Second);
			}
		/// <summary>
		/// Each field is cast to ushort, so in an unchecked context negative or oversized values
		/// wrap around; milliseconds and day of week are not set here.
		/// </summary>
		public NativeSystemTime ToNativeSystemTime()
			{
			return
			new NativeSystemTime()
				{
				Year = (ushort)date.Year,
				Month = (ushort)date.Month,
				Day = (ushort)date.Day,
				Hour = (ushort)time.Hour,
				Minute = (ushort)time.Minute,
				Second = (ushort)time.Second
				};
			}
		public NativeFileTime ToNativeFileTime()
			{
			NativeSystemTime NST = ToNativeSystemTime();

			return new NativeFileTime(NST);
			}
		#endregion

		/// <summary>
		/// This is the template copied by Null, set to the default of new Date() and 00:00:00.
		/// Changing a Null value does not change Null for other callers.
		/// </summary>
		private static TimeStamp null_value	= new TimeStamp();
		/// <summary>
		/// Arguments that are not TimeStamp become null through as.
		/// </summary>
		public int Compare(object Left, Object Right)
			{
			return Compare(Left as TimeStamp,Right as TimeStamp);
			}
		/// <summary>
		/// Nulls are settled by Universal.NullComparer; otherwise Right is converted to DateTime,
		/// which throws for invalid fields, and the comparison runs date first, then time of day.
		/// </summary>
		public static int Compare(TimeStamp Left, TimeStamp Right)
			{
			int CH = Universal.NullComparer.Compare(Left,Right);
			if (CH != 0)
				return CH;

			return Left.Compare((DateTime)Right);
			}
		/// <summary>
		/// The date decides first; Time.CompareTo(DateTime) breaks ties using only hours, minutes
		/// and seconds.
		/// </summary>
		public int Compare(DateTime dt)
			{
			int CH;

			CH = date.Compare(dt);
			if (CH == 0)
				CH = time.CompareTo(dt);

			return CH;
			}
		/// <summary>
		/// Same order as Compare(DateTime) without building a DateTime; a null ts throws when its
		/// date is read.
		/// </summary>
		public int CompareTo(TimeStamp ts)
			{
			int CH;

			CH = date.CompareTo(ts.date);
			if (CH == 0)
				CH = time.CompareTo(ts.time);

			return CH;
			}
		public int CompareTo(Object ts)
			{
			return CompareTo(ts as TimeStamp);
			}

		/// <summary>
		/// The CompareTo overload is chosen at run time from the real argument types, so two
		/// TimeStamps reach CompareTo(TimeStamp).
		/// </summary>
		public static int CompareAscending(object Left, object Right)
			{
			return ((dynamic)Left).CompareTo((dynamic)Right);
			}

		/// <summary>
		/// Returns a new copy on each call, so callers may change it freely.
		/// </summary>
		public static TimeStamp Null
			{
			get
				{
				return null_value.Clone();
				}
			}
		public static TimeStamp Now
			{
			get
				{
				NativeSystemTime T = new NativeSystemTime();

				Native.GetLocalTime(ref T);

				return new TimeStamp((int)T.Year, (int)T.Month, (int)T.Day, (int)T.Hour, (int)T.Minute, (int)T.Second);
				}
			}
		public void Set(TimeStamp ts)
			{
			date = new Date(ts.date);
			time = new Time(ts.time);
			}
		public void Set(DateTime dt)
			{
			date = new Date(dt);
			time = new Time(dt);
			}
		/// <summary>
		/// The separators are tried in order: a semicolon splits Neutral output; otherwise the
		/// first of underscore, capital T or space found becomes the split character. Exactly two
		/// pieces are read as date and time, and any other count hands the whole text to Date.
		/// </summary>
		public void Set(Text dtstr)
			{
			List<Text> dtlist;
			if (dtstr.Contains(";"))
				{
				dtlist = dtstr.Split(';');
				date = new Date(dtlist[0]);
				time = new Time(dtlist[1]);
				return;
				}
			if (dtstr.Contains("_"))
				{
				dtlist = dtstr.Split('_');
				}
			else if (dtstr.Contains("T"))
				{
				dtlist = dtstr.Split('T');
				}
			else
				{
				dtlist = dtstr.Split(' ');
				}

			if (dtlist.Count == 2)
				{
				date = new Date(dtlist[0]);
				time = new Time(dtlist[1]);
				}
			else
				{
				date = new Date(dtstr);
				// When RemoveAllChar with these digits leaves more than eight characters, the text
				// from index eight on goes to Time(Text); otherwise the time is midnight.
				if (dtstr.RemoveAllChar("1234567890", true).Length > 8)
					time = new Time(dtstr.Subtext(8));
				else
					time = new Time();
				}

			}

		/// <summary>
		/// Replaces both the date and the time, not the date alone.
		/// </summary>
		public void SetDate(DateTime dt)
			{
			Set(dt);
			}
		public void SetDate(string dstr)
			{
			Set(dstr);
			}
		/// <summary>
		/// Replaces only the time and keeps the date.
		/// </summary>
		public void SetTime(DateTime dt)
			{
			time = new Time(dt);
			}
		public void SetTime(string tstr)
			{
			time = new Time(tstr);
			}
		/// <summary>
		/// Date and Time add their parts separately; reassigning Seconds to itself then re-splits
		/// the combined total through Date(long), so time past midnight is moved into the date. The
		/// stamp is changed in place and returned.
		/// </summary>
		public TimeStamp Add(int Year, int Month, int Day, int Hour, int Minute, int Seconds)
			{
            date.Add(Year, Month, Day);
            time.Add(Hour, Minute, Seconds);
			this.Seconds = this.Seconds;
			return this;
			}
		public TimeStamp Sub(int Year, int Month, int Day, int Hour, int Minute, int Seconds)
			{
			date.Sub(Year, Month, Day);
			time.Sub(Hour, Minute, Seconds);
			this.Seconds = this.Seconds;
			return this;
			}
		#region Operators
		/// <summary>
		/// These operators read CompareTo on the left side, which must not be null; == and !=
		/// handle nulls first.
		/// </summary>
		public static bool operator > (TimeStamp Left, TimeStamp Right)
			{
			return (Left.CompareTo(Right) > 0);
			}
		public static bool operator < (TimeStamp Left, TimeStamp Right)
			{
			return (Left.CompareTo(Right) < 0);
			}
		public static bool operator >= (TimeStamp Left, TimeStamp Right)
			{
			return (Left.CompareTo(Right) >= 0);
			}
		public static bool operator <= (TimeStamp Left, TimeStamp Right)
			{
			return (Left.CompareTo(Right) <= 0);
			}
		public static bool operator == (TimeStamp Left, TimeStamp Right)
			{
			if (ReferenceEquals(Left, null) || ReferenceEquals(Right, null))
				return ReferenceEquals(Left, Right);
			return (Left.CompareTo(Right) == 0);
			}
		public static bool operator != (TimeStamp Left, TimeStamp Right)
			{
			return !(Left == Right);
			}
		#endregion

		/// <summary>
		/// Hashes the default text, so stamps that print the same give the same hash.
		/// </summary>
		public override int GetHashCode()
			{
			return Crypt.Hashes.GetRealHashCode(ToString());
			}

		public override bool Equals(object obj)
			{
			// A non-TimeStamp argument gives false here.
			return (obj is TimeStamp) && (this == ((TimeStamp)obj));
			}
		#region Validate
		
        /// <summary>
        /// Checks both parts; a null stamp or part throws.
        /// </summary>
        public static bool Validate(TimeStamp Timestamp)
			{
			return Timestamp.time.IsValid && Timestamp.date.IsValid;
			}

        public static bool Validate(int Year, int Month, int Day, int Hour, int Minutes, int Seconds)
            {
            return Date.Validate(Year, Month, Day) && Time.Validate(Hour, Minutes, Seconds);
            }
		
        public bool IsValid
			{
			get
				{
				return Validate(this);
				}
			}
		#endregion


		/// <summary>
		/// Packs fields into bit ranges: year from bit 48, month from 40, day from 32, hour from
		/// 16, minute from 8 and second in the low byte; 13:05:09 gives a time half of 13×65536 +
		/// 5×256 + 9 = 853257. The setter writes into the existing Date and Time objects.
		/// </summary>
		public long Compact
			{
			get
				{
				return
					(
					(long)date.Year << 48 | (long)date.Month << 40 | (long)date.Day << 32
					|
					(long)time.Hour << 16 | (long)time.Minute << 8 | time.Second
					);
				}
			set
				{
				date.Year = (Int32)((value >> 48) & 0xFFFF);
				date.Month = (Int32)((value >> 40) & 0xFF);
				date.Day = (Int32)((value >> 32) & 0xFF);
				time.Hour = (Int32)((value >> 16) & 0xFFFF);
				time.Minute = (Int32)((value >> 8) & 0xFF);
				time.Second = (Int32)((value) & 0xFF);
				}

			}

		}
	}

namespace lannevik.Transform
	{
	/// <summary>
	/// Copies a LinkedList into other collection types; a null source gives an empty result.
	/// </summary>
	public static class ListConverter
		{
		/// <summary>
		/// Each element passes through dynamic, so its conversion to MapT is resolved at run time
		/// against AddLast's parameter; an element with no implicit conversion throws
		/// RuntimeBinderException.
		/// </summary>
		public static LinkedList<MapT> ToTypedList<T,MapT>(this LinkedList<T> SourceList)
			{
			LinkedList<MapT> L = new LinkedList<MapT>();

			if (SourceList == null)
				return L;

			foreach(T A in SourceList)
				{
				dynamic B = A;

				L.AddLast(B);
				}
			return L;
			}
		public static System.Collections.ObjectModel.Collection<T> ToCollection<T>(this LinkedList<T> SourceList)
			{
			System.Collections.ObjectModel.Collection<T> L = new System.Collections.ObjectModel.Collection<T>();

			if (SourceList == null)
				return L;

			foreach (T A in SourceList)
				{
				L.Add(A);
				}
			return L;
			}
		public static List<T> LinkedListToList<T>(this LinkedList<T> SourceList)
			{
			List<T> L = new List<T>();

			if (SourceList == null)
				return L;

			foreach (T A in SourceList)
				{
				L.Add(A);
				}
			return L;
			}

		}	// ListConverter
	/// <summary>
	/// The same copies, starting from a List; a null source gives an empty result.
	/// </summary>
	public static class ListTo
		{
		public static List<MapT> ToTypedList<T, MapT>(this List<T> SourceList)
			{
			List<MapT> L = new List<MapT>();

			if (SourceList == null)
				return L;

			foreach (T A in SourceList)
				{
				dynamic B = A;

				L.Add(B);
				}
			return L;
			}
		public static System.Collections.ObjectModel.Collection<T> ToCollection<T>(this List<T> SourceList)
			{
			System.Collections.ObjectModel.Collection<T> L = new System.Collections.ObjectModel.Collection<T>();

			if (SourceList == null)
				return L;

			foreach (T A in SourceList)
				{
				L.Add(A);
				}
			return L;
			}
		public static LinkedList<ListItemType> ToLinkedList<ListItemType>(this List<ListItemType> SourceList)
			{
			LinkedList<ListItemType> L = new LinkedList<ListItemType>();

			if (SourceList == null)
				return L;

			foreach (ListItemType A in SourceList)
				{
				L.AddLast(A);
				}
			return L;
			}
		}	// ListTo

	public static class TransformCollection
		{
		/// <summary>
		/// foreach over the non-generic collection casts each element to T, so a mismatched element
		/// throws InvalidCastException; a null collection gives an empty list.
		/// </summary>
		public static List<T> CollectionToList<T>(this System.Collections.ICollection Collection)
			{
			List<T> L = new List<T>();

			if (Collection == null)
				return L;

			foreach (T A in Collection)
				{
				L.Add(A);
				}

			return L;
			}
		}	// TransformCollection
	}
