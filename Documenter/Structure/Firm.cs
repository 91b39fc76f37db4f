/*
 * Collects fixed values: file format version numbers, filter strings for open and save dialogs,
 * and file name prefixes for images, figures and tables. CurrentNativeFileVersion refers to
 * NativeFileVersion003, so it equals 3.
 */
using lannevik.IO;
using System.Windows.Forms;
using Images = Documenter.Properties.Resources;
using lannevik.Dialog;
using lannevik.Framework;
using lannevik.Universal;
using lannevik.Structure;
using lannevik.Edit.Structure;
using lannevik.Edit;
using lannevik;

namespace Documenter.Structure
{
	/// <summary>
	/// Festwerte.
	/// </summary>
	public static class Firm
	{
		#region Versionsnummerierung

		/// Versionsnummer Einstellungsdateien JSON

		public const int OPTIONS_VERSION = 0;

		/// <summary>
		/// Versionsnummer ursprüngliches Dateiformat 
		/// </summary>
		public const int NativeFileVersion002 = 2;

		/// <summary>
		/// Versionsnummer des aktuellen Dateiformats 
		/// </summary>
		public const int NativeFileVersion003 = 3;

		/// <summary>
		/// Aktuell verwendete Versionsnummer des Dateiformats
		/// </summary>
		public const int CurrentNativeFileVersion = NativeFileVersion003;

		#endregion

		#region OpenDialog Filter

		/// <summary>
		/// Each filter follows the Windows Forms FileDialog syntax: a description and a pattern
		/// separated by '|', with several patterns joined by ';'.
		/// </summary>
		public static string OpenFiletypeXml = "Documenter (*.xml)|*.xml";

		public static string OpenFiletypeDcm = "Documenter (*.dcm)|*.dcm";

		public static string OpenFiletypeAll = "Documenter (*.xml, *.dcm)|*.xml;*.dcm";

		/// <summary>
		/// Filters are joined with '|'. The open filter lists the joint .xml/.dcm entry first, and
		/// the save filter offers only the two single types.
		/// </summary>
		public static string OpenFiletypeSupported =
			OpenFiletypeAll + "|" + OpenFiletypeXml + "|" + OpenFiletypeDcm;

		public static string SaveFiletypeSupported = OpenFiletypeXml + "|" + OpenFiletypeDcm;

		public static string OpenFiletypeAllFiles = "All|*.*";

		public static string IMAGE_PREFIX = "image_";
		public static string FIGURE_PREFIX = "figure_";
		public static string TABLE_PREFIX = "table_";

		#endregion
	}
}
