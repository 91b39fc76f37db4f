using System;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Windows.Forms;
using System.Windows.Forms.Integration;
using lannevik.Framework;

namespace lannevik.Edit.Actuator
{
	/// <summary>
	/// Hosts the WPF RichTextBoxWPF in a Windows Forms control (through an ElementHost).
	/// Where the runtime has no WPF (Mono), no box is made: the editor then only keeps the
	/// values it is given, so that the forms around it still open.
	/// </summary>
	public class RichTextEditor : UserControl
	{
		// RichTextBoxWPF, held as object so that this class loads without WPF.
		private object box;
		private string rtf;
		private Font default_font = new Font("Calibri", 11);
		private int zoom = 100;
		private int caret_position = -1;
		private bool spellchecker;

		public RichTextEditor()
		{
			try
			{
				CreateBox();
			}
			catch (Exception ex)
			{
				Logger.WriteExeption("RichTextEditor", ex);
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining)]
		private void CreateBox()
		{
			var wpf = new RichTextBoxWPF();
			var host = new ElementHost();
			host.Dock = DockStyle.Fill;
			host.Child = wpf;
			Controls.Add(host);
			box = wpf;
		}

		/// <summary>
		/// The box the callers clear and search: the editor itself, which forwards to the WPF box.
		/// </summary>
		public RichTextEditor Box { get { return this; } }

		/// <summary>
		/// Clears the text.
		/// </summary>
		public void Clear()
		{
			rtf = "";
			if (box != null) Wpf.Clear(box);
		}

		/// <summary>
		/// Index of SearchFor in the text from StartIndex on; -1 when it is not there (or there is no box).
		/// </summary>
		public int Find(string SearchFor, int StartIndex, StringComparison StringComparison)
		{
			return box == null ? -1 : Wpf.Find(box, SearchFor, StartIndex, StringComparison);
		}

		/// <summary>
		/// The text as rtf.
		/// </summary>
		public string Rtf
		{
			get { return box == null ? rtf : Wpf.GetRtf(box); }
			set
			{
				rtf = value;
				if (box != null) Wpf.SetRtf(box, value);
			}
		}

		public new Font DefaultFont
		{
			get { return default_font; }
			set
			{
				default_font = value;
				if (box != null) Wpf.SetDefaultFont(box, value, false);
			}
		}

		/// <summary>
		/// Sets the default font and applies it to the whole text.
		/// </summary>
		public void SetDefaultFont(Font Font)
		{
			default_font = Font;
			if (box != null) Wpf.SetDefaultFont(box, Font, true);
		}

		/// <summary>
		/// Zoom in percent.
		/// </summary>
		public int Zoom
		{
			get { return zoom; }
			set
			{
				zoom = value;
				if (box != null) Wpf.SetZoom(box, value);
			}
		}

		public int CaretPosition
		{
			get { return box == null ? caret_position : Wpf.GetCaretPosition(box); }
			set
			{
				caret_position = value;
				if (box != null) Wpf.SetCaretPosition(box, value);
			}
		}

		public bool Spellchecker
		{
			get { return spellchecker; }
			set
			{
				spellchecker = value;
				if (box != null) Wpf.SetSpellchecker(box, value);
			}
		}

		public void Paste()
		{
			if (box != null) Wpf.Paste(box);
		}

		/// <summary>
		/// True while the box (inside the host) has the focus.
		/// </summary>
		public new bool Focused { get { return ContainsFocus; } }

		// Everything that touches WPF types, apart so that the methods above compile (JIT) without WPF.
		private static class Wpf
		{
			public static string GetRtf(object Box) { return ((RichTextBoxWPF)Box).Value; }
			public static void SetRtf(object Box, string Rtf) { ((RichTextBoxWPF)Box).Value = Rtf; }
			public static int GetCaretPosition(object Box) { return ((RichTextBoxWPF)Box).CaretPosition; }
			public static void SetCaretPosition(object Box, int Position) { ((RichTextBoxWPF)Box).CaretPosition = Position; }
			public static void SetZoom(object Box, int Zoom) { ((RichTextBoxWPF)Box).Zoom = Zoom; }
			public static void SetSpellchecker(object Box, bool On) { ((RichTextBoxWPF)Box).RTFwpf.SpellCheck.IsEnabled = On; }
			public static void Paste(object Box) { ((RichTextBoxWPF)Box).RTFwpf.Paste(); }
			public static void Clear(object Box) { ((RichTextBoxWPF)Box).Clear(); }
			public static int Find(object Box, string SearchFor, int StartIndex, StringComparison StringComparison) { return ((RichTextBoxWPF)Box).Find(SearchFor, StartIndex, StringComparison); }

			public static void SetDefaultFont(object Box, Font Font, bool ApplyToText)
			{
				((RichTextBoxWPF)Box).DefaultFont = Font;
				if (ApplyToText) ((RichTextBoxWPF)Box).FormatFontFamily(Font);
			}
		}
	}
}
