using System;

namespace lannevik.x86
{
	/// <summary>
	/// Calendar date and clock time to the second, as plain fields. Filled by
	/// <see cref="Native.GetLocalTime"/> and read by the Date, Time and TimeStamp types.
	/// </summary>
	public struct NativeSystemTime
	{
		public ushort Year;
		public ushort Month;
		public ushort Day;
		public ushort Hour;
		public ushort Minute;
		public ushort Second;

		/// <summary>
		/// Builds the fields from a DateTime; the sub-second part is dropped.
		/// </summary>
		internal NativeSystemTime(DateTime Value)
		{
			Year = (ushort)Value.Year;
			Month = (ushort)Value.Month;
			Day = (ushort)Value.Day;
			Hour = (ushort)Value.Hour;
			Minute = (ushort)Value.Minute;
			Second = (ushort)Value.Second;
		}
	}
}
