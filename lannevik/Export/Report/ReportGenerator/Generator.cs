/*
 * Lays out a report's items (text, lines, images, blocks, tables, loops, floating areas) into
 * per-page lists of PrintingItem in one pass, then draws those pages when PrintDocument raises
 * PrintPage. Print sets up the document, dialogs and event handlers; the first PrintPage call runs
 * GenerateOutput, which builds one page per loop pass and sends every top-level item through
 * SwitchOnItemType to a per-type layout method. All layout state is shared through the static
 * OperatingData od: the current area rectangle and a stack for saving it, the pages, the current
 * data object and the leftover text. Layout methods save od.area before narrowing it and return an
 * ActionResult with the height used and whether the item finished. An unfinished result starts
 * another page, and text that did not fit is queued in od.rest_to_handle for Table to render on
 * the next page.
 */
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using System.Windows.Forms;
using System.Drawing.Printing;
using System.Drawing;

using lannevik.Text;
using lannevik.Transform;
using lannevik.Generic.Adapter;
using lannevik.Generic.Structure;
using lannevik.Dialog;
using lannevik.Dialog.FrameworkDialogs;
using lannevik.Framework;

namespace lannevik.Export.Report.ReportGenerator
{
	/// <summary>
	/// Holds print, dialog and cancel state per instance, but all layout state sits in the static
	/// od, which each constructor call replaces.
	/// </summary>
	public class Generator
	{
		Regex regex;
		PrintDocument print_document;
		/// <summary>
		/// Static, so every Generator shares one OperatingData; constructing a second Generator
		/// discards the layout state of the first.
		/// </summary>
		internal static OperatingData od;
		/// <summary>
		/// 0 means layout has not been generated yet; PrintCallback sets -1 after GenerateOutput
		/// and BeginPrint turns -1 into 2. Any value other than 0 makes PrintCallback draw the
		/// existing pages without generating them again.
		/// </summary>
		int layout_state;
		Form owner;
		bool canceled;
		ProgressDialog progress;

		/// <summary>
		/// Returns the declared width and height of the item without measuring anything.
		/// </summary>
		SizeF ImageHeight(ReportItem RI)
		{
			return (new SizeF(RI.Position.Width, RI.Position.Height));
		}

        /// <summary>
        /// Verarbeite ein Bild.
        /// </summary>
        /// <param name="RI"></param>
		ActionResult Image(ReportItem RI)
		{
			// od.area is replaced by the item's clipped rectangle and not restored here;
			// SwitchOnItemType restores it after this method returns.
			od.area = ParseClippingArea(RI);
            PrintingItem pi;
			// Uses the clipped left and top but the declared width and height, so clipping moves
			// the image without shrinking it.
			RectangleF position = new RectangleF(od.area.Left, od.area.Top, RI.Position.Width, RI.Position.Height);
			Bitmap image = null;
			object obj;
            byte[] arr = null;

			try
			{
				// A non-empty Value holds the image as hex text; otherwise the static data objects
				// are searched for a field named like the item, and the first one yielding a byte
				// array wins.
				if (Edit.IsNotEmpty(RI.Value))
				{
					image = TransformImage.ImageToBitmap(TransformHex.HexToImage(RI.Value));
				}
				else
				{
					if (od.report_data[od.report_data_index].static_data != null)
                    {
                        foreach (object d in od.report_data[od.report_data_index].static_data)
						{
                            // Parse returns the byte array itself when the placeholder resolves to
                            // bytes and a string otherwise, which is why the type test below tells
                            // them apart.
                            obj = Parse(d, "%" + RI.Name + "%", null);

							if (obj != null)
							{
								if (obj.GetType() == typeof(byte[]))
								{
                                    arr = (byte[])obj;
									break;
								}
							}
						}
					}

					// arr stays null when no static data object yields bytes; any exception thrown
					// inside the try falls back to the "empty" bitmap.
					image = TransformImage.ImageToBitmap(TransformArray.ArrayToImage(arr));
				}

			}
			catch (Exception)
			{
				image = od.bitmaps["empty"];
			}

            pi = new PrintingItem(ItemTypes.Image, image, position, RI.Angle);
			od.pages[od.page_index].Items.Add(pi);

			// od.area is now the item's own clipped rectangle, so this reports the image's height
			// after clipping as the used height.
			return (new ActionResult(true, od.area.Height)); 
		}

        /// <summary>
        /// Gebe alle Ausdrücke die %...% verwenden aus.
        /// </summary>
        /// <param name="Value"></param>
		internal List<string> ParseDottet(string Value)
		{
			List<string> list = new List<string>();

			// Matches %...% tokens made of an optional prefix ending in '<', a name of letters,
			// digits, underscores and dots, and an optional '>' part holding a format. For
			// example, "Sum: %Order.Total>{0:N2}%" yields one token.
			this.regex = new Regex("(\\%)([a-zA-Z0-9_\\.]+\\<?){0,1}([a-zA-Z0-9_\\.]+)(\\>[a-zA-Z0-9_\\. :,#\\{\\}]+){0,1}(\\%)", RegexOptions.IgnoreCase | RegexOptions.Multiline);
			MatchCollection matchs = this.regex.Matches(Value);
 
            for (int i = 0; i < matchs.Count; i++)
			{
                string item = matchs[i].ToString();
                // Drops the first and last character, the percent signs, so "%Order.Total>{0:N2}%"
                // becomes "Order.Total>{0:N2}"; Parse adds them back when replacing.
                item = lannevik.Text.Edit.Subtext(item, 1, item.Length - 2);

				list.Add(item);
			}

			return list;
		}

		/// <summary>
		/// Converts a resolved field value to text. Null stays null and strings go through
		/// ClearFromRtf. A decimal with a format uses string.Format, so the format must be a
		/// composite pattern such as "{0:N2}". Other types try a public ToString(string) through
		/// reflection, for example a DateTime with "dd.MM.yyyy", and use plain ToString when none
		/// exists or the call throws.
		/// </summary>
		internal string GetValueAsString(object obj, string Format)
		{
			if (obj == null)
				return (null);

			Type type = obj.GetType();
			string value;

			if (type == typeof(string))
			{
				value = ClearFromRtf((string)obj);
				return (value);
			}

            // For decimal the format is a composite pattern: 12.5m with "{0:N2}" gives "12.50"
            // under a culture using a dot as the decimal separator.
            if (Format.IsNotEmpty() && type == typeof(decimal))
            {
                value = string.Format(Format, obj);
                return (value);
            }

            System.Reflection.MethodInfo method_info = null;

            // An empty format skips the reflection lookup, so the value falls through to plain
            // ToString.
            if (Format != "")
                method_info = type.GetMethod("ToString", new Type[] { typeof(string) });

            if (method_info != null)
			{
				try
				{
					value = (string)method_info.Invoke(obj, new Object[] { Format });
				}
				catch (Exception)
				{
                    value = obj.ToString();
                }
			}
			else
			{
				value = obj.ToString();
			}

			return (value);
		}

