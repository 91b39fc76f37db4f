using lannevik.Dialog;
using System.Diagnostics;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace Documenter.Structure
{
	/// <summary>
	/// Diverse Variablen des Programms.
	/// </summary>
	internal static class Vars
	{
		/// <summary>
		/// Programmweiter Zustand, den alle Formulare teilen.
		/// </summary>
		public static Main main_form;

		/// <summary>
		/// Version des Dateiformats, die beim Speichern geschrieben wird.
		/// </summary>
		public static int version = Firm.CurrentNativeFileVersion;

		/// <summary>
		/// Andere Formulare.
		/// </summary>
		internal static SearchAndReplaceDialog search_replace;
		/// <summary>
		/// Vorsicht: Eingabeereignisse werden nur ausgewertet, wenn active_event true ist.
		/// </summary>
		public static bool IsPreviousSavedLUD = false;

		/// <summary>
		/// Status der Ereignissbehandlung. Bei True reagiert das Programm auf Eingaben.
		/// </summary>
		public static bool active_event = false;

		/// <summary>
		/// Diverse Einstellungen des Ausgabe-Targets
		/// </summary>
		internal static Settings settings = new Settings();

		/// <summary>
		/// Diverse Option des Programms.
		/// </summary>
		internal static Options options = new Options();

		/// <summary>
		/// Jedes Ausgabeziel hat seine eigenen Zähler, Links und Schriften, damit sich die Läufe
		/// nicht vermischen.
		/// </summary>
		internal static DocumentInfo html_document_info = new DocumentInfo();
		internal static DocumentInfo dynamic_document_info = new DocumentInfo();
		internal static DocumentInfo chm_document_info = new DocumentInfo();
		internal static DocumentInfo tex_document_info = new DocumentInfo();

		/// <summary>
		/// Neue Process-Id für Restart nach Independetprocess.
		/// </summary>
		internal static Process restart_process = null;
	}
}
