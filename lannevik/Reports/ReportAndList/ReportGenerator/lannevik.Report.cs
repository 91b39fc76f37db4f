/*
 * Lays out a report into pages of drawable items and then renders those pages to a printer or
 * preview through a PrintDocument, or into a PDF file with PdfSharp. Print chooses the output
 * path. Its first PrintCallback call runs GenerateOutput, which walks the report item tree through
 * SwitchOnItemType and dispatches to Text, Line, Image, Block, Table, DataLoop and FloatingArea.
 * Those methods append PrintingItems to the current page and report the height they used. Every
 * later PrintCallback call draws one stored page with PrintText, PrintLine and PrintImage. All
 * state is shared through the static operating_data: the current area rectangle and its push/pop
 * stack, page and data indexes, the current data object, and the text overflow still to be placed.
 */
using System;
using System.IO;
using System.Drawing;
using System.Collections;
using System.Xml.Serialization;
using System.Drawing.Imaging;
using System.Drawing.Printing;
using System.Text.RegularExpressions;
using System.Collections.Generic;

using System.Windows.Forms;

using lannevik.Generic.Adapter;
using lannevik.IO.HTML;
using lannevik.Actuator;
using lannevik.Universal;
using lannevik.StringExtensions;
using lannevik.Database.Connector;
using lannevik.Database.Toolbox;
using lannevik.Framework;
using ArrayAccess = lannevik.Universal.ArrayAccess;

using PdfSharp.Drawing;
using PdfSharp.Pdf;
using PdfSharp;

using lannevik.Reports.ReportAndList;
using lannevik.Dialog;
using lannevik.Types;
using lannevik.Generic.Structure;

namespace lannevik.Reports.ReportAndList.ReportGenerator
{
	public class Generator
	{
		/// <summary>
		/// Rebuilt on every ParseDottet call and held only so the last pattern stays reachable.
		/// </summary>
		private Regex regex;
		private PrintDocument print_document;
		
		/// <summary>
		/// Static, so it is shared by every Generator; each constructor call replaces it for all
		/// instances.
		/// </summary>
		internal static OperatingData operating_data;

		/// <summary>
		/// Zero means layout has not run yet; PrintCallback runs GenerateOutput only while it is
		/// zero and sets it to -1 afterwards.
		/// </summary>
		private int printing_status;
		private Form owner;
		/// <summary>
		/// Set by the progress dialog's cancel button and checked by the layout loop, the page loop
		/// and PrintCallback.
		/// </summary>
		private bool canceled;

		private ProgressDialog progress;

		/// <summary>
		/// Drives PDF output by calling PrintCallback in a loop, as the print spooler would for GDI
		/// output. The event args wrap a Graphics created from the owner form with empty bounds;
		/// PrintCallback only reads that Graphics (stored as wg) and sets HasMorePages.
		/// </summary>
		private void PdfLoop(PdfDocument Document, string PathFilename)
		{
			Graphics graphics = owner.CreateGraphics();
			PrintPageEventArgs e = new PrintPageEventArgs(graphics, new Rectangle(), new Rectangle(), new PageSettings());
			// The loop ends when PrintCallback clears HasMorePages, which happens after the last
			// stored page. It also ends when the output is canceled, because the callback then
			// returns early and leaves HasMorePages as it was.
			do
			{
				PrintCallback(null, e);
			}
			while (e.HasMorePages && !canceled);
			Document.Save(PathFilename);
		}

		/// <summary>
		/// With a non-zero angle, the GDI branch moves the origin to the item's top-left corner and
		/// rotates about it. It then draws at (0,0) and undoes the rotation and translation in
		/// reverse order, so later items see an untransformed Graphics. The PDF branch ignores the
		/// angle.
		/// </summary>
		private void PrintImage(PrintingItem PI)
		{
			switch (operating_data.output_type)
			{
				case PrintingOutputType.FreeType1:
				case PrintingOutputType.Console:
				default:
					if (PI.angle != 0)
					{
						Point point = new Point(0, 0);
						operating_data.g.TranslateTransform(PI.position.Left, PI.position.Top);
						operating_data.g.RotateTransform(PI.angle);
						operating_data.g.DrawImage(PI.bitmap, point.X, point.Y, PI.position.Width, PI.position.Height);
						operating_data.g.RotateTransform(-PI.angle);
						operating_data.g.TranslateTransform(-PI.position.Left, -PI.position.Top);
					}
					else
					{
						operating_data.g.DrawImage(PI.bitmap, PI.position);
					}
					break;
				case PrintingOutputType.FreeType2:
					{
						PdfSharp.Drawing.XRect rect = new PdfSharp.Drawing.XRect(PI.position);
						PdfSharp.Drawing.XImage pI_img = new PdfSharp.Drawing.XImage(PI.bitmap);
						(operating_data.g as XGraphics).DrawImage(pI_img, rect);
						break;
					}
			}
		}

		/// <summary>
		/// Line items keep their end point, not a size, in position.Width and Height (see Line), so
		/// both branches pass them as x2 and y2.
		/// </summary>
		private void PrintLine(PrintingItem PI)
		{
			switch (operating_data.output_type)
			{
				case PrintingOutputType.FreeType1:
				case PrintingOutputType.Console:
				default:
					operating_data.g.DrawLine(PI.pen, PI.position.Left, PI.position.Top, PI.position.Width, PI.position.Height);
					break;
				case PrintingOutputType.FreeType2:
					{
						// The PdfSharp pen is built from the GDI pen once and cached on the item
						// for later draws.
						if (PI.xpen == null)
						{
							PI.xpen = new PdfSharp.Drawing.XPen(new PdfSharp.Drawing.XColor(PI.pen.Color), PI.pen.Width);
						}
						RectangleF position = PI.position;
						(operating_data.g as XGraphics).DrawLine(PI.xpen, position.Left, position.Top, position.Width, position.Height);
						break;
					}
			}
		}

		/// <summary>
		/// RTF markup is stripped before drawing. The rotation handling matches PrintImage: the
		/// text box is drawn at the rotated origin and the transform is then reversed.
		/// </summary>
		private void PrintText(PrintingItem PI)
		{
			string text = ClearFromRtf(PI.value);
			if (PI.angle != 0)
			{
				PointF p = new Point(0, 0);
				SizeF l = new SizeF(PI.position.Width, PI.position.Height);
				operating_data.g.TranslateTransform(PI.position.Left, PI.position.Top);
				operating_data.g.RotateTransform(PI.angle);
				DrawString(text, PI, p, l);
				operating_data.g.RotateTransform(-PI.angle);
				operating_data.g.TranslateTransform(-PI.position.Left, -PI.position.Top);
			}
			else
			{
				PointF point = new PointF(PI.position.X, PI.position.Y);
				SizeF size = new SizeF(PI.position.Width, PI.position.Height);
				DrawString(text, PI, point, size);
			}
		}