		/// <summary>
		/// Ersetze in a string alle %..% Teile durch ihre wertern.
		/// </summary>
		internal object Parse(object Data, string Value, Mapping Mapping)
		{
			// Without a data object the text is returned unchanged, still as a string.
			if (Data == null)
				return (Value);

			int index;
			string ret = Value;

            // Tokens whose field resolves to null are left in the text, so callers can run Parse
            // once per data object and let each object fill in the placeholders it knows.
            List<string> dottet = ParseDottet(Value);
			string dotted, format, after_break;
            string obj_str;
            object obj;

            foreach (string s in dottet)
			{
				// The part after '>' becomes the format, and the name is then split again at '<'
				// to separate the lookup part used for translation.
				dotted = Edit.SplitOnce(s, ">", true, out format);
				dotted = Edit.SplitOnce(dotted, "<", false, out after_break);

				obj = null;

                // Without a mapping the name is a field path read from Data; with a mapping Data
                // must be a string array and the name selects a column. For example, GetIndex
                // returning 2 takes the third element, and -1 leaves the token unresolved.
                if (Mapping == null)
                {
                    obj = Fields.GetFieldValue(Data, dotted);
                }
                else
                {
                    index = Mapping.GetIndex(dotted);
                    if (index != -1)
                    {
                        obj = (Data as string[])[index];
                    }
                }

                if (obj != null)
                {
                    // Finde Bilder
                    if (obj.GetType() == typeof(byte[]))
                    {
                        // The first token resolving to a byte array ends parsing and returns the
                        // bytes instead of text; Image relies on this, and any remaining tokens
                        // stay unreplaced.
                        return (obj);
                    }


                    obj_str = GetValueAsString(obj, format);

                    // Nachparser: static_lookups.   
                    if (after_break != "")
                    {
                        // The translation key is the lookup part, a dot and the formatted value; a
                        // translation starting with '~' is ignored and the formatted value is
                        // kept.
                        after_break = after_break + "." + obj_str;

                        string trans = Language.Translate[after_break];

                        if (trans[0] != '~')
                            obj_str = trans;
                    }

                    // Replaces every occurrence of the same token at once, so a repeated
                    // placeholder is resolved only once.
                    ret = ret.Replace("%" + s + "%", obj_str);
                }
            }


            return (ret);
        }

        /// <summary>
        /// Recursively find the height of an block-object.
        /// </summary>
        /// <param name="RI"></param>
        private float BlockHeight(ReportItem RI, out int LinesFit, out int LinesRest, out bool Adhesion)
        {
            // Measures a block without rendering it. Each child's height is the largest bottom
            // edge (item height plus Top) among its own items; heights of the children are summed
            // as if they were stacked. Line counts take the maximum per child and are summed the
            // same way.
            od.area_stack.Push(od.area);
            LinesFit = 0;
            LinesRest = 0;
            float my_height, item_height;
            float max_height = 0;

            // Wir geben die Klammer-Eigenschaft mit jedem Eintrag an den Aufrufer zurück, wenn ein BLock auseinandergerissen werden muss, um auf 2 Arbeitsschritte aufgeteilt werden zu können.
            Adhesion = RI.Adhesion;

            // For example, two children whose tallest items end at 8 and 12 give a height of 20.
            foreach (ReportItem ri in RI.Items)
            {
                my_height = 0;
                int my_lines_fit = 0;
                int my_lines_rest = 0;
                int my_lines_resulting = 0;
                int my_lines_rest_resulting = 0;

                if (Adhesion == false)
                    Adhesion = ri.Adhesion; // Wenn ein Elternelement daran hindert, wird das hier weitergegeben.

                if (ri.ItemType == ItemTypes.Block)
                {
                    // The nested call overwrites LinesFit and LinesRest through the out parameters,
                    // and its adhesion is merged in. The sums below then build on the nested block's counts.
                    bool nested_adhesion;
                    my_height = BlockHeight(ri, out LinesFit, out LinesRest, out nested_adhesion); // Sorgt für Rekursion.
                    Adhesion = Adhesion || nested_adhesion;
                }

                object value;

                // For a nested block, my_height starts at the recursive height, and its own items
                // below can still raise it.
                foreach (ReportItem ri_fed in ri.Items)
                {
                    value = Fields.GetFieldValue(od.current_data_obj, ri_fed.Name);

                    if (value == null)
                        ri.Value = "";
                    else
                        ri.Value = value.ToString();

                    // A measurement that throws is left out of the maximum, so that item counts as
                    // zero height.
                    try
                    {
                        item_height = HeightOffItemType(ri_fed, out my_lines_resulting, out my_lines_rest_resulting);
						item_height += ri_fed.Position.Top;

                        if (my_lines_resulting > my_lines_fit)
                            my_lines_fit = my_lines_resulting;

                        if (my_lines_rest_resulting > my_lines_rest)
                            my_lines_rest = my_lines_rest_resulting;

                        if (item_height > my_height)
                            my_height = item_height;
                    }
                    catch (Exception)
                    {
                    }
                }

                // LinesFit and LinesRest accumulate across children; after a nested block they
                // start from the nested counts written through the out parameters.
                max_height += my_height;
                LinesFit += my_lines_fit;
                LinesRest +=  my_lines_rest;
            }

            od.area = od.area_stack.Pop();
            return (max_height);
        }

        /// <summary>
        /// Output a block-object. Blocks are the logical container for all other report-items. Their height is the maximum of all their children.
        /// </summary>
        /// <param name="RI"></param>
        private ActionResult Block(ReportItem RI)
        {
            // Sets Clipping on the item itself, permanently, so ParseClippingArea trims the block
            // to its parent area and GetTextFormat treats it as clipped.
            RI.Clipping = true;
            od.area_stack.Push(od.area);
            od.area = ParseClippingArea(RI);
            ActionResult ret = new ActionResult(true, 0);

            // Every child is laid out from the block's top without advancing, so children are
            // placed only by their own Top and may overlap.
            foreach (ReportItem ri in RI.Items)
            {
                ActionResult ret_child = SwitchOnItemType(ri);

                // Takes over a child's result when it used more height or is not done; for
                // example, children using 5 and 12 give 12.
                if ((ret_child.used_height > ret.used_height) || (ret_child.all_done == false))
                {
                    ret = ret_child;
                }
            }

            od.area = od.area_stack.Pop();
            // Adds the block's own Top so the caller advances past the offset as well: Top 3 with
            // the tallest child at 12 gives 15.
            ret.used_height += RI.Position.Top;

            return (ret);
        }

