// Stand-in for fyiReporting's RdlViewer (RdlViewer.dll), the RDL report viewer control that
// lannevik.Actuator.FyiReportViewer wraps; no registry serves it. It renders nothing: it reads the
// report definition (RDL, XML) named by SourceFile and shows, on one page, the file name and the
// texts of its report items, at the set zoom; Print prints that page. Only the members the
// wrapper calls are here.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Printing;
using System.Windows.Forms;
using System.Xml;

namespace fyiReporting.RdlViewer
{
	public enum ZoomEnum { UseZoom, FitPage, FitWidth }

	public class PageNavigationEventArgs : EventArgs
	{
		public PageNavigationEventArgs(int NewPage) { this.NewPage = NewPage; }
		public int NewPage { get; }
	}

	public class RdlViewer : Control
	{
		public delegate void PageNavigationEventHandler(object sender, PageNavigationEventArgs e);
		public event PageNavigationEventHandler PageNavigation;

		private Uri source_file;
		private float zoom = 1.0f;
		private int page_current;
		private readonly List<string> lines = new List<string>();

		public RdlViewer()
		{
			BackColor = Color.White;
			DoubleBuffered = true;
		}

		public ZoomEnum ZoomMode { get; set; }

		/// <summary>Parameters as "name=value&amp;name=value", handed to the report's queries.</summary>
		public string Parameters { get; set; } = "";

		public Uri SourceFile
		{
			get { return source_file; }
			set { source_file = value; Rebuild(); }
		}

		public float Zoom
		{
			get { return zoom; }
			set { zoom = value; Invalidate(); }
		}

		public int PageCount { get { return lines.Count == 0 ? 0 : 1; } }

		public int PageCurrent
		{
			get { return page_current; }
			set
			{
				page_current = value;
				Invalidate();
				PageNavigation?.Invoke(this, new PageNavigationEventArgs(value));
			}
		}

		/// <summary>The stand-in has no toolbar with a run button.</summary>
		public void HideRunButton() { }

		/// <summary>Reads the report definition again.</summary>
		public void Rebuild()
		{
			lines.Clear();
			if (source_file != null)
			{
				var rdl = new XmlDocument();
				rdl.Load(source_file.LocalPath);
				lines.Add(source_file.LocalPath);
				foreach (XmlNode value in rdl.SelectNodes("//*[local-name()='Textbox']/*[local-name()='Value']"))
					lines.Add(value.InnerText);
			}
			page_current = lines.Count == 0 ? 0 : 1;
			Invalidate();
		}

		public void Print(PrintDocument Document)
		{
			Document.PrintPage += (sender, e) => { DrawPage(e.Graphics, 1.0f); e.HasMorePages = false; };
			Document.Print();
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);
			DrawPage(e.Graphics, zoom);
		}

		private void DrawPage(Graphics Graphics, float Scale)
		{
			using (var font = new Font(FontFamily.GenericSansSerif, 10f * Scale))
			{
				float y = 10f;
				foreach (string line in lines)
				{
					Graphics.DrawString(line, font, Brushes.Black, 10f, y);
					y += font.GetHeight(Graphics);
				}
			}
		}
	}
}