		private void DrawString(string Text, PrintingItem PI, PointF Point, SizeF Size)
		{
			switch (operating_data.output_type)
			{
				case PrintingOutputType.FreeType1:
				case PrintingOutputType.Console:
				default:
					{
						RectangleF r = new RectangleF(Point, Size);
						(operating_data.g as Graphics).DrawString(Text, PI.font, PI.brush, r, PI.str_format);
						break;
					}
				case PrintingOutputType.FreeType2:
					{
						// The PDF font, brush and format are created lazily and cached on the
						// item. A missing xbrush always becomes black, whatever GDI brush the item
						// carries.
						if (PI.xfont == null)
						{
							PI.xfont = new PdfSharp.Drawing.XFont(PI.font, operating_data.g);
						}
						if (PI.xbrush == null)
						{
							PI.xbrush = PdfSharp.Drawing.XBrushes.Black;
						}
						RectangleF rect = new RectangleF(Point.X, Point.Y, Size.Width, Size.Height);
						if (PI.xstr_format == null)
						{
							PI.xstr_format = new PdfSharp.Drawing.XStringFormat(PI.str_format);
						}
						// Floating text is drawn into the rectangle as given, while the other
						// clipping modes go through DrawStringAutoSize.
						if (PI.ClippingMode == ClippingMode.Floating)
						{
							(operating_data.g as PdfSharp.Drawing.XGraphics).DrawString(Text, PI.xfont, PI.xbrush, rect, PI.str_format);
						}
						else
						{
							(operating_data.g as PdfSharp.Drawing.XGraphics).DrawStringAutoSize(Text, PI.xfont, PI.xbrush, rect, PI.str_format);
						}
						break;
					}
			}
		}

		private SizeF ImageHeight(ReportItem RI)
		{
			return new SizeF(RI.Position.Width, RI.Position.Height);
		}

		/// <summary>
		/// The picture comes from RI.Value as a hex string when that is set. Otherwise it is the
		/// first byte[] that any static data object yields for the token "%Name%". A null result
		/// falls back to the "placeholder" bitmap, and any exception gives an empty 10x10 bitmap,
		/// so an image item never aborts layout.
		/// </summary>
		private ActionResult Image(ReportItem RI)
		{
			operating_data.area = ParseClippingArea(RI);
			RectangleF r = new RectangleF(operating_data.area.Left, operating_data.area.Top, RI.Position.Width, RI.Position.Height);
			Bitmap bitmap = null;

			try
			{
				if (lannevik.StringExtensions.Edit.IsNotEmpty(RI.Value))
				{
					bitmap = lannevik.Transform.TransformImage.ImageToBitmap(lannevik.Transform.TransformHex.HexToImage(RI.Value));
				}
				else
				{
					byte[] bytes = null;
					string Value = "%" + RI.Name + "%";

					// Parse returns a field's byte[] directly instead of text, which is how image
					// data is recognised here.
					if (operating_data.report_data[operating_data.report_data_index].static_data != null)
					{
						object o;
						foreach (object a in operating_data.report_data[operating_data.report_data_index].static_data)
						{
							o = Parse(a, Value, null);
							if (o != null && o.GetType() == typeof(byte[]) ) { bytes = (byte[])o; break; }
						}
					}				

					bitmap = lannevik.Transform.TransformImage.ImageToBitmap(lannevik.Transform.TransformArray.ArrayToImage(bytes));
				}


				if (bitmap == null)
				{
					bitmap = operating_data.bitmaps["placeholder"];
				}
			}
			catch (Exception)
			{
				bitmap = new Bitmap(10, 10);
			}

			PrintingItem item = new PrintingItem(ItemTypes.Image, bitmap, r, RI.Angle);

			operating_data.pages[operating_data.page_index].Items.Add(item);
			// Reports the whole height of its clipping area as used.
			return new ActionResult(true, operating_data.area.Height);
		}

		/// <summary>
		/// Collects each %...% token without its percent signs. A token is an optional "prefix&lt;"
		/// part, a name of letters, digits, underscores and dots, and an optional "&gt;format"
		/// part; for example "%Total&gt;{0:N2}%" yields "Total&gt;{0:N2}".
		/// </summary>
		internal List<string> ParseDottet(string Value)
		{
			string temp;
			List<string> list = new List<string>();
			regex = new Regex(@"(\%)([a-zA-Z0-9_\.]+\<?){0,1}([a-zA-Z0-9_\.]+)(\>[a-zA-Z0-9_\. :,#\{\}]+){0,1}(\%)", RegexOptions.IgnoreCase | RegexOptions.Multiline);
			MatchCollection matches = regex.Matches(Value);
			for (int i = 0; i < matches.Count; i++)
			{
				temp = matches[i].ToString();

				temp = temp.Subtext(1, temp.Length - 2);

				list.Add(temp);
			}
			return list;
		}

		/// <summary>
		/// Returns null for null input. Strings are returned with RTF removed. A decimal with a
		/// non-empty format goes through String.Format, so the format must be a composite string
		/// such as "{0:N2}". Any other type uses its ToString(string) overload when Format is not
		/// "" and one exists, and falls back to plain ToString() if there is none or it throws.
		/// </summary>
		internal string GetValueAsString(object obj, string Format)
		{
			if (obj == null) { return null; }

			Type type = obj.GetType();
			string valueText;

			if (type == typeof(string))
			{
				valueText = ClearFromRtf(obj as string);
			}
			else
			{
				if (lannevik.StringExtensions.Edit.IsNotEmpty(Format) && type == typeof(Decimal))
				{
					valueText = String.Format(Format, obj);
					return valueText;
				}
				else
				{
					System.Reflection.MethodInfo mInfo = null;

					if (Format != "") { mInfo = type.GetMethod("ToString", new Type[] { typeof(String) }); }

					if (mInfo != null)
					{
						try
						{
							valueText = (string)mInfo.Invoke(obj, new object[] { Format });
						}
						catch(Exception)
						{
							valueText = obj.ToString();
						}
						
					}
					else
					{
						valueText = obj.ToString();
					}
				}
			}

			return valueText;
		}

		/// <summary>
		/// Replaces every %token% in Value with the matching field of Data. Without a mapping,
		/// fields are looked up by name through Fields.GetFieldValue; with a mapping, Data is
		/// treated as a string[] indexed by the mapping. Tokens whose value is null stay in the
		/// text, so a later Parse with other data can still fill them. With null Data the text
		/// comes back unchanged.
		/// </summary>
		internal object Parse(object Data, string Value, Mapping Mapping)
		{
            if (Data == null)
            {
				return Value;
            }

			List<string> list;
			int index;
			object o;
			string s, valueText, dummy1, dummy;

			string result = Value;