		/// <summary>
		/// Calculates the expected height of a loop.
		/// </summary>
		/// <param name="RI"></param>
		private float LoopHeight(ReportItem RI, object Data, out int Lines)
		{
			Lines = 0;
			return (0);
		}

        /// <summary>
        /// Renders a Loop.
        /// </summary>
		private ActionResult Loop(ReportItem RI)
		{
			float total_height = 0;

			// Unlike Block, a loop stacks its children: each one starts below the height the
			// previous one used.
			od.area_stack.Push(od.area);

			foreach (ReportItem ri in RI.Items)
			{
				ActionResult ret = SwitchOnItemType(ri);
				total_height += ret.used_height;
				// For example, children using 10 and 6 place the second 10 lower and return a
				// total of 16.
				od.area.Y = od.area.Y + ret.used_height;
				od.area.Height = od.area.Height - ret.used_height;
			}

			// The popped value is discarded; SwitchOnItemType restores od.area from its own saved
			// copy after this method returns.
			od.area_stack.Pop();
			return new ActionResult(true, total_height);
	}

		/// <summary>
		/// Returns the declared size of a line item without measuring.
		/// </summary>
		SizeF LineHeight(ReportItem RI)
		{
			return (new SizeF(RI.Position.Width, RI.Position.Height));
		}

        /// <summary>
        /// Falls back to the "Regular" pen when the item names none or the name is not found, which
        /// makes the dictionary lookup throw.
        /// </summary>
        ActionResult Line(ReportItem RI)
        {
            od.area = ParseClippingArea(RI);

            // Determine the pen.
            Pen pen = od.pens["Regular"];

            if (Edit.IsNotEmpty(RI.PenId))
            {
                try
                {
                    pen = od.pens[RI.PenId]; 
                }
                catch (Exception)
                {
                    pen = od.pens["Regular"];
                }
            }

            PrintingItem pi;
            // The rectangle's Width and Height carry the end point, not a size: area left 20 and
            // top 50 with item width 100 and height 0 give a line from (20,50) to (120,50), which
            // PrintLine draws from these fields.
            RectangleF position = new RectangleF(od.area.Left, od.area.Top, od.area.Left + RI.Position.Width, od.area.Top + RI.Position.Height);

            pi = new PrintingItem(ItemTypes.Line, position, null, pen, null);
            od.pages[od.page_index].Items.Add(pi);

            // Reports the height of the item's clipped area as used.
            return (new ActionResult(true, od.area.Height));
        }

        /// <summary>
        /// An empty language id always uses Value; for "de" and "en" it prefers Value2 or Value3
        /// and falls back to Value when that text is empty.
        /// </summary>
        string TextByLanguageId(ReportItem RI)
		{
			string output;
			string output_lang = null;

			output = "Nicht unterstütze Sprache.";

			// Sonderfall für leeres Feld in der Datenbank
			if (od.language_id == "")
			{
				output = ClearFromRtf(RI.Value);
			}
			else
			{
				if (od.language_id == "de")
				{
					output_lang = ClearFromRtf(RI.Value2);
				}
				else if (od.language_id == "en")
				{
					output_lang = ClearFromRtf(RI.Value3);
				}

				if (output_lang.IsNotEmpty())
				{
					output = output_lang;
				}
				else
				{
					output = ClearFromRtf(RI.Value);
				}
			}

			return (output);
		}

		/// <summary>
		/// Gibt die Höhe im Layout eines Report-Item vom Typ 'Text' zurück.
		/// </summary>
		/// <param name="RI"></param>
		float TextHeight(ReportItem RI, out int LinesFit, out int LinesRest)
		{
            // Schritt 1, bestimme Font und String die getestet werden soll.
            Font font;
            Brush brush;
            GetFont(RI, out font, out brush);

            SizeF measure_area, out_size;
            int printranges_out;
            string str, str_overflow;
            StringFormat sf;
            float angle;
            GetTextFormat(RI, out sf, out angle);
            // Resolves the text the same way Text does, through static data and then the current
            // data object, so the measured text matches what will be rendered.
            str = TextByLanguageId(RI);

            if (od.report_data[od.report_data_index].static_data != null)
            {
                foreach (object o in od.report_data[od.report_data_index].static_data)
				{
                    str = (dynamic)Parse(o, str, null);
                }
            }

            if (od.current_data_obj != null)
            {
                str = (dynamic)Parse(od.current_data_obj, str, od.report_data[od.report_data_index].mapping);
            }

            // Long texts are cut to the first 16384 characters before measuring.
            if (str.Length > 16384)
                str = Edit.Lefttext(str, 16384);

            // Schritt 2, teste die Georaphie des String.
            measure_area = new SizeF(od.area.Width, 1000);       
            // The first measurement in a box 1000 units tall (millimetres once PrintCallback sets
            // PageUnit) gives the full height; its line count is overwritten below.
            out_size = od.e.Graphics.MeasureString(str, font, measure_area, sf, out printranges_out, out LinesFit);
            // Jetzt im originalen messe area neu messen.
            measure_area = new SizeF(od.area.Width, od.area.Height);
            // Measuring again in the real area yields how many characters fit there and how many
            // lines fit.
            od.e.Graphics.MeasureString(str, font, measure_area, sf, out printranges_out, out LinesFit);
            // Nun im angenommenen Breich messen und schauen, wie es fit.
            str_overflow = Edit.Subtext(str, printranges_out);
            measure_area = new SizeF(od.area.Width, 1000);
            // The characters that did not fit are measured in a tall box to count the lines they
            // need on the next page.
            od.e.Graphics.MeasureString(str_overflow, font, measure_area, sf, out printranges_out, out LinesRest);

            // Returns the unconstrained height, not the height that fits the area.
            return (out_size.Height);
        }

