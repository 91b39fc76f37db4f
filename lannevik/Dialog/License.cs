using System.Windows.Forms;
using lannevik.Basic;
using lannevik.Universal;

namespace lannevik.Dialog
{
	/// <summary>
	/// The licence dialog under its short name.
	/// </summary>
	public static class License
	{
		/// <summary>
		/// LicenseDialog2 with its default tabs (trial and register); OK only once the code was
		/// granted.
		/// </summary>
		public static DialogResult Display(Form Owner, LicenseCode Code)
		{
			return LicenseDialog2.Display(Owner, Code, App.DisplayButtons.Shareware);
		}
	}
}