			list = ParseDottet(Value);

			foreach (string l in list)
			{
				// The out part of the first split is passed on as the format, and the out part of
				// the second split is used as a translation prefix; what remains in s is the field
				// name.
				s = l.SplitOnce(">", true, out dummy);
				s = s.SplitOnce("<", false, out dummy1);

				o = null;
				if (Mapping == null)
				{
					o = Fields.GetFieldValue(Data, s);
				}
				else
				{
					index = Mapping.GetIndex(s);

					if (index != -1)
					{
						o = (Data as string[])[index];
					}
				}

				if (o != null)
				{
					// A byte[] field ends parsing at once and is returned raw instead of the
					// string; Image relies on this.
					if (o.GetType() == typeof(byte[]))
					{
						return o;
					}

					valueText = GetValueAsString(o, dummy);

					if (dummy1 != "")
					{
						// The lookup key is prefix + "." + value. A translation that starts with
						// '~' is not used and the raw value stays.
						dummy1 = lannevik.Framework.Language.Translate[dummy1 + "." + valueText];
						if (dummy1[0] != '~') { valueText = dummy1; }
					}

					result = result.Replace("%" + l + "%", valueText);
				}
			}
			return result;
		}

		/// <summary>
		/// Estimates a block's height without placing anything. Each child block contributes the
		/// largest Top + height among its items, and the children are summed; for items at Top 0
		/// with height 5 and at Top 3 with height 4, that child adds 7. Line counts are summed in
		/// the same way using each child's maximum, and Adhesion becomes true if the block or any
		/// child has it set.
		/// </summary>
		private float BlockHeight(ReportItem RI, out int LinesFit, out int LinesRest, out bool Adhesion)
		{
			LinesFit   = 0;
			LinesRest  = 0;

			float u    = 0;

			float t = 0;
			float h = 0;

			int rest_fit1 = 0;
			int rest_rest1 = 0;

			int rest_fit2 = 0;
			int rest_rest2 = 0;

			Adhesion = RI.Adhesion;
			object o;

			foreach (ReportItem RI_block in RI.Items)
			{
				u = 0;

				rest_fit1 = 0;
				rest_rest1 = 0;
				Adhesion = Adhesion || RI_block.Adhesion;

				if (RI_block.ItemType == ItemTypes.Block)
				{
					u = BlockHeight(RI_block, out LinesFit, out LinesRest, out Adhesion);
				}

				foreach (ReportItem RI_Item in RI_block.Items)
				{
					// Each item's field value from the current row is written into the child
					// block's Value before the item is measured.
					o = Fields.GetFieldValue(operating_data.current_data_obj, RI_Item.Name);
                    if (o == null)
                    {
						RI_block.Value = "";
					}
					else
					{
						RI_block.Value = o.ToString();

					}
					
					// An item that fails to measure simply adds nothing to the height.
					try
					{
						// setzt rest_fit2 und rest_rest2  würde eine SWitchOnItemType(RI_Item) überflüssig machen
						t = HeightOffItemType(RI_Item, out rest_fit2, out rest_rest2);
						t = t + RI_Item.Position.Top;

						//liefert die MAximalen restwerte pro Block
						if (rest_fit2 > rest_fit1)  rest_fit1  = rest_fit2;
						if (rest_rest2 > rest_rest1) rest_rest1 = rest_rest2;
						
						if (t > u) u = t;
					}
					catch (Exception)
					{
					}					
				}

				h += u;
				LinesFit += rest_fit1;
				LinesRest += rest_rest1;
			}

			return h;
		}

		/// <summary>
		/// Forces Position clipping and lays out all children inside the block's area. The result
		/// is the child with the greatest used height, or the last child that was not done, plus
		/// the block's own Top offset. The caller's area is restored in the finally block even when
		/// a child throws.
		/// </summary>
		private ActionResult Block(ReportItem RI)
		{
			RI.ClippingMode = ClippingMode.Position;

			operating_data.area_stack.Push(operating_data.area);

			try
			{
				operating_data.area = ParseClippingArea(RI);
				ActionResult ar = new ActionResult(true, 0);

				ActionResult ar2;
				foreach (ReportItem RI_Item in RI.Items)
				{
					ar2 = SwitchOnItemType(RI_Item);
					if (ar2.used_height > ar.used_height || ar2.all_done == false)
					{
						ar = ar2;
					}
				}
				ar.used_height += RI.Position.Top;
				return ar;
			}
			finally
			{
				operating_data.area = operating_data.area_stack.Pop();
			}
			
		}

		private float LoopHeight(ReportItem RI, object Data, out int Lines)
		{
			Lines = 0;
			return 0;
		}

		/// <summary>
		/// Stacks the children vertically: after each child, the area's top moves down and its
		/// height shrinks by the height that child used.
		/// </summary>
		private ActionResult DataLoop(ReportItem RI)
		{
			float height = 0;

			operating_data.area_stack.Push(operating_data.area);

			ActionResult ar;
			foreach (ReportItem Item in RI.Items)
			{
				ar = SwitchOnItemType(Item);
				height += ar.used_height;
				operating_data.area.Y += ar.used_height;
				operating_data.area.Height -= ar.used_height;

			}

			operating_data.area_stack.Pop();

			return new ActionResult(true, height);
		}

		private SizeF LineHeight(ReportItem RI)
		{
			return new SizeF(RI.Position.Width, RI.Position.Height);
		}

		/// <summary>
		/// The rectangle holds the start point in Left/Top and the end point in Width/Height. For
		/// example, area Left 10 and Top 20 with a 50 by 0 position gives a horizontal line from
		/// (10,20) to (60,20).
		/// </summary>
		private ActionResult Line(ReportItem RI)
		{
			operating_data.area = ParseClippingArea(RI);
			Pen pen = operating_data.pens["Regular"];

			if (lannevik.StringExtensions.Edit.IsNotEmpty(RI.PenId))
			{
				try
				{
					pen = operating_data.pens[RI.PenId];
				}
				catch (Exception)
				{
					pen = operating_data.pens["Regular"];
				}
			}

			PrintingItem item;
			RectangleF r = new RectangleF(operating_data.area.Left, operating_data.area.Top, operating_data.area.Left + RI.Position.Width, operating_data.area.Top + RI.Position.Height);

			item = new PrintingItem(ItemTypes.Line, r, null, pen, null);
			operating_data.pages[operating_data.page_index].Items.Add(item);

			// Like Image, a line uses up all remaining height of its clipping area.
			return new ActionResult(true, operating_data.area.Height);
		}