        /// <summary>
        /// Print a text-object.
        /// </summary>
        /// <param name="RI"></param>
        ActionResult Text(ReportItem RI)
		{
            Font font;
            Brush brush;
            PrintingItem pi;
            RectangleF position;
            SizeF measure_area, out_size, size_internal;
            float out_height;
            int start_remainder, chars_rest, chars_rest_personell;
            string str, str_overflow;
            StringFormat sf;
            float angle;

            // Text restores the area on every return, including the early not-done returns.
            od.area_stack.Push(od.area);
            od.area = ParseClippingArea(RI);

            // A predefined printing item supplies text and style directly; otherwise style comes
            // from the item's ids and the text from the language fields or the leftover text.
            if (RI.predefined_printing_item == null)
            {
                GetFont(RI, out font, out brush);
                GetTextFormat(RI, out sf, out angle);
                // A leftover from the previous page comes as the data object (see Table).
                str = od.handle_rest ? (string)od.current_data_obj : TextByLanguageId(RI);
            }
            else
            {
                font = RI.predefined_printing_item.font;
                brush = RI.predefined_printing_item.brush;
                sf = RI.predefined_printing_item.str_format;
                angle = RI.predefined_printing_item.angle;
                str = RI.predefined_printing_item.text;
            }

            // Placeholders are resolved in order: common data first, then each static data object,
            // then the current row with its mapping; each pass leaves unresolved tokens for the
            // next.
            str = OperatingData.common_data.Parse(str);

            if (od.report_data.Count > 0)
            {
                if (od.report_data[od.report_data_index].static_data != null)
                {
                    foreach (object o in od.report_data[od.report_data_index].static_data)
                    {
						str = (dynamic)Parse(o, str, null);
                    }
                }
            }

            if (od.current_data_obj != null)
            {
				str = (dynamic)Parse(od.current_data_obj, str, od.report_data[od.report_data_index].mapping);
            }

            // str_orig keeps the text before the 16384-character cut, so the overflow taken from
            // it also carries characters beyond that limit.
            string str_orig = str;
            measure_area = new SizeF(od.area.Width, od.area.Height);

            if (str.Length > 16384)
                str = Edit.Lefttext(str, 16384);

            // Auswertung von Ergebnis und Nachlaufstring bei Überlauf.
            out_size = od.e.Graphics.MeasureString(str, font, measure_area, sf, out chars_rest, out start_remainder);
            out_height = out_size.Height;
            // The overflow is everything after the fitted characters; it is empty when the whole
            // text fits.
            str_overflow = Edit.Subtext(str_orig, chars_rest);

            // Anpassung an die zur Verfügung stehende Höhe.
            if (RI.Clipping == false && str_overflow.Length > 0)
            {
                // Splitting is only considered for unclipped text. The four checks below each
                // refuse to split: no item is added, the current data object is cleared, and the
                // full height is returned as not done.
                if (RI.PagebreakMinimum == 0)
                {
                    // Kein Zeilenumbruch gestattet.
                    od.current_data_obj = null;
                    od.area = od.area_stack.Pop();
                    return (new ActionResult(false, out_height));
                }

                // For example, PagebreakMinimum 10 and OverflowMinimum 5 with a text 12 tall give
                // 12 < 15, so the text is not split.
                if (out_height < (float)(RI.PagebreakMinimum + RI.OverflowMinimum))
                {
                    // Hier nicht einmal positves Resultat im Mixdown (PagebreakMinimum + OverflowMinimum).
                    od.current_data_obj = null;
                    od.area = od.area_stack.Pop();
                    return (new ActionResult(false, out_height));
                }


                // Refuses when less than PagebreakMinimum height is left in the area.
                if (od.area.Height < (float)RI.PagebreakMinimum)
                {
                    od.current_data_obj = null;
                    od.area = od.area_stack.Pop();
                    return (new ActionResult(false, out_height));
                }

                // An adhesive item is never split across pages.
                if (RI.Adhesion)
                {
                    // Zeilenumbruch nicht gestattet.
                    od.current_data_obj = null;
                    od.area = od.area_stack.Pop();
                    return (new ActionResult(false, out_height));
                }

                // str_orig temporarily holds the full overflow, so the measuring copy can be cut
                // without losing text.
                str_orig = str_overflow;

                if (str_overflow.Length > 16384)
                    str_overflow = Edit.Lefttext(str_overflow, 16384);

                SizeF measure_area_sample;
                int cr2;
                measure_area_sample = new SizeF(od.area.Width, 1000);
                // Measures the overflow alone, typographically, in a tall box to see how much
                // height it would occupy on the next page.
                size_internal = od.e.Graphics.MeasureString(str_overflow, font, measure_area_sample, StringFormat.GenericTypographic, out cr2, out chars_rest_personell);
			
		
				// The overflow is restored to its full length, so the rest queued below is not
				// cut.
				str_overflow = str_orig;

                // Ist ja alles Mögliche, einschlieälich der Tatsache, dass der String einfach absolut zu kurz ist. Setze Zeilenumbruch.
                if (size_internal.Height < (float)RI.OverflowMinimum)
                {
                    od.area = od.area_stack.Pop();

                    return (new ActionResult(false, 0, RI)); 
                }
            }

            // The item fills the whole remaining area rectangle, not just the measured height.
            position = new RectangleF(od.area.Left, od.area.Top, od.area.Width, od.area.Height);
            pi = new PrintingItem(ItemTypes.Text, position, font, brush, sf, angle);
            pi.value = str;
            od.pages[od.page_index].Items.Add(pi);

            // Finished text reports its measured height plus its Top offset.
            if (str_overflow.Length == 0)
            {
                od.area = od.area_stack.Pop();
                return (new ActionResult(true, out_size.Height + RI.Position.Top));
            }

            // The leftover goes to rest_to_handle with its item; Table renders it at the top of
            // the next page, and this call reports not done with zero height.
            od.rest_to_handle.Add(new RestItem(str_overflow, RI));
            od.area = od.area_stack.Pop();

            return (new ActionResult(false, 0, RI));
		}

		/// <summary>
		/// Removes itself as the cancel callback after setting the flag, so further presses do
		/// nothing.
		/// </summary>
		void CancelPressed()
		{
			canceled = true;
            progress.SetCancelCallback(null);
		}

		void NewPage()
		{
			// page_index and pages_total advance together, and the new page becomes the target for
			// every PrintingItem added after this call.
			od.page_index++;
			od.pages_total++;

			od.pages.Add(new Page());
			OperatingData.common_data.PageNo = od.page_index + 1;
			// Layout fills the first half of the progress scale (done rows out of twice the
			// counted rows); PrintCallback fills the second half.
			progress.SetPercent(od.data_objects_done, od.data_objects_counted + od.data_objects_counted);
		}

