using System;

namespace lannevik.x86
{
	/// <summary>
	/// A point in time as a count of 100 nanosecond intervals since 1601-01-01, the unit of a
	/// Windows file time. The fields of a <see cref="NativeSystemTime"/> are taken as they are:
	/// no time zone conversion happens in either direction.
	/// </summary>
	public struct NativeFileTime
	{
		/// <summary>
		/// 100 ns intervals since 1601-01-01 00:00:00.
		/// </summary>
		private long value;

		/// <summary>
		/// Converts a system time. Fields that give no valid date (for example the empty date
		/// 0-0-0) leave the value at 0, which reads back as 1601-01-01 00:00:00.
		/// </summary>
		public NativeFileTime(NativeSystemTime SystemTime)
		{
			value = 0;
			if (SystemTime.Year < 1601 || SystemTime.Year > 9999 || SystemTime.Month < 1 || SystemTime.Month > 12 ||
				SystemTime.Day < 1 || SystemTime.Day > DateTime.DaysInMonth(SystemTime.Year, SystemTime.Month) ||
				SystemTime.Hour > 23 || SystemTime.Minute > 59 || SystemTime.Second > 59)
				return;
			value = new DateTime(SystemTime.Year, SystemTime.Month, SystemTime.Day,
				SystemTime.Hour, SystemTime.Minute, SystemTime.Second, DateTimeKind.Utc).ToFileTimeUtc();
		}

		/// <summary>
		/// Takes a count of 100 ns intervals since 1601-01-01 as it is.
		/// </summary>
		internal NativeFileTime(long FileTime)
		{
			value = FileTime;
		}

		/// <summary>
		/// False for the empty value 0 (1601-01-01 00:00:00), which no real file time has.
		/// </summary>
		public bool IsValid => value > 0;

		/// <summary>
		/// The raw value, as SetFileTime takes it.
		/// </summary>
		public long SaveHandle => value;

		/// <summary>
		/// Converts back to calendar fields, to the second.
		/// </summary>
		public NativeSystemTime ToSystemTime()
		{
			return new NativeSystemTime(DateTime.FromFileTimeUtc(value));
		}
	}
}