		/// <summary>
		/// An empty language id selects Value, "de" selects Value2 and "en" selects Value3. If the
		/// selected text is empty or the id is unknown, Value is returned, so the initial message
		/// is always overwritten.
		/// </summary>
		private string TextByLanguageId(ReportItem RI)
		{
			string s = null;
			string error = "Nicht unterstütze Sprache.";
			if (operating_data.language_id == "")
			{
				error = ClearFromRtf(RI.Value);
			}
			else if (operating_data.language_id == "de")
			{
				s = ClearFromRtf(RI.Value2);
			}
			else if (operating_data.language_id == "en")
			{
				s = ClearFromRtf(RI.Value3);
			}

			if (lannevik.StringExtensions.Edit.IsNotEmpty(s))
			{
				error = s;
			}
			else
			{
				error = ClearFromRtf(RI.Value); 
			}

			return error;
		}

		/// <summary>
		/// Measures how the fully parsed text fits the item width, with a height of 1000 so that
		/// height does not limit it. LinesFit gets the line count of the part that fits. When text
		/// is left over, that rest is measured again and its line count goes to LinesRest.
		/// </summary>
		private float TextHeight(ReportItem RI, out int LinesFit, out int LinesRest)
		{
			Font font;
			XFont xfont;
			Brush brush;

			string Text = TextByLanguageId(RI);
			GetFont(RI, out font, out xfont, out brush);
		
			StringFormat f;
			float angle;
			GetTextFormat(RI, out f, out angle);

			if (operating_data.report_data[operating_data.report_data_index].static_data != null)
			{
				foreach (object o in operating_data.report_data[operating_data.report_data_index].static_data)
				{
					Text = Parse(o, Text, null) as string;
				}
			}

			if (operating_data.current_data_obj != null)
			{				
				Text = Parse(operating_data.current_data_obj, Text, operating_data.report_data[operating_data.report_data_index].mapping) as string;
			}

			// Text is capped at 16384 characters before measuring; Text applies the same cap.
			if (Text.Length > 16384)
			{ 
				Text = Text.Lefttext(16384);
			}

			SizeF s = new SizeF(RI.Position.Width, 1000);

			SizeF r2;

			r2 = MeasureText(Text, font, xfont, s, f, RI.ClippingMode, out int chars, out LinesFit);

			string s2 = Text.Subtext(chars);

			LinesRest = 0;

			if (s2.IsNotEmpty())
			{
				MeasureText(s2, font, xfont, s, f, RI.ClippingMode, out chars, out LinesRest);
			}

			return r2.Height;
		}

		/// <summary>
		/// Places one text item. Tokens are filled first from common data, then from each static
		/// data object, then from the current row. For Floating clipping, text that does not fit is
		/// judged against PagebreakMinimum, OverflowMinimum and Adhesion to decide whether it moves
		/// wholly to the next page or is split, with the overflow queued in rest_to_handle. A
		/// not-done result stops the enclosing FloatingArea so that layout continues on a new page.
		/// </summary>
		private ActionResult Text(ReportItem RI)
		{
			Font font;
			XFont xfont;

			Brush brush;
			int l;
			int c;
			string s;

			PrintingItem item;
			RectangleF r;
			SizeF s2;
			SizeF r3;
			SizeF r4;
			float f;
			
			float textHeight = 0;

			StringFormat textFormat;

			operating_data.area_stack.Push(operating_data.area);

			try
			{
				operating_data.area = ParseClippingArea(RI);

				f = 0;
				// A predefined printing item supplies font, brush, format, angle and text
				// directly, bypassing the report item's own ids and language selection.
				if (RI.predefined_printing_item == null)
				{
					GetFont(RI, out font, out xfont, out brush);
					GetTextFormat(RI, out textFormat, out f);

					// A leftover from the previous page comes as the data object; the layout
					// item keeps its own text.
					s = operating_data.handle_rest ? (string)operating_data.current_data_obj : TextByLanguageId(RI);
				}
				else
				{
					font = RI.predefined_printing_item.font;
					xfont = null;

					if (operating_data.output_type == PrintingOutputType.FreeType2)
					{
						xfont = new PdfSharp.Drawing.XFont(font, operating_data.g);
					}

					brush = RI.predefined_printing_item.brush;
					textFormat = RI.predefined_printing_item.str_format;
					f = RI.predefined_printing_item.angle;
					s = RI.predefined_printing_item.text;
				}

				s = OperatingData.common_data.Parse(s);

				if (operating_data.report_data.Count > 0 && operating_data.report_data[operating_data.report_data_index].static_data != null)
				{
					foreach (object o in operating_data.report_data[operating_data.report_data_index].static_data)
						s = Parse(o, s, null) as string;
				}

				if (operating_data.current_data_obj != null)
				{
					s = Parse(operating_data.current_data_obj, s, operating_data.report_data[operating_data.report_data_index].mapping) as string;
				}

				// Kept untruncated so the overflow below is cut from the full text, not from the
				// 16384-character copy.
				string parsedString = s;

				s2 = new SizeF(operating_data.area.Width, operating_data.area.Height);

				if (s.Length > 16384) { s = s.Lefttext(16384); }

				r3 = MeasureText(s, font, xfont, s2, textFormat, RI.ClippingMode, out c, out l);
				textHeight = r3.Height;

				string r2 = parsedString.Subtext(c);

				if (RI.ClippingMode == ClippingMode.Floating)
				{
					// Example with PagebreakMinimum 10 and OverflowMinimum 5: text measuring 12 is
					// below 15 and moves whole, and so does any text when less than 10 remains in
					// the area. Otherwise a split is allowed.
					if (r2.Length > 0)
					{
						if (RI.PagebreakMinimum == 0)
						{
							operating_data.current_data_obj = null;
							return new ActionResult(false, textHeight);
						}
						else
						{
							if (textHeight < (float)(RI.PagebreakMinimum + RI.OverflowMinimum))
							{
								operating_data.current_data_obj = null;
								return new ActionResult(false, textHeight);
							}
							if (operating_data.area.Height < (float)RI.PagebreakMinimum)
							{
								operating_data.current_data_obj = null;
								return new ActionResult(false, textHeight);
							}
							if (RI.Adhesion)
							{
								operating_data.current_data_obj = null;
								return new ActionResult(false, textHeight);
							}
						}

						string temp = r2;

						if (r2.Length > 16384) { r2 = r2.Lefttext(16384); }  

						// Measures the overflow at full width with unbounded height. An overflow
						// shorter than OverflowMinimum moves the whole item to the next page, and
						// nothing is placed here.
						r4 = MeasureText(r2, font, xfont, new SizeF(operating_data.area.Width, 1000), StringFormat.GenericTypographic, RI.ClippingMode, out int l2, out int l3);
						r2 = temp;

						if (r4.Height < (float)RI.OverflowMinimum)
						{
							return new ActionResult(false, 0, RI);
						}
					}
				}

				r = new RectangleF(operating_data.area.Left, operating_data.area.Top + RI.Position.Top, operating_data.area.Width, operating_data.area.Height);

				item = new PrintingItem(ItemTypes.Text, r, font, brush, textFormat, f, RI.ClippingMode);

				// The item keeps the whole parsed text; the measured rest is queued separately for
				// the next page.
				item.value = s;

				operating_data.pages[operating_data.page_index].Items.Add(item);

				// Box and Position modes never overflow, so they always finish with the measured
				// height plus the item's Top offset.
				if (r2.Length == 0 || RI.ClippingMode == ClippingMode.Box || RI.ClippingMode == ClippingMode.Position)
				{
					return new ActionResult(true, r3.Height + RI.Position.Top);
				}
				else
				{
					operating_data.rest_to_handle.Add(new RestItem(r2, RI));
					return new ActionResult(false, 0, RI);
				}
			}
			finally
			{
				operating_data.area = operating_data.area_stack.Pop();
			}
			
		}