        /// <summary>
        /// Assembles information to be useful for the Print Preview of PrintPreviewDocument().
        /// </summary>
		public void GenerateOutput()
		{
            // Builds all pages in advance; PrintCallback calls this once and afterwards only
            // draws.
            od.function_parser = new Function();
			od.area_stack = new Stack<RectangleF>();
            // The area is set once; since SwitchOnItemType restores od.area after every top-level
            // item, each page and each top-level item starts from this full-page rectangle.
            od.area = new RectangleF(0, 0, od.page_with, od.page_height);

			bool done;

			do
			{
                // Each pass lays out one page; only a floating area that is not done, or a further
                // report data set, sets done to false and causes another page.
                done = true;

                // Eine Seite pro loop.
                // Abfolge von Elementen pro Seite gemäß layout.
                try
                {
                    NewPage();
                    bool visible;
                    ActionResult ret;

                    // Exceptions are swallowed per item and per page, so a failing item is simply
                    // missing from the output.
                    foreach (ReportItem ri2 in od.report.Items.Items)
                    {
                        visible = true;

                        try
                        {
                            // The parsed text is not used here; the visibility test passes the raw
                            // expression, and SwitchOnItemType evaluates it again.
                            if (Edit.IsNotEmpty(ri2.Visible))
                            {
                                if ((od.current_data_obj != null))
                                {
                                    string temp = (dynamic)Parse(od.current_data_obj, ri2.Visible, od.report_data[od.report_data_index].mapping);
                                }

                                visible = Calculator.Bool(ri2.Visible);
                            }
                        }
                        catch (Exception)
                        {
                        }
                        

                        if (visible)
                        {
                            try
                            {
                                ret = SwitchOnItemType(ri2);

                                if (ri2.ItemType == ItemTypes.FloatingArea)
                                {
                                    // When a floating area finishes, the next report data set
                                    // starts and every item's all_done flag is cleared, so the
                                    // same layout runs again for that data.
                                    done = done && ret.all_done;
                                    if (done)
                                    {
                                        // Wenn ausnahmsweise mehr als ein floatarea-report erstellt werden kann, muss im next-loop dieser floatarea-report nochmal aufgerufen werden.
                                        od.report_data_index++;
                                        done = od.report_data_index >= od.report_data.Count;

                                        if (done == false)
                                            ResetReportItems(od.report.Items.Items); // Sorgt dafür, dass Floatingareas im Normalbetrieb genutzt werden können, wenn sie im zweiten durchlauf benötigt werden.
                                    }
                                }
                            }
                            catch (Exception)
                            {
                            }
                        }
                    }
                }
                catch (Exception)
                {
                }

			} while (!done && !canceled);


			// Alle Seiten durchzählen. 
			OperatingData.common_data.PageLast = od.pages_total;

			// PostParse runs only after PageLast holds the final page count, over every item on
			// every page.
			for (int spalte = 0; spalte < od.pages_total; spalte++)
			{
				foreach (PrintingItem i in od.pages[spalte].Items)
				{
					i.value = OperatingData.common_data.PostParse(i.value);
				}
	
				if (canceled)
					return;
			}
		}

		// Damit Floatingareas im zweiten Durchlauf nochmal aufgerufen werden koennen.
		void ResetReportItems(List<ReportItem> Items)
		{
			// Clears all_done on every item and, recursively, on all its descendants.
			foreach (ReportItem ri in Items)
			{
				ri.all_done = false;
				ResetReportItems(ri.Items);
			}
		}

        /// <summary>
        /// Verteilt Ausgabe an entsprechende Funktion.
        /// </summary>
        /// <param name="RI"></param>
		ActionResult SwitchOnItemType(ReportItem RI)
		{
            // Visibility is evaluated from the item's expression after placeholders are filled
            // from the current row, or from static data when there is no row. Any evaluation error
            // leaves the item visible.
            bool visible = true;

            if (Edit.IsNotEmpty(RI.Visible))
            {
                string visible_result;

                if ((od.current_data_obj != null))
                {
                    visible_result = (dynamic)Parse(od.current_data_obj, RI.Visible, od.report_data[od.report_data_index].mapping);
                }
                else
                {
                    visible_result = RI.Visible;

                    if (od.report_data.Count > 0)
                    {
                        if (od.report_data[od.report_data_index].static_data != null)
                        {
                            foreach (object o in od.report_data[od.report_data_index].static_data)
                            {
                                visible_result = (dynamic)Parse(o, visible_result, null);
                            }
                        }
                    }
                }

                try
                {
					string text = visible_result ?? "";
					// Dots are removed and commas become dots before evaluation, so "1.234,5"
					// becomes "1234.5".
					text = visible_result.Replace(".", "").Replace(',', '.');
					visible = Calculator.Bool(text);
                }
                catch (Exception)
                {
                }
            }


            // An invisible item uses no height and counts as done, without touching od.area.
            if (visible == false)
                return (new ActionResult(true, 0));

			// Saving the area here undoes every change a handler makes to od.area, so siblings
			// start from the same area and containers advance it themselves.
			od.area_stack.Push(od.area);
			ActionResult ret = null;

			switch (RI.ItemType)
			{
			    case ItemTypes.Text:
                    ret = Text(RI);
				    break;

                case ItemTypes.Line:
                    ret = Line(RI);
                    break;

			    case ItemTypes.Image:
                    ret = Image(RI);
				    break;

			    case ItemTypes.FloatingArea:
                    ret = FloatingArea(RI);
				    break;

                case ItemTypes.Table:
                    ret = Table(RI);
                    break;

                case ItemTypes.Footer:
                    ret = Block(RI);
                    break;

                case ItemTypes.Block:
                    ret = Block(RI);
                    break;

                case ItemTypes.Loop:
                    ret = Loop(RI);
                    break;

                case ItemTypes.PageBreak:
                    // A page break uses up all remaining height of the current area.
                    ret = new ActionResult(true, od.area.Height);
                    break;

                default:
                    ret = new ActionResult(true, 0);
                    break;
            }

			od.area = od.area_stack.Pop();
			return (ret);
		}

		/// <summary>
		/// Offsets the item's position by the area's origin; with clipping, width and height are
		/// trimmed so the item ends inside the area. For example, area left 10 and width 100 with
		/// item left 30 and width 90 gives a right edge of 130 &gt; 110, so the width becomes 70.
		/// </summary>
		RectangleF ParseClippingArea(ReportItem RI)
		{
            RectangleF position = new RectangleF(od.area.Left + RI.Position.Left, od.area.Top + RI.Position.Top, RI.Position.Width, RI.Position.Height);

            if (RI.Clipping)
            {
                if (position.Left + position.Width > od.area.Left + od.area.Width)
                {
                    position.Width = od.area.Width - RI.Position.Left;
                }

                if (position.Top + position.Height > od.area.Top + od.area.Height)
                {
                    position.Height = od.area.Height - RI.Position.Top;
                }
            }

			return (position);
		}

