/*
 * Holds a time of day as three public integers and converts it to and from strings, DateTime,
 * TimeSpan and seconds since midnight. Add and Sub go through the Seconds property, whose setter
 * splits a total back into Hour, Minute and Second without wrapping at 24 hours. The Text
 * constructor reads the part after the first space or underscore, while Date keeps the part before
 * it, so one combined date-time string can feed both. Comparisons use total seconds, and the
 * operators compare by value.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using lannevik.x86;

namespace lannevik.Types
{
	[Serializable()]
	[DebuggerDisplay("{DebuggerDisplay(),nq}")]
	public class Time : IComparer<object>
	{
		public int Hour;
		public int Minute;
		public int Second;

		public enum Formats
		{
			Neutral = -1,
			Default = 0,
			HourMinuteSeconds = 1,
			HourMinute = 2,
			HourMinuteSecondsDotted = 11,
			HourMinuteSecondsMixed = 12,
		}
		static string[] FormatStrings = new string[] { "HH.mm.ss", "HH:mm:ss", "HH:mm" };
		/// <summary>
		/// Static, so the instance Format property reads and writes one value shared by every Time.
		/// </summary>
		private static Time.Formats format = Time.Formats.Default;

		#region Konstruktoren - Destruktor

		public Time()
		{
			Hour = 0;
			Minute = 0;
			Second = 0;
		}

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

		/// <summary>
		/// The comma form H,M,S, as written by ToCultureInvariant, is read first. Otherwise the
		/// part after the first space or underscore is kept, dots are turned into colons, and H:M
		/// or H:M:S is read with seconds defaulting to 0, so '05.03.2024 14:30' yields 14:30:00.
		/// With no separator the last six characters are read as HHMMSS, so '20240305143000' gives
		/// 14:30:00, and failures there become the generic Exception.
		/// </summary>
		public Time(Text tstr)
		{
			if (tstr.Contains(',')) {
				List<Text> items = tstr.Split(',');
				Hour = Convert.ToInt32((string)items[0], 10);
				Minute = Convert.ToInt32((string)items[1], 10);
				Second = Convert.ToInt32((string)items[2], 10);
				return;
			}
			Text ts = tstr;
			if (ts.Contains(" "))
				ts = ts.Split(' ')[1];
			if (ts.Contains("_"))
				ts = ts.Split('_')[1];
			ts = ts.Trim();

			ts = ts.Substitute('.', ':');
			if (ts.Contains(":")) {
				List<Text> items = ts.Split(':');
				Hour = Convert.ToInt32((string)items[0], 10);
				Minute = Convert.ToInt32((string)items[1], 10);
				Second = 0;
				if (items.Count == 3) {
					Second = Convert.ToInt32((string)items[2], 10);
				}
				return;
			}

			try {
				ts = ts.Righttext(6);
				Hour = Convert.ToInt32((string)ts.Subtext(0, 2), 10);
				Minute = Convert.ToInt32((string)ts.Subtext(2, 2), 10);
				Second = Convert.ToInt32((string)ts.Subtext(4, 2), 10);
			} catch (Exception) {
				throw new Exception("lannevik.Basic.Date : Unknown String Format");
			}
		}

		public Time(int Hour, int Minute, int Second)
		{
			this.Hour = Hour;
			this.Minute = Minute;
			this.Second = Second;
		}

		/// <summary>
		/// Ticks are read as a DateTime from 0001-01-01 and only its clock fields are kept, so
		/// whole days drop out: 26 hours gives 02:00:00.
		/// </summary>
		public Time(TimeSpan TimeSpan)
		{
			DateTime dt = new DateTime(TimeSpan.Ticks);
			Hour = dt.Hour;
			Minute = dt.Minute;
			Second = dt.Second;
		}

		public Time(long Seconds)
		{
			this.Seconds = Seconds;
		}

		#endregion

		#region public Eigenschaften

		/// <summary>
		/// The getter counts seconds since 00:00:00. The setter divides by
		/// TimeCalculate.OneHourSeconds for Hour and splits the remainder by 60, so 125 leftover
		/// seconds become 2 minutes 5 seconds. Hour is not reduced modulo 24, and integer division
		/// truncates toward zero, so negative totals give zero or negative fields; Validate rejects
		/// both.
		/// </summary>
		public long Seconds
		{
			get
			{
				return ((Hour * 60 + Minute) * 60 + Second);
			}
			set
			{
				Hour = (int)(value / TimeCalculate.OneHourSeconds);
				long seconds = value % TimeCalculate.OneHourSeconds;
				Minute = (int)(seconds / 60);
				Second = (int)(seconds % 60);
			}
		}

		public Time.Formats Format
		{
			get { return Time.format; }
			set { Time.format = value; }
		}

		#endregion public Eigenschaften

		#region public Methoden

		public Time Clone()
		{
			return new Time(this);
		}

		public string DebuggerDisplay()
		{
			Text sb = new Text();
			sb.AppendDebuggerDisplay("Time", ToString(Time.Formats.Default), true);
			return sb.ToString();
		}

		public override string ToString()
		{
			return this.ToString(Time.Formats.Default);
		}

		/// <summary>
		/// Default and HourMinuteSecondsDotted both print HH.MM.SS. Neutral prints H,M,S with
		/// commas, which the Text constructor's first branch reads back. The string is taken before
		/// the using block disposes the Text.
		/// </summary>
		public string ToString(Time.Formats Format)
		{
			using (Text s = (Text)"") {
				switch (Format) {
					case Time.Formats.Default: s.AppendString(Hour.ToString("00"), ".", Minute.ToString("00"), ".", Second.ToString("00")); break;
					case Time.Formats.HourMinuteSeconds: s.AppendString(Hour.ToString("00"), ":", Minute.ToString("00"), ":" + Second.ToString("00")); break;
					case Time.Formats.HourMinute: s.AppendString(Hour.ToString("00"), ":", Minute.ToString("00")); break;
					case Time.Formats.HourMinuteSecondsDotted: s.AppendString(Hour.ToString("00"), ".", Minute.ToString("00"), ".", Second.ToString("00")); break;
					case Time.Formats.HourMinuteSecondsMixed: s.AppendString(Hour.ToString("00"), ":", Minute.ToString("00"), ".", Second.ToString("00")); break;
					case Time.Formats.Neutral: s.AppendString(Hour.ToString("00"), ",", Minute.ToString("00"), ",", Second.ToString("00")); break;
				}

				return s.ToString();
			}
		}

		/// <summary>
		/// Only Default, HourMinuteSeconds and HourMinute use the given separators; any other
		/// format returns an empty string.
		/// </summary>
		public string ToString(Time.Formats Format, string H_M, string M_S)
		{
			using (Text s = (Text)"") {
				switch (Format) {
					case Time.Formats.Default:
					case Time.Formats.HourMinuteSeconds:
						s.AppendString(Hour.ToString("00"), H_M, Minute.ToString("00"), M_S, Second.ToString("00"));
						break;
					case Time.Formats.HourMinute:
						s.AppendString(Hour.ToString("00"), H_M, Minute.ToString("00"));
						break;
				}
				return s.ToString();
			}
		}

		/// <summary>
		/// Emits a field only for a run of two letters: ss or SS, mm, hh or HH. Hours are padded to
		/// four digits and cut to the last two, so 5 gives '05' and 123 gives '23'.
		/// </summary>
		void ToString(ref System.Text.StringBuilder SB, char CH, int Length)
		{
			switch (CH) {
				case 'S':
				case 's':
					if (Length == 2) {
						SB.Append(Second.ToString("00"));
					}
					break;
				case 'm':
					if (Length == 2) {
						SB.Append(Minute.ToString("00"));
					}
					break;
				case 'H':
				case 'h':
					if (Length == 2) {
						SB.Append(Hour.ToString("0000").Substring(2));
					}
					break;
				default:
					break;
			}
		}

		/// <summary>
		/// Uses the same run scanning as Date.ToString(string): runs of S, s, h, H or m go to the
		/// helper, and other characters are copied. Uppercase M counts as a literal, so minutes
		/// need 'mm': 'HH:MM' for 14:30 prints '14:MM'. There is no zero check, so 00:00:00 formats
		/// normally.
		/// </summary>
		public string ToString(string Format)
		{
			int i, len = 0;
			char c, code = (char)0;
			char[] fmt = Format.ToCharArray();
			System.Text.StringBuilder sb = new System.Text.StringBuilder();

			for (i = 0; i < Format.Length; i++) {
				c = fmt[i];
				switch (c) {
					case 'S':
					case 's':
					case 'h':
					case 'H':
					case 'm':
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

		public string ToCultureInvariant()
		{
			return ToString(Time.Formats.Neutral);
		}


		/// <summary>
		/// Culture Invariant
		/// </summary>
		/// <param name="TS">HH,MM,SS</param>
		/// <returns></returns>
		public static Time ParseCultureInvariant(string TS)
		{
			return new Time((Text)TS);
		}

		public TimeSpan ToStimeSpan()
		{
			return new TimeSpan(Hour, Minute, Second);
		}

		/// <summary>
		/// Both arguments must be non-null Time instances; 'as' turns anything else into null,
		/// which Compare then dereferences.
		/// </summary>
		public int Compare(object Left, object Right)
		{
			return Compare(Left as Time, Right as Time);
		}

		public static int Compare(Time Left, Time Right)
		{
			long l = Left.Hour * 60 * 60 + Left.Minute * 60 + Left.Second;
			long r = Right.Hour * 60 * 60 + Right.Minute * 60 + Right.Second;
			long c = l - r;
			int cm = 0;

			if (c < 0) {
				cm = -1;
			} else if (c > 0) {
				cm = 1;
			}

			return cm;
		}

		/// <summary>
		/// Only the clock part of dt is compared; its date is ignored.
		/// </summary>
		public int CompareTo(DateTime dt)
		{
			long l = Hour * 60 * 60 + Minute * 60 + Second;
			long r = dt.Hour * 60 * 60 + dt.Minute * 60 + dt.Second;
			r = l - r;
			int rc = 0;

			if (r < 0) {
				rc = -1;
			} else if (r > 0) {
				rc = 1;
			}

			return rc;
		}

		public int CompareTo(Time Right)
		{
			long l = Hour * 60 * 60 + Minute * 60 + Second;
			long r = Right.Hour * 60 * 60 + Right.Minute * 60 + Right.Second;
			r = l - r;
			int rc = 0;

			if (r < 0) {
				rc = -1;
			} else if (r > 0) {
				rc = 1;
			}

			return rc;
		}

		public static Time Now {
			get {
				NativeSystemTime i = new NativeSystemTime();
				Native.GetLocalTime(ref i);
				return new Time((int)i.Hour, (int)i.Minute, (int)i.Second);
			}
		}

		/// <summary>
		/// The ordering operators call Left.CompareTo, so Left must not be null; == and != accept
		/// nulls through ReferenceEquals.
		/// </summary>
		public static bool operator <(Time Left, Time Right)
		{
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
			return ReferenceEquals(Left, Right) || (!ReferenceEquals(Left, null) && !ReferenceEquals(Right, null) && Left.CompareTo(Right) == 0);
		}

		public static bool operator !=(Time Left, Time Right)
		{
			return !(Left == Right);
		}

		/// <summary>
		/// Everything is folded into seconds and split again by the setter, so carries move into
		/// minutes and hours but never wrap past 24 hours.
		/// </summary>
		public void Add(int Hours, int Minutes, int Seconds)
		{
			this.Seconds += Hours * TimeCalculate.OneHourSeconds + Minutes * 60 + Seconds;
		}

		public void Sub(int Hours, int Minutes, int Seconds)
		{
			this.Seconds -= Hours * TimeCalculate.OneHourSeconds + Minutes * 60 + Seconds;
		}

		/// <summary>
		/// Adds the specified amount of the given TimeSpan to this instance.
		/// </summary>
		/// <param name="Time">Zusätzliche Zeit</param>
		public void Add(Time Time)
		{
			this.Seconds += Time.Seconds;
		}

		/// <summary>
		/// Subtracts the specified amount of the given TimeSpan to this instance.
		/// </summary>
		/// <param name="Time">Zusätzliche Zeit</param>
		public void Sub(Time Time)
		{
			this.Seconds -= Time.Seconds;
		}

		/// <summary>
		/// Adds the specified amount of the given TimeSpan to this instance.
		/// </summary>
		/// <param name="Seconds">Zusätzliche Sekunden im Zeitraum</param>
		public void Add(long Seconds)
		{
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

		public override int GetHashCode()
		{
			return base.GetHashCode();
		}

		/// <summary>
		/// Equals and GetHashCode use object identity, so two instances with the same fields are ==
		/// but not Equals, and hash-based collections treat them as different keys.
		/// </summary>
		public override bool Equals(object Right)
		{
			return base.Equals(Right);
		}

		/// <summary>
		/// Gibt true zurück wenn die Zeit gültig ist
		/// </summary>
		/// <param name="Time">Zeit</param>
		/// <returns></returns>
		public static bool Validate(Time Time)
		{
			return Validate(Time.Hour, Time.Minute, Time.Second);
		}

		/// <summary>
		/// Accepts 00:00:00 through 23:59:59; fields left out of range by the Seconds setter or the
		/// int constructor fail here.
		/// </summary>
		public static bool Validate(int Hour, int Minutes, int Seconds)
		{
			return (Seconds >= 0 && Seconds < 60 && Minutes >= 0 && Minutes < 60 && Hour >= 0 && Hour < 24);
		}

		/// <summary>
		/// Gibt true zurück wenn die Zeit gültig ist
		/// </summary>
		/// <returns></returns>
		public bool IsValid { get { return Time.Validate(this); } }

		#endregion public Methoden

	}
}