		/// <summary>
		/// Returns the measured size, the characters that fit and the lines filled. GDI output uses
		/// Graphics.MeasureString. PDF output uses the XGraphics measuring method that matches the
		/// clipping mode: MeasureString for Floating and MeasureStringNoClipping for Position, Box
		/// and any other mode.
		/// </summary>
		private SizeF MeasureText(string Text, Font Font, XFont xFont, SizeF Size, StringFormat Format, ClippingMode ClippingMode, out int Chars, out int Lines)
		{
			XSize result;

			switch (operating_data.output_type)
			{
				case PrintingOutputType.FreeType1:
				case PrintingOutputType.Console:
				default:
					return (operating_data.g as Graphics).MeasureString(Text, Font, Size, Format, out Chars, out Lines);
				case PrintingOutputType.FreeType2:
					switch (ClippingMode)
					{
						case ClippingMode.Position:

							result = (operating_data.g as XGraphics).MeasureStringNoClipping(Text, xFont, Size, Format, out Chars, out Lines);
							break;
						case ClippingMode.Floating:
							
							result = (operating_data.g as XGraphics).MeasureString(Text, xFont, Size, Format, out Chars, out Lines);
							break;
						default:
						case ClippingMode.Box:
							result = (operating_data.g as XGraphics).MeasureStringNoClipping(Text, xFont, Size, Format, out Chars, out Lines);
							break;
					}

					return new SizeF((float)result.Width, (float)result.Height);
			}
		}

		public string PdfPathFilename { get; private set; }

		/// <summary>
		/// Besides setting the flag, switches the dialog's button to Close so the user can dismiss
		/// it.
		/// </summary>
		private void CancelPressed(object sender, ProgressDialog Log)
		{
			canceled = true;
			progress.DetailsEnabled = OkClickStyles.Close;
		}

		/// <summary>
		/// Moves to a new empty page and updates the page number and odd/even flags in common data;
		/// page 3 gives PageOdd 1 and PageEven 0.
		/// </summary>
		private void NewPage()
		{
			operating_data.page_index++;
			operating_data.pages_total++;
			operating_data.pages.Add(new Page());

			OperatingData.common_data.PageNo = operating_data.page_index + 1;
			OperatingData.common_data.PageOdd = OperatingData.common_data.PageNo % 2;
			OperatingData.common_data.PageEven = (OperatingData.common_data.PageNo + 1) % 2;
			
			// The total is twice the counted data objects, so layout fills the bar only up to
			// half; PrintCallback then scales the second half by pages.
			progress.SetProgress(operating_data.data_objects_done, operating_data.data_objects_counted + operating_data.data_objects_counted);
		}

		/// <summary>
		/// Lays out the whole report before any page is drawn. Each pass of the loop opens a page
		/// and runs every top-level item that is visible. Only FloatingArea results can clear
		/// all_done, so a pass that leaves it true completes the current data set. The next set
		/// then starts on a fresh page with all item flags reset. Exceptions from single items are
		/// swallowed, so a failing item is skipped and does not stop layout.
		/// </summary>
		public void GenerateOutput()
		{
            operating_data.function_parser = new Function();
			operating_data.area_stack = new Stack<RectangleF>();

			

            // The area starts as the full page in millimetres and is narrowed and moved by each
            // item method.
            operating_data.area = new RectangleF(  0, 
												   0, 
												   (float)operating_data.page_with, 
												   (float)operating_data.page_height);

			do
			{
				// Assumed done until a FloatingArea reports content left over for another page.
				operating_data.all_done = true;
				try
				{
					NewPage();
					bool exec;
					foreach (ReportItem RI in operating_data.report.Items.Items)
					{
						exec = true;
						try
						{
							if (RI.Visible.IsNotEmpty())
							{
								if (operating_data.current_data_obj != null)
								{
									Parse(operating_data.current_data_obj, RI.Visible, operating_data.report_data[operating_data.report_data_index].mapping);
								}
								exec = Calculator.Bool(RI.Visible);
							}
						}
						catch (Exception)
						{
						}
						
						if (exec)
						{
							try
							{

								SwitchOnItemType(RI);
							}
							catch (Exception)
							{
							}
						}
					}

					if (operating_data.all_done)
					{
						operating_data.report_data_index++;
						operating_data.all_done = operating_data.report_data_index >= operating_data.report_data.Count;

						if (!operating_data.all_done)
						{
							ResetReportItems(operating_data.report.Items.Items);
						}
					}
				}
				catch (Exception)
				{

				}
				
			}
			while (!(operating_data.all_done || canceled));

			// Post-parsing runs only after the page count is known, so page totals can be filled
			// into every item's text.
			OperatingData.common_data.PageLast = operating_data.pages_total;

			for (int i = 0; i < operating_data.pages_total; i++)
			{
				foreach (PrintingItem PI in operating_data.pages[i].Items)
				{
					PI.value = OperatingData.common_data.PostParse(PI.value);
				}

				if (canceled) { return; }
			}

		}

		/// <summary>
		/// Clears the done flag on the whole item tree so FloatingArea lays every item out again
		/// for the next data set.
		/// </summary>
		private void ResetReportItems(List<ReportItem> Items)
		{
            foreach (ReportItem ri in Items) 
			{
				ri.all_done = false;
				ResetReportItems(ri.Items);
			}
		}