		/// <summary>
		/// Falls back to the "Default" format when the named one is not found.
		/// </summary>
		private void GetTextFormat(ReportItem RI, out StringFormat StringFormat, out float Angle)
		{
			Formated formated = od.Formats["Default"]; // c'tor of OperatingData ensures default.
			if (Edit.IsNotEmpty(RI.Format))
			{
				try
				{
                    formated = od.Formats[RI.Format]; 
				}
				catch (Exception)
				{
                    formated = od.Formats["Default"]; 
				}
			}

            // Clipped text is a single line cut at the rectangle; unclipped text wraps with no
            // line limit and may draw past the rectangle.
            if (RI.Clipping)
            {
                formated.Format.FormatFlags = (formated.Format.FormatFlags | StringFormatFlags.NoWrap) & ~StringFormatFlags.NoClip;
            }
            else
            {

                formated.Format.FormatFlags = (formated.Format.FormatFlags & ~StringFormatFlags.NoWrap & ~StringFormatFlags.LineLimit & ~StringFormatFlags.FitBlackBox) | StringFormatFlags.NoClip;
            }

			// The stored format's flags are changed in place before cloning, so it keeps the last
			// flags set; the caller gets a separate copy.
			StringFormat = (StringFormat)formated.Format.Clone();
			Angle = formated.Angle;
		}

		/// <summary>
		/// Fonts missing from the dictionary and brush lookups that throw fall back to "Regular".
		/// </summary>
		private void GetFont(ReportItem RI, out Font Font, out Brush Brush)
		{
			Font font = od.fonts["Regular"]; // c'tor of OperatingData ensures default.
			if (Edit.IsNotEmpty(RI.FontId))
			{
				try
				{
                    if (od.fonts.ContainsKey(RI.FontId))
                        font = od.fonts[RI.FontId];
                    else
                        font = od.fonts["Regular"]; 
				}
				catch (Exception)
				{
                    font = od.fonts["Regular"]; 
				}
			}
            Font = font;


            Brush brush = od.brushes["Regular"]; // c'tor of OperatingData ensures default.
            if (Edit.IsNotEmpty(RI.BrushId))
			{
				try
				{
					brush = od.brushes[RI.BrushId];
				}
				catch (Exception)
				{
					brush = od.brushes["Regular"];
				}
			}
			Brush = brush;
		}


        /// <summary>
        /// Trigger corrent height measurement algorithm for given item type.
        /// </summary>
        float HeightOffItemType(ReportItem RI, out int LinesFit, out int LinesRest)
        {
            od.area_stack.Push(od.area);

            float ret;
		
			// Only text is measured; images, lines and all other types report their declared
			// height, with one line fitting and none left over.
			switch (RI.ItemType)
            {
                case ItemTypes.Text:
                    ret = TextHeight(RI, out LinesFit, out LinesRest);
                    break;

                case ItemTypes.Image:
                case ItemTypes.Line:
                default:
                    ret = RI.Position.Height;
                    LinesFit = 1;
                    LinesRest = 0;
                    break;
            }

            od.area = od.area_stack.Pop();

            return (ret);
        }

		/// <summary>
		/// Returns "" for null and passes plain text through unchanged; only text starting with the
		/// rich text header "{\rtf1" is converted to plain text through the rich text control in
		/// od.rtf.
		/// </summary>
		internal string ClearFromRtf(string Text)
		{
			if (Text == null)
				return ("");

			// Lefttext takes the first six characters of the text.
			if (Edit.Lefttext(Text, 6) != @"{\rtf1")
			{
				return (Text);
			}

			od.rtf.Rtf = Text;
	
			return (od.rtf.Text);
		}

        /// <summary>
        /// Output a floatable area.
        /// </summary>
        /// <param name="RI"></param>
		ActionResult FloatingArea(ReportItem RI)
		{
			// Lays children one below another inside the floating area's clipped rectangle.
			od.area_stack.Push(od.area);
			od.area = ParseClippingArea(RI);
			
			foreach (ReportItem ri in RI.Items)
			{
                // Children already done on an earlier page are skipped, so a new page continues
                // with the first unfinished child.
                if (ri.all_done == false)
                {
                    ActionResult ret = SwitchOnItemType(ri);

                    if (ret.all_done)
                    {
                        od.area.Y = od.area.Y + ret.used_height;
                        od.area.Height = od.area.Height - ret.used_height;
                        ri.all_done = true; // Flag makes it be not done in next run.
                    }
                    else
                    {
                        // An unfinished child stops the area at once with zero height;
                        // GenerateOutput then starts another page.
                        ri.all_done = false;
                        od.area = od.area_stack.Pop();
                        return (new ActionResult(false, 0));

                    }
                }
			}

			od.area = od.area_stack.Pop();
			// od.area is the parent area again after the pop, so a finished floating area reports
			// the parent's remaining height as used.
			return new ActionResult(true, od.area.Height);
		}

        /// <summary>
        /// Replaces the shared static layout state.
        /// </summary>
        public Generator()
        {
            od = new OperatingData();
        }

        public void AddReportData(ReportData Data)
        {
            od.AddReportData(Data);
        }

