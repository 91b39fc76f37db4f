namespace lannevik.Transform
{
	/// <summary>
	/// Copies ranges between arrays.
	/// </summary>
	public static partial class Copy
	{
		/// <summary>
		/// Copies Count bytes from Source at SourceOffset to Target at TargetOffset. Overlapping
		/// ranges in the same array are copied correctly; ranges outside an array throw.
		/// </summary>
		public static void CopyBytes(byte[] Source, int SourceOffset, byte[] Target, int TargetOffset, int Count)
		{
			System.Buffer.BlockCopy(Source, SourceOffset, Target, TargetOffset, Count);
		}
	}
}