		/// <summary>
		/// Evaluates the item's Visible expression and dispatches on the item type. The expression
		/// is filled from the current row, or from static data when there is no row. Dots are
		/// removed and commas turned into decimal points before evaluation, so "1.234,5 &gt; 1000"
		/// becomes "1234.5 &gt; 1000". A failing expression leaves the item visible, and a hidden
		/// item counts as done with zero height.
		/// </summary>
		private ActionResult SwitchOnItemType(ReportItem RI)
		{
			// Visible
			bool exec = true;
			string value;

			if (RI.Visible.IsNotEmpty())
			{
				if (operating_data.current_data_obj != null)
				{
					value = Parse(operating_data.current_data_obj, RI.Visible, operating_data.report_data[operating_data.report_data_index].mapping) as string;
				}
				else
				{
					value = RI.Visible;
					if (operating_data.report_data.Count > 0 && operating_data.report_data[operating_data.report_data_index].static_data != null)
					{
						foreach (object o in operating_data.report_data[operating_data.report_data_index].static_data)
							value = Parse(o, value, null) as string;
					}
				}

				try
				{
					exec = Calculator.Bool(value.Replace(".", "").Replace(',', '.'));
				}
				catch (Exception) { }
			}

			if (!exec)
			{
				return new ActionResult(true, 0);
			}

			// The area is saved and restored around the dispatch, so an item cannot change the
			// caller's area; callers advance it with the returned height.
			operating_data.area_stack.Push(operating_data.area);

			ActionResult AR = null;
			switch (RI.ItemType)
			{
				case ItemTypes.Text:
					AR = Text(RI);
					break;
				case ItemTypes.Line:
					AR = Line(RI);
					break;
				case ItemTypes.Image:
					AR = Image(RI);
					break;
				case ItemTypes.FloatingArea:
					AR = FloatingArea(RI);
					operating_data.all_done = operating_data.all_done && AR.all_done;
					break;
				case ItemTypes.Table:
					AR = Table(RI);
					break;
				case ItemTypes.Footer:
					AR = Block(RI);
					break;
				case ItemTypes.Block:
					AR = Block(RI);
					break;
				case ItemTypes.Loop:
					AR = DataLoop(RI);
					break;
				// A page break consumes all remaining height, which pushes following stacked items
				// off the page.
				case ItemTypes.PageBreak:
					AR = new ActionResult(true, operating_data.area.Height);
					break;
				default:
					AR = new ActionResult(true, 0);
					break;
			}

			operating_data.area = operating_data.area_stack.Pop();

			return AR;
		}

		/// <summary>
		/// Offsets the item's position by the parent area. In Box mode the size is clamped to the
		/// parent: with area Left 0 and Width 100, a position at Left 80 with Width 40 would end at
		/// 120, so its width becomes 20.
		/// </summary>
		private RectangleF ParseClippingArea(ReportItem RI)
		{
			RectangleF Clipping = new RectangleF( operating_data.area.Left + RI.Position.Left, operating_data.area.Top + RI.Position.Top, RI.Position.Width, RI.Position.Height);

			if (RI.ClippingMode == ClippingMode.Box)
			{
				if (Clipping.Left + Clipping.Width > operating_data.area.Left + operating_data.area.Width)
				{
					Clipping.Width = operating_data.area.Width - RI.Position.Left;
				}

				if (Clipping.Top + Clipping.Height > operating_data.area.Top + operating_data.area.Height)
				{
					Clipping.Height = operating_data.area.Height - RI.Position.Top;
				}
			}

			return Clipping;
		}

		private void GetTextFormat(ReportItem RI, out StringFormat StringFormat, out float Angle)
		{

			
			Formated Format = operating_data.Formats["Default"];

			if (lannevik.StringExtensions.Edit.IsNotEmpty(RI.Format))
			{
				try
				{
					Format = operating_data.Formats[RI.Format];
				}
				catch (Exception)
				{
					Format = operating_data.Formats["Default"];
				}
			}

			// The flags are written into the shared format before cloning, so each call sets them
			// again for its own clipping mode. Box and Fixed give single, clipped lines; all other
			// modes give wrapping without clipping. Because & binds tighter than |, NoClip is
			// added after the three flags are cleared.
			if (RI.ClippingMode == ClippingMode.Box || RI.ClippingMode == ClippingMode.Fixed)
			{
				Format.Format.FormatFlags = (Format.Format.FormatFlags | StringFormatFlags.NoWrap) & ~StringFormatFlags.NoClip;
			}
			else
			{
				Format.Format.FormatFlags = Format.Format.FormatFlags & ~StringFormatFlags.FitBlackBox & ~StringFormatFlags.LineLimit & ~StringFormatFlags.NoWrap | StringFormatFlags.NoClip;
			}

			StringFormat = (StringFormat)Format.Format.Clone();

			Angle = Format.Angle;

			// nur Hier - Initialisierung des StringFormats
		}

		/// <summary>
		/// Unknown or empty font and brush ids fall back to "Regular". An XFont is built only for
		/// PDF output and is null otherwise.
		/// </summary>
		private void GetFont(ReportItem RI, out Font Font, out XFont XFont, out Brush Brush)
		{
			Font font = operating_data.fonts["Regular"];
			if (lannevik.StringExtensions.Edit.IsNotEmpty(RI.FontId))
			{
				try
				{
					if (operating_data.fonts.ContainsKey(RI.FontId))
					{
						font = operating_data.fonts[RI.FontId];
					}
					else
					{
						font = operating_data.fonts["Regular"];
					}
				}
				catch (Exception)
				{
					font = operating_data.fonts["Regular"];
				}
			}
			Font = font;

			XFont = null;
			if (operating_data.output_type == PrintingOutputType.FreeType2)
			{
				XFont = new PdfSharp.Drawing.XFont(font, operating_data.g);
			}

			Brush brush = operating_data.brushes["Regular"];
			if (lannevik.StringExtensions.Edit.IsNotEmpty(RI.BrushId))
			{
				try
				{
					brush = operating_data.brushes[RI.BrushId];
				}
				catch (Exception)
				{
					brush = operating_data.brushes["Regular"];
				}
			}

			Brush = brush;
		}

		/// <summary>
		/// Only text is measured. Every other item type counts as its fixed position height with
		/// one line fitted and nothing left over.
		/// </summary>
		private float HeightOffItemType(ReportItem RI, out int LinesFit, out int LinesRest)
		{
			operating_data.area_stack.Push(operating_data.area);

			try
			{
				 switch (RI.ItemType)
                {
					case ItemTypes.Text:
						return TextHeight(RI, out LinesFit, out LinesRest);
					case ItemTypes.Image:
					case ItemTypes.Line:
					default:
						LinesFit = 1;
						LinesRest = 0;
						return RI.Position.Height;
				}
	
			}
			finally
			{
				operating_data.area = operating_data.area_stack.Pop();
			}
			
		}

		/// <summary>
		/// Null becomes "". Text that starts with the RTF header is loaded into the shared rtf
		/// control and its plain Text is returned; anything else is passed through unchanged.
		/// </summary>
		internal string ClearFromRtf(string Text)
		{
			
			if (Text == null)
			{
				return "";
			}

			if (Text.Lefttext(6) != "{\\rtf1")
			{
				return Text;
			}

			operating_data.rtf.Rtf = Text;
			return operating_data.rtf.Text;
		}