		/// <summary>
		/// Sets up the print document, handlers and orientation, optionally shows a preview, then
		/// either asks for a printer or uses the given one before printing.
		/// </summary>
		public void Print(Form Owner, Report Report, bool EnablePreview, string PrinterName)
		{
			Feedback.WaitCursor(true);

            layout_state = 0;

            // Setze das Owner-Parent.
			this.owner = Owner;

			progress = new ProgressDialog();
			progress.Init(Owner, "Ausgabe", null);
			progress.SetCancelCallback(new lannevik.Delegates.VoidVoidDelegate(CancelPressed));

			canceled = false;

			// Ausgabeobjekt zum Drucken bereitstellen.
			print_document = new PrintDocument();
			// StandardPrintController shows no built-in status dialog; progress is reported
			// through the ProgressDialog instead.
			print_document.PrintController = new StandardPrintController();

			// Dem Printerdocument einen Universalen namen geben.
			if (Edit.IsNotEmpty(Report.output_name))
			{
				print_document.DocumentName = Report.output_name;
			}
			else
			{
				print_document.DocumentName = "Bericht und Liste";
			}

			print_document.PrintPage += new PrintPageEventHandler(this.PrintCallback);
            print_document.BeginPrint += new PrintEventHandler(this.BeginPrint);
            print_document.EndPrint += new PrintEventHandler(this.EndPrint);
			print_document.QueryPageSettings += new QueryPageSettingsEventHandler(this.QueryPageSettingsCallback);

			// Prüfe ob Querausgabe gewünscht wird.
			print_document.DefaultPageSettings.Landscape = false;
			// Landscape is used only when a meta entry named "Landscape" has exactly the value
			// "true".
			int index = ListAccess.Find<Meta>(Report.Meta.Items, "Name", "Landscape");
			if (index >= 0)
			{
				Meta meta = Report.Meta.Items[index];
				print_document.DefaultPageSettings.Landscape = meta.Value == "true";
			}

            od.Init(print_document, Report, Owner);

            DialogResult dlg;

			// Cancelling the preview ends without printing.
			if (EnablePreview)
			{
                Preview preview = new Preview();
                preview.Init(print_document);
                dlg = preview.ShowDialog(owner);

                if (dlg != DialogResult.OK)
                {
                    Feedback.WaitCursor(false);
                    return;
                }

                // Clears the cancel flag so a cancel pressed during the preview does not stop the
                // print run.
                canceled = false;
            }

			// Without a printer name the print dialog decides; with one, the printer is set
			// directly and no dialog is shown.
			if (PrinterName.IsEmpty())
			{
                // Propagiere den Drucker, dann fängt es an zu drucken.
				PrintDialog dlgx = new PrintDialog();
				dlgx.Document = print_document;
				dlg = dlgx.ShowDialog(Owner);

				if (dlg != DialogResult.OK)
					{
						Feedback.WaitCursor(false);
						return;
					}
			}
			else
			{
				print_document.PrinterSettings.PrinterName = PrinterName;
			}

			if (canceled == false)
			{
				// A new progress dialog is created for the print run; EndPrint closes whichever
				// dialog progress refers to.
				progress = new ProgressDialog();
				progress.Init(Owner, "Ausgabe", null);
				progress.SetCancelCallback(new lannevik.Delegates.VoidVoidDelegate(CancelPressed));
				print_document.Print();
			}

			Feedback.WaitCursor(false);
		}

		/// <summary>
		/// Turns the first-run state -1 into 2; both values skip layout generation in
		/// PrintCallback.
		/// </summary>
		void BeginPrint(Object Obj, PrintEventArgs e)
		{
			progress.ShowDialog();
			if (layout_state == -1)
			{
				layout_state = 2;
			}
		}

        void EndPrint(Object Obj, PrintEventArgs e)
        {
            progress.Close();
        }

		// Diese Callback gibt Service auf dem Handling der Meldung auf dem Druckobjekt. In diesem Fall soll die
		// Landscape-Eigenschaft fortlauf gesetzt werden, gemäß der Initialisierung im letztem Menu des Ausgabeassistenten.
		void QueryPageSettingsCallback(Object sender, QueryPageSettingsEventArgs e) 
		{
			// Applies the document's landscape setting to every page.
			PrintDocument doc = (PrintDocument)sender;
			e.PageSettings.Landscape = doc.DefaultPageSettings.Landscape;
		}


		/// Print-call-back gets called more than once for each page.
        public void PrintCallback(Object sender, PrintPageEventArgs e)
        {
			// All layout and drawing coordinates are in millimetres from here on.
			od.e = e;
			od.g = e.Graphics;
			od.g.PageUnit = GraphicsUnit.Millimeter;

			if (canceled)
				return;

			/* This is a trick to fool the printEvent which seems to require to be called once, 
			 * before GenerateOutput():  */
			if (layout_state == 0)
			{
				// Do generate output in advance.
				GenerateOutput();

				// After layout the indexes are reset so drawing starts at the first page.
				od.page_index = 0;
                od.report_data_index = 0;
                od.data_item_index = 0;

				layout_state = -1;
			}

			// Draws only the items of the current page; each call of this handler draws one page.
			foreach (PrintingItem pi in od.pages[od.page_index].Items)
			{
				switch (pi.item_type)
				{
					case ItemTypes.Text:
                        this.PrintText(pi);
						break;

                    case ItemTypes.Line:
						this.PrintLine(pi);
						break;

					case ItemTypes.Image:
						this.PrintImage(pi);
						break;
				}
			}

			// Weiterzählen - Darstellung gilt doppelt soviel verarbeitung wie Seiten vorhanden.
			od.page_index++;
			// Drawing fills the second half of the progress scale: page n of 10 gives 10 + n out
			// of 20.
			progress.SetPercent(od.pages_total + od.page_index, od.pages_total * 2);

			// Requests more calls until every generated page is drawn.
			e.HasMorePages = od.page_index < od.pages.Count;

			// Resetting to the first page lets a later print run draw the same pages again.
			if (e.HasMorePages == false)
				od.page_index = 0;
	}

		/// <summary>
		/// Rotated text is drawn at the item's top-left point after translating and rotating, then
		/// the transforms are undone in reverse order. It has no layout rectangle, so it does not
		/// wrap.
		/// </summary>
		void PrintText(PrintingItem PI)
		{
			string text = ClearFromRtf(PI.value);

			if (PI.angle != 0)
			{
				Point pbase = new Point(0, 0);
				od.g.TranslateTransform(PI.position.Left, PI.position.Top);
				od.g.RotateTransform(PI.angle);
				od.g.DrawString(text, PI.font, PI.brush, pbase, PI.str_format);
				od.g.RotateTransform(-1 * PI.angle);
				od.g.TranslateTransform(-1 * PI.position.Left, -1 * PI.position.Top);
			}
			else
			{
                od.g.DrawString(text, PI.font, PI.brush, PI.position, PI.str_format);
			}
		}

		/// <summary>
		/// Uses the rectangle's Width and Height as the end point, as set by Line.
		/// </summary>
		void PrintLine(PrintingItem PI)
		{
            od.e.Graphics.DrawLine(PI.pen, PI.position.Left, PI.position.Top, PI.position.Width, PI.position.Height);
		}

