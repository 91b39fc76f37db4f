/*
 * Holds a row and column pair and packs or unpacks it as one 64-bit number.
 */
using System;

namespace lannevik.Types
{
	/// <summary>
	/// Container for 2D-Index.
	/// </summary>
	public class Index
    {
		public Index(int Row, int Column)
        {
			SetIndex(Row, Column);
        }

		public static ulong GetIndex(int Row, int Column)
        {
			// Row goes to the high 32 bits and Column to the low: Row 1, Column 2 gives
			// 4294967298.
			return ((ulong)(uint)Row << 32) | ((uint)Column);
        }

		public void SetIndex(int Row, int Columns)
        {
			this.Row = Row;
			this.Column = Columns;
        }

		public void SetIndex(long RowColumn)
        {
			this.Row = (int)(RowColumn >> 32);
			this.Column = (int)(RowColumn & uint.MaxValue);
        }

		public int Row { get; set; }

		public int Column { get; set; }

	}
}