		/// <summary>
		/// Stacks its children downward and remembers on each child whether it is finished, so a
		/// later page skips children already placed. The first child that is not done stops the
		/// area with (false, 0), and GenerateOutput then opens another page. When all children are
		/// done, it consumes its remaining height.
		/// </summary>
		private ActionResult FloatingArea(ReportItem RI)
		{
			operating_data.area_stack.Push(operating_data.area);

			try
			{
				operating_data.area = ParseClippingArea(RI);
				ActionResult ar;

				foreach (ReportItem RIitem in RI.Items)
				{
					if (RIitem.all_done == false)
					{
						ar = SwitchOnItemType(RIitem);
						if (ar.all_done == true)
						{
							operating_data.area.Y += ar.used_height;
							operating_data.area.Height -= ar.used_height;
							RIitem.all_done = true;
						}
						else
						{
							RIitem.all_done = false;

							return new ActionResult(false, 0);
						}
					}
				}

				return new ActionResult(true, operating_data.area.Height);
			}
			finally
			{
				operating_data.area = operating_data.area_stack.Pop();
			}
			
		}

		public Generator()
		{
			operating_data = new OperatingData();
		}

		public void AddReportData(ReportData Data)
		{
			operating_data.AddReportData(Data);
		}

		/// <summary>
		/// Sets up output and runs it. For GDI types it builds a PrintDocument wired to the
		/// callbacks, reads landscape from the "Landscape" meta item, and for FreeType1 shows a
		/// preview first. It asks for a printer when no name is given and prints unless cancelled.
		/// For FreeType2 it builds a PdfDocument and writes it through PdfLoop. Closing a dialog
		/// without OK returns early and resets the wait cursor.
		/// </summary>
		public void Print(Form Owner, Report Report, string PrinterName, lannevik.Universal.PrintingOutputType OutputType)
		{
			lannevik.Dialog.Feedback.WaitCursor(true);

			printing_status = 0;

			owner = Owner;
			operating_data.output_type = OutputType;

			this.progress = ProgressDialog.Create();
			this.progress.Title = "Ausgabe";
			this.progress.ClickedCancel += CancelPressed;
			this.canceled = false;

			int i;
			Meta m;
			switch (OutputType)
			{
				case PrintingOutputType.FreeType1:
				case PrintingOutputType.Console:
				default:
					this.print_document = new PrintDocument();
					// StandardPrintController suppresses the framework's own printing status
					// window; the progress dialog is shown instead.
					this.print_document.PrintController = new StandardPrintController();

					if (Report.output_name.IsNotEmpty())
					{
						this.print_document.DocumentName = Report.output_name;
					}
					else
					{
						this.print_document.DocumentName = "Bericht und Liste";
					}

					this.print_document.PrintPage += new PrintPageEventHandler(PrintCallback);
					this.print_document.BeginPrint += new PrintEventHandler(BeginPrint);
					this.print_document.EndPrint += new PrintEventHandler(EndPrint);
					this.print_document.QueryPageSettings += new QueryPageSettingsEventHandler(QueryPageSettingsCallback);
					
					print_document.DefaultPageSettings.Landscape = false;


					i = ListAccess.Find(Report.Meta.Items, "Name", "Landscape");
					if (i >= 0)
					{
						m = Report.Meta.Items[i];
						print_document.DefaultPageSettings.Landscape = (m.Value == "true");
					}

						operating_data.PrintDoc = print_document;
					operating_data.Init(Report, Owner);

					if (OutputType == PrintingOutputType.FreeType1)
					{
						Preview preview = new Preview();
						preview.Init(print_document);
						if (preview.ShowDialog(owner) != DialogResult.OK)
						{
							lannevik.Dialog.Feedback.WaitCursor(false);

							return;
						}
						canceled = false;
					}

					if (PrinterName.IsEmpty())
					{
						PrintDialog printDialog = new PrintDialog();

						printDialog.Document = print_document;

						if (printDialog.ShowDialog(Owner) != DialogResult.OK)
						{
							lannevik.Dialog.Feedback.WaitCursor(false);
							return;
						}
					}
					else
					{
						print_document.PrinterSettings.PrinterName = PrinterName;
					}

					if (!canceled)
					{
						print_document.Print();
					}
					break;

				case PrintingOutputType.FreeType2:
					operating_data.pdf_document = new PdfDocument();
					
					
					if (Report.output_name.IsNotEmpty())
					{
						operating_data.pdf_document.Info.Title = Report.output_name;
					}
					else
					{
						operating_data.pdf_document.Info.Title = "Bericht und Liste";
					}
							
					
					i = ListAccess.Find(Report.Meta.Items, "Name", "Landscape");
					if (i >= 0)
					{
						m = Report.Meta.Items[i];
						operating_data.landscape = (m.Value == "true");
					}

					operating_data.Init(Report, Owner);
					// The PDF goes into the temp path under the application's credits name;
					// callers read it from PdfPathFilename.
					PdfPathFilename = (string)lannevik.IO.SpecialPathes.TmpPath + lannevik.Framework.Credits.Name + ".pdf";
					PdfLoop(operating_data.pdf_document, PdfPathFilename);
					break;
			}
			lannevik.Dialog.Feedback.WaitCursor(false);


		}



		/// <summary>
		/// A status of -1 left by an earlier print run becomes 2. Since PrintCallback lays out only
		/// while the status is 0, that run's pages are reused without a new layout.
		/// </summary>
		private void BeginPrint(object Obj, PrintEventArgs e)
		{
			progress.ShowDialog();
			if (printing_status == -1)
			{
				printing_status = 2;
				return;
			}
		}

		private void EndPrint(object Obj, PrintEventArgs e)
		{
			progress.Close();
		}

		private void QueryPageSettingsCallback(Object sender, QueryPageSettingsEventArgs e)
		{
			PrintDocument pd = (PrintDocument)sender;

			e.PageSettings.Landscape = pd.DefaultPageSettings.Landscape;
		}
		
