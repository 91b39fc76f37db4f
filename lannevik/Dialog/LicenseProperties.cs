using lannevik.Universal;

namespace lannevik.Dialog
{
	/// <summary>
	/// Status values of the licence dialogs.
	/// </summary>
	public static class LicenseProperties
	{
		/// <summary>
		/// The status LicenseCheckDialog sets when the licence server granted the code.
		/// </summary>
		public const CommonStatus J1102 = CommonStatus.OK;
	}
}
