/*
 * Compares two memory ranges for byte-for-byte equality and offers the check on slices of arrays
 * of primitive types. Each typed Compare overload forwards to CompareUmanaged, which pins both
 * arrays, turns element offsets into byte pointers and calls the pointer-based Compare with a byte
 * length. That routine compares four bytes at a time as uint values, then compares the leftover
 * bytes one by one.
 */
using static System.BitConverter;
using static System.Buffer;


namespace lannevik.Adapter
{
	public static class ArrayCompare
	{
		/// <summary>
		/// A zero Length returns true without reading memory. Both pointers must address at least
		/// Length readable bytes, because no bounds are checked.
		/// </summary>
		public unsafe static bool Compare(byte* Left, byte* Right, int Length)
		{
			int i;

			uint* pL = (uint*)Left;
			uint* pR = (uint*)Right;

			// Runs while at least four bytes remain. For Length 10 it compares bytes 0 to 7 in two
			// uint steps.
			for (i = 0; i + 4 <= Length; i += 4)
			{
				if (*pL != *pR) return false;
				pL++; pR++;
            }

			// The tail loop starts where the uint pointers stopped, so with Length 10 it compares
			// bytes 8 and 9.
			int rest = Length % 4;
			if (rest == 0)
				return true;

			byte* bpL = (byte*)pL;
			byte* bpR = (byte*)pR;
			for (i = 0; i < rest; i++)
			{
				if (*bpL != *bpR) return false;
				bpL++; bpR++;
            }

			return true;
		}

		public unsafe static bool CompareUmanaged<T>(this T[] Left, int LeftStart, T[] Right, int RightStart, int Length)
            where T: unmanaged
        {
			// Start and Length count elements, not bytes. With int arrays, LeftStart 2 becomes a
			// byte offset of 8, and Length 3 becomes 12 bytes.
			int Size = sizeof(T);

			fixed (T* pL = Left)
			{
				byte* bpL = (byte*)pL + LeftStart * Size;
				fixed(T* pR = Right)
				{
					byte* bpR = (byte*)pR + RightStart * Size;

					return Compare(bpL, bpR, Length * Size);
				}
			}
		}

		public static bool Compare(this sbyte[] Left, int LeftStart, sbyte[] Right, int RightStart, int Length)
			=> CompareUmanaged(Left, LeftStart, Right, RightStart, Length);
		public static bool Compare(this byte[] Left, int LeftStart, byte[] Right, int RightStart, int Length)
			=> CompareUmanaged(Left, LeftStart, Right, RightStart, Length);
		public static bool Compare(this short[] Left, int LeftStart, short[] Right, int RightStart, int Length)
			=> CompareUmanaged(Left, LeftStart, Right, RightStart, Length);
		public static bool Compare(this ushort[] Left, int LeftStart, ushort[] Right, int RightStart, int Length)
			=> CompareUmanaged(Left, LeftStart, Right, RightStart, Length);
		public static bool Compare(this int[] Left, int LeftStart, int[] Right, int RightStart, int Length)
			=> CompareUmanaged(Left, LeftStart, Right, RightStart, Length);
		public static bool Compare(this uint[] Left, int LeftStart, uint[] Right, int RightStart, int Length)
			=> CompareUmanaged(Left, LeftStart, Right, RightStart, Length);
		public static bool Compare(this long[] Left, int LeftStart, long[] Right, int RightStart, int Length)
			=> CompareUmanaged(Left, LeftStart, Right, RightStart, Length);
		public static bool Compare(this ulong[] Left, int LeftStart, ulong[] Right, int RightStart, int Length)
			=> CompareUmanaged(Left, LeftStart, Right, RightStart, Length);
		public static bool Compare(this char[] Left, int LeftStart, char[] Right, int RightStart, int Length)
			=> CompareUmanaged(Left, LeftStart, Right, RightStart, Length);
		public static bool Compare(this float[] Left, int LeftStart, float[] Right, int RightStart, int Length)
			=> CompareUmanaged(Left, LeftStart, Right, RightStart, Length);
		public static bool Compare(this double[] Left, int LeftStart, double[] Right, int RightStart, int Length)
			=> CompareUmanaged(Left, LeftStart, Right, RightStart, Length);
		public static bool Compare(this decimal[] Left, int LeftStart, decimal[] Right, int RightStart, int Length)
			=> CompareUmanaged(Left, LeftStart, Right, RightStart, Length);
		public static bool Compare(this bool[] Left, int LeftStart, bool[] Right, int RightStart, int Length)
			=> CompareUmanaged(Left, LeftStart, Right, RightStart, Length);
	}
}