		/// <summary>
		/// Renders one page per call. It first points operating_data.g at the target: the event's
		/// Graphics in millimetres for GDI, or a new PDF page's XGraphics in millimetres for PDF.
		/// On the first call the whole report is laid out and the indexes are reset. Then the
		/// stored items of the current page are drawn and HasMorePages is set.
		/// </summary>
		public void PrintCallback(System.Object sender, PrintPageEventArgs e)
		{
			if (canceled)
			{
				return;
			}

			PdfSharp.Pdf.PdfPage page2;
			switch (operating_data.output_type)
			{
				case PrintingOutputType.FreeType1:
				case PrintingOutputType.Console:
				default:
					operating_data.e = e;
					operating_data.g = e.Graphics;
					operating_data.g.PageUnit = GraphicsUnit.Millimeter;
					break;
				case PrintingOutputType.FreeType2:
					page2 = operating_data.pdf_document.AddPage();
					if (operating_data.landscape)
					{
						page2.Orientation = PageOrientation.Landscape;
					}
					operating_data.g = XGraphics.FromPdfPage(page2, XGraphicsPdfPageOptions.Append, XGraphicsUnit.Millimeter);
					operating_data.wg = e.Graphics;
					break;
			}

			if (printing_status == 0)
			{
				GenerateOutput();

				operating_data.page_index = 0;
				operating_data.report_data_index = 0;
				operating_data.data_item_index = 0;

				printing_status = -1;
			}

			foreach (PrintingItem PI in operating_data.pages[operating_data.page_index].Items)
			{
				switch (PI.item_type)
				{
					case ItemTypes.Text:
						PrintText(PI);
						break;
					case ItemTypes.Line:
						PrintLine(PI);
						break;
					case ItemTypes.Image:
						PrintImage(PI);
						break;
					default:
						break;
				}
			}

			operating_data.page_index++;
			// The second half of the progress bar: after page 1 of 4 it shows 5 of 8.
			progress.SetProgress(operating_data.pages_total + operating_data.page_index, operating_data.pages_total * 2);

			e.HasMorePages = (operating_data.page_index < operating_data.pages.Count);

			if (e.HasMorePages == false)
			{
				// Resetting the index lets a later pass, such as printing after the preview,
				// replay the same pages from the start.
				operating_data.page_index = 0;
			}
		}

		/// <summary>
		/// Lays out a table whose items are header, body and footer, in that order. The header is
		/// placed only if its estimated height fits. Next comes overflow text left from the
		/// previous page, then body rows one per data object, and finally the footer if it fits.
		/// Rows are removed from row_objects as they are placed, so a table returning not done
		/// resumes with the remaining rows on the next page.
		/// </summary>
		private ActionResult Table(ReportItem RI)
		{
			if (operating_data.report_data.Count == 0)
			{
				return new ActionResult(true, 0);
			}

			operating_data.area_stack.Push(operating_data.area);

			try
			{
				float ftemp;

				ReportItem header;
				ReportItem body;
				ReportItem footer;

				int linesfit = 0;
				int linesrest = 0;

				ReportData reportData = operating_data.report_data[operating_data.report_data_index];

				float section_used_height = 0;

				header = RI.Items[0];
				body = RI.Items[1];
				footer = RI.Items[2];

				bool adhesion;
				if (BlockHeight(header, out linesfit, out linesrest, out adhesion) > operating_data.area.Height)
				{
					return new ActionResult(false, 0);
				}
				ActionResult AR = Block(header);

				section_used_height = AR.used_height;

				// The header always takes at least its designed height, even when its content is
				// shorter.
				if (section_used_height < header.Position.Height)
				{
					section_used_height = header.Position.Height;
				}

				operating_data.area.Y += section_used_height;
				operating_data.area.Height -= section_used_height;

				// Overflow from the previous page is placed with handle_rest set, which makes Text
				// use the leftover string in current_data_obj instead of its own text. The tallest
				// piece sets the height. Overflow that still does not fit stops the table again.
				if (operating_data.rest_to_handle.Count != 0)
				{
					List<RestItem> old_rest = operating_data.rest_to_handle;
					operating_data.rest_to_handle = new List<RestItem>();
					

					operating_data.handle_rest = true;

					ftemp = 0;
					foreach (RestItem RI2 in old_rest)
					{
						operating_data.current_data_obj = RI2.rest;
						AR = SwitchOnItemType(RI2.rest_ri);

						if (AR.used_height > ftemp) { ftemp = AR.used_height; }
					}
					operating_data.handle_rest = false;

					AR.used_height = ftemp;

					operating_data.area.Y += AR.used_height;
					operating_data.area.Height -= AR.used_height;

					section_used_height += AR.used_height;

					if (operating_data.rest_to_handle.Count != 0)
					{
						return new ActionResult(false, section_used_height);
					}
				}



				if (reportData != null)
				{
					while (reportData.row_objects.Count > 0)
					{
						// Rows are removed from the front, so this index is expected to stay 0;
						// PrintCallback resets it after layout.
						operating_data.current_data_obj = reportData.row_objects[operating_data.data_item_index];				

						
						float f = BlockHeight(body, out linesfit, out linesrest, out adhesion);
						// A row that does not fit follows the same PagebreakMinimum,
						// OverflowMinimum and Adhesion rules as Text. Rows that are too short or
						// adhesive move to the next page. Otherwise the row is placed so that its
						// text can split, it is removed, and the table stops for this page.
						if (f > operating_data.area.Height)
						{
							if (RI.PagebreakMinimum == 0)
							{
								operating_data.current_data_obj = null;
								return new ActionResult(false, section_used_height);
							}
							else
							{
								if (f < (float)(RI.PagebreakMinimum + RI.OverflowMinimum))
								{
									operating_data.current_data_obj = null;
									return new ActionResult(false, section_used_height);
								}
								if (operating_data.area.Height < (float)RI.PagebreakMinimum)
								{
									operating_data.current_data_obj = null;
									return new ActionResult(false, section_used_height);
								}
								if (adhesion || RI.Adhesion)
								{
									operating_data.current_data_obj = null;
									return new ActionResult(false, section_used_height);
								}
							}

							operating_data.data_objects_done++;
							AR = SwitchOnItemType(body);
							operating_data.area.Y += AR.used_height;
							operating_data.area.Height -= AR.used_height;
							section_used_height += AR.used_height;

							operating_data.current_data_obj = null;
							reportData.row_objects.RemoveAt(0);
							return new ActionResult(false, section_used_height);

						}

						operating_data.data_objects_done++;
						AR = SwitchOnItemType(body);
						operating_data.area.Y += AR.used_height;
						operating_data.area.Height -= AR.used_height;
						section_used_height += AR.used_height;
						reportData.row_objects.RemoveAt(0);



						// With more than one row still waiting and under 2 units of height left,
						// the page ends here; the count is never 0 at this point, so the result is
						// not done.
						if (reportData.row_objects.Count > 1)
						{
							if (operating_data.area.Height < 2)
							{
								return new ActionResult(reportData.row_objects.Count == 0, section_used_height);
							}
						}
					}
				}

				operating_data.current_data_obj = null;

				// A footer that does not fit is left for the next page.
				if (BlockHeight(footer, out linesfit, out linesrest, out adhesion) > operating_data.area.Height)
				{
					return new ActionResult(false, section_used_height);
				}

				AR = Block(footer);
				operating_data.area.Y += AR.used_height;
				operating_data.area.Height -= AR.used_height;
				section_used_height += AR.used_height;

				return new ActionResult(true, section_used_height);
			}
			finally
			{
				operating_data.area = operating_data.area_stack.Pop();
			}
		}
	}
}