		/// <summary>
		/// Rotated images are drawn at the origin after translating to the item's corner and
		/// rotating, then the transform is undone.
		/// </summary>
		void PrintImage(PrintingItem PI)
		{
			if (PI.angle != 0)
			{
				Point pbase = new Point(0, 0);
				od.g.TranslateTransform(PI.position.Left, PI.position.Top);
				od.g.RotateTransform(PI.angle);
				od.e.Graphics.DrawImage(PI.bitmap, pbase.X, pbase.Y, PI.position.Width, PI.position.Height);
				od.g.RotateTransform(-1 * PI.angle);
				od.g.TranslateTransform(-1 * PI.position.Left, -1 * PI.position.Top);
			}
			else
			{
				od.e.Graphics.DrawImage(PI.bitmap, PI.position);
			}
		}

	#region special Items
		/// <summary>
		/// Lays out a table as a head, data rows and a foot. Rendered rows are removed from
		/// row_objects, so a call on the next page repeats the head and continues with the rows
		/// that remain.
		/// </summary>
		ActionResult Table(ReportItem RI)
		{
			if (od.report_data.Count == 0)
				return (new ActionResult(true, 0));

			ReportItem Head, Row, Foot;
			ReportData data = od.report_data[od.report_data_index];

			float max_height = 0;
			float my_height;
			
			// Requires at least three child items: head, row template and foot, in that order.
			Head = RI.Items[0];
			Row = RI.Items[1];
			Foot = RI.Items[2];

			int lines_fit, lines_rest; // Wird nicht benötigt, zeigt auf die Ränge in der Zeile und ob noch Platz vorhanden ist.
            bool adhesion;
			// If even the head does not fit, the whole table moves to the next page with zero
			// height used.
			my_height = BlockHeight(Head, out lines_fit, out lines_rest, out adhesion);

			if (my_height > od.area.Height)
			{
				return (new ActionResult(false, 0));
			}

			ActionResult part_result =  Block(Head); // Render Head.
			max_height = part_result.used_height;

			// The head takes at least its declared height, even when its rendered content is
			// shorter.
			if (max_height < Head.Position.Height)
				max_height = Head.Position.Height;

			od.area.Y = od.area.Y + max_height;
			od.area.Height = od.area.Height - max_height;

			// Text left over from the previous page is rendered first, right below the head.
			if (od.rest_to_handle.Count > 0)
			{
				// The list is swapped out before rendering, so any new overflow produced here is
				// collected in a fresh list.
				List<RestItem> rti = od.rest_to_handle;
				od.rest_to_handle = new List<RestItem>();

				// While set, Text takes the leftover string from current_data_obj instead of the
				// item's own text.
				od.handle_rest = true;
				
				float max_height_rci = 0;
				
                foreach (RestItem rti_item in rti)
                {
                    od.current_data_obj = rti_item.rest;

                    part_result = SwitchOnItemType(rti_item.rest_ri); // Render rest stuff in row.

                    if (part_result.used_height > max_height_rci)
                    {
                        max_height_rci = part_result.used_height;
                    }
                }

                od.handle_rest = false;
                part_result.used_height = max_height_rci;

                od.area.Y = od.area.Y + part_result.used_height;
                od.area.Height = od.area.Height - part_result.used_height;
                max_height += part_result.used_height;

                // Rows wait until all leftovers are placed, one page at a time.
                if (od.rest_to_handle.Count > 0)
                    return (new ActionResult(false, max_height)); // Es gibt weitere Restlisten! continue in next round.
            }
            if (data != null)
            {
                // Reads the row at data_item_index but always removes the first row after
                // rendering.
                while (data.row_objects.Count > 0)
                {
                    // Next Stage.
                    od.current_data_obj = data.row_objects[od.data_item_index];

					// The row is measured before rendering, so a row that does not fit can be
					// pushed to the next page.
					my_height = BlockHeight(Row, out lines_fit, out lines_rest, out adhesion);

                    // A row taller than the space left is held back by the same rules Text uses;
                    // otherwise it is rendered anyway, letting its text split, and the table stops
                    // for this page.
                    if (my_height > od.area.Height)
                    {
                        // Nicht einmal positves Resultat im Mixdown (PagebreakMinimum + OverflowMinimum).
                        if (RI.PagebreakMinimum == 0)
                        {
                            od.current_data_obj = null;
                            return (new ActionResult(false, max_height));
                        }

                        // Nicht einmal positves Resultat im Mixdown (PagebreakMinimum + OverflowMinimum).
                        if (my_height < (float)(RI.PagebreakMinimum + RI.OverflowMinimum))
                        {
                            od.current_data_obj = null;
                            return (new ActionResult(false, max_height));
                        }

                        if (od.area.Height < (float)RI.PagebreakMinimum)
                        {
                            od.current_data_obj = null;
                            return (new ActionResult(false, max_height));
                        }

                        if (adhesion || RI.Adhesion)
                        {
                            // no dropping on adhesions.
                            od.current_data_obj = null;
                            return (new ActionResult(false, max_height));
                        }

                        // The split row is removed here; its overflow comes back through
                        // rest_to_handle on the next page.
                        od.data_objects_done++;
                        part_result = SwitchOnItemType(Row);
                        od.area.Y = od.area.Y + part_result.used_height;
                        od.area.Height = od.area.Height - part_result.used_height;
                        max_height += part_result.used_height;

                        od.current_data_obj = null;
                        // The row counts as consumed once rendered.
                        data.row_objects.RemoveAt(0);

                        return (new ActionResult(false, max_height));
                    }

                    od.data_objects_done++;

                    part_result = SwitchOnItemType(Row);
                    od.area.Y = od.area.Y + part_result.used_height;
                    od.area.Height = od.area.Height - part_result.used_height;
                    max_height += part_result.used_height;

                    // The rendered row is consumed.
                    data.row_objects.RemoveAt(0);

                    // With more than one row left and less than 2 mm of height, the table stops
                    // and reports not done.
                    if (data.row_objects.Count > 1)
                    {
                        if (od.area.Height < 2)
                        {
                            return (new ActionResult(data.row_objects.Count == 0, max_height));
                        }
                    }
                }
            }
			
			od.current_data_obj = null;

			// The foot needs room for its measured height; otherwise the table continues on the
			// next page and the head is repeated there.
			my_height = BlockHeight(Foot, out lines_fit, out lines_rest, out adhesion);
			if (my_height > od.area.Height)
			{
				return (new ActionResult(false, max_height));
			}


			part_result =  Block(Foot);
			od.area.Y = od.area.Y + part_result.used_height;
			od.area.Height = od.area.Height - part_result.used_height;
			max_height += part_result.used_height; // Komplett.
		
			// Reports done only after the foot is rendered.
			return (new ActionResult(true, max_height));
		}
		#endregion
		
	}
}
