/*
 * Draws and edits a single line of text on its own, without a native edit control. Key handlers
 * record the modifier state, ProcessCmdKey turns each key into a cursor move, a selection change,
 * a deletion or an inserted character, and every change to the text raises ValueChanged. OnPaint
 * scrolls the visible window so the cursor stays inside the frame, then draws the text, the
 * selection highlight and the cursor. A Ticker, paused while the box lacks focus, flips the cursor
 * between drawn and erased on each tick.
 */
namespace lannevik.Actuator
{
	using System.ComponentModel;
	using Interface;
	using Keyboard;
	using Threads;
	using Transform;
	using Types;
	using static Generics.GenericMajorMinor;

	public class InputBox : lannevikActuator, ValueInterface
	{
		[Category("Action")]
		public event System.EventHandler ValueChanged;

		/// <summary>
		/// The edited content; position and offset are character indexes into it.
		/// </summary>
		private Text text = new Text();

		/// <summary>
		/// Cursor index, from 0 to text.Length.
		/// </summary>
		private int position;
		/// <summary>
		/// Index of the first visible character; OnPaint moves it to keep position on screen.
		/// </summary>
		private int offset;
		private int border_distance = 2;
		private string drawn_string = "";

		/// <summary>
		/// Modifier state from the last KeyDown or KeyUp, combined with each key in ProcessCmdKey
		/// and AddChar.
		/// </summary>
		private xKeys modifiers;

		private System.Drawing.Graphics g;
		private System.Drawing.Brush foreground_brush;
		private System.Drawing.Brush clear_brush;
		private System.Drawing.Brush selection_forground_brush;
		private System.Drawing.Brush selection_background_brush;
		private System.Drawing.Pen pen;
		private System.Drawing.Point p;

		private Ticker ticker;
		private bool toggle_cursor;
		private System.Drawing.Rectangle cursor;
		private bool selecting;
		/// <summary>
		/// Index where the current selection began; the selection runs between it and position in
		/// either direction.
		/// </summary>
		private int selected_start;
		private int selected_offset;
		System.Drawing.StringFormat format;
		System.Drawing.SizeF frame_size;

		int eve;

		public InputBox()
		{
			BackColor = System.Drawing.SystemColors.Window;
			Font = new System.Drawing.Font("Courier New", 9);

			// Brushes take ForeColor and BackColor as they are at construction.
			foreground_brush = new System.Drawing.SolidBrush(ForeColor);
			clear_brush = new System.Drawing.SolidBrush(BackColor);
			selection_background_brush = new System.Drawing.SolidBrush(System.Drawing.SystemColors.Highlight);
			selection_forground_brush = new System.Drawing.SolidBrush(System.Drawing.SystemColors.HighlightText);
			pen = new System.Drawing.Pen(foreground_brush);
			p.X = border_distance;
			p.Y = border_distance;
			cursor = new System.Drawing.Rectangle(border_distance, border_distance, 1, Height - border_distance - border_distance);
			format = System.Drawing.StringFormat.GenericTypographic;
			format.FormatFlags = System.Drawing.StringFormatFlags.NoFontFallback | System.Drawing.StringFormatFlags.NoWrap;
			format.LineAlignment = System.Drawing.StringAlignment.Near;
			format.Trimming = System.Drawing.StringTrimming.Character;
			frame_size = new System.Drawing.SizeF(Width - border_distance - border_distance, Height - border_distance - border_distance);

			// In design mode no key, focus or resize handlers and no ticker are set up.
			if (DesignMode) return;

			KeyDown += new System.Windows.Forms.KeyEventHandler(InputBox_KeyDown);
			KeyUp += new System.Windows.Forms.KeyEventHandler(InputBox_KeyUp);
			KeyPress += new System.Windows.Forms.KeyPressEventHandler(InputBox_KeyPress);
			GotFocus += new System.EventHandler(InputBox_GotFocus);
			LostFocus += new System.EventHandler(InputBox_LostFocus);
			SizeChanged += new System.EventHandler(InputBox_SizeChanged);
			FontChanged += new System.EventHandler(InputBox_FontChanged);

			// The ticker starts paused and runs only after the box gains focus.
			ticker = new Ticker(OnPaintCursor, this, false, "InputBox");
			ticker.Paused = true;
			ticker.Start();

			// OnPaintCursor checks this field and does nothing until it is set here.
			g = CreateGraphics();
		}

		private void InputBox_FontChanged(object sender, System.EventArgs e)
		{
			cursor.Height = Font.Height;
			if (MultiLine) return;
			// A single-line box fits its height to the font plus both borders, for example 15 + 2
			// + 2 = 19.
			Height = Font.Height + border_distance + border_distance;
		}

		private void InputBox_SizeChanged(object sender, System.EventArgs e)
		{
			cursor.Y = border_distance;
			frame_size = new System.Drawing.SizeF(Width - border_distance - border_distance, Height - border_distance - border_distance);
		}

		private void InputBox_GotFocus(object sender, System.EventArgs e)
		{
			ticker.Paused = false;
			Invalidate();
		}

		private void InputBox_LostFocus(object sender, System.EventArgs e)
		{
			ticker.Paused = true;
		}

		protected override void OnPaintBackground(System.Windows.Forms.PaintEventArgs e)
		{
			base.OnPaintBackground (e);
		}

		protected override void OnPaint(System.Windows.Forms.PaintEventArgs e)
		{
			System.Drawing.Graphics g = e.Graphics;

			// Cursor moved left past the window: the window jumps back to start at the cursor.
			if (position < offset) offset = position;

			string s;
			int L;
			for (; ;)
			{
				s = text.Subtext(offset);
				g.MeasureString(s, Font, frame_size, format, out L, out _);

				// L counts the characters from offset that fit in the frame; with 10 fitting and
				// position 15, offset rises one step at a time from 0 to 5, where 15 <= 5 + 10.
				if (position <= offset + L) break;

				// The cursor lies beyond the visible characters, scroll one character
				offset++;
			}

			// Measure the visible length of the string up to the cursor.
			System.Drawing.SizeF cursor_size = g.MeasureString(text.Subtext(offset, position - offset), Font, frame_size, format, out _, out _);

			// The cursor goes at the pixel width of the text from offset to position, past the
			// left border.
			cursor.X = p.X + (int)cursor_size.Width;

			// Draw as many string characters that fits inside the border.
			drawn_string = text.Subtext(offset, L);

			base.OnPaint(e);

			System.Drawing.Rectangle selection_area = new System.Drawing.Rectangle();
			System.Drawing.Point selection_position = new System.Drawing.Point();
			string selected_string = null;

			if (selecting)
			{
				int selected_min = Generics.GenericMajorMinor.Minor(position, selected_start);
				// The selection start is clamped to offset so the highlight begins at the visible
				// left edge.
				selected_min = Generics.GenericMajorMinor.Major(selected_min, offset);
				int selected_max = Generics.GenericMajorMinor.Major(position, selected_start);
				selected_string = text.Subtext(selected_min, selected_max - selected_min);
				System.Drawing.SizeF size = g.MeasureString(selected_string, Font, frame_size, format);
				// The highlight box starts at the measured width of the visible text before the
				// selection and is redrawn over the plain text in the highlight text colour.
				selection_position = new System.Drawing.Point((int)g.MeasureString(text.Subtext(offset, selected_min - offset), Font, frame_size, format).Width + p.X, p.Y);
				selection_area = new System.Drawing.Rectangle(selection_position.X, border_distance, (int)size.Width, cursor.Height);
				g.FillRectangle(selection_background_brush, selection_area);
			}

			g.DrawString(drawn_string, Font, foreground_brush, p, format);
			if (selecting) g.DrawString(selected_string, Font, selection_forground_brush, selection_position, format);

			// toggle_cursor flips on each tick, so the cursor rectangle is drawn alternately in
			// the text colour and the background colour.
			if (toggle_cursor)
				g.FillRectangle(foreground_brush, cursor);
			else
				g.FillRectangle(clear_brush, cursor);
		}

		private void OnPaintCursor(object sender, TickerEventArgs e)
		{
			if (DesignMode || g == null) return;

			toggle_cursor = !toggle_cursor;
			Invalidate();
		}

		private void InputBox_KeyPress(object sender, System.Windows.Forms.KeyPressEventArgs e)
		{
		}

		private void InputBox_KeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			modifiers = (xKeys)e.Modifiers;
		}

		private void InputBox_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			modifiers = (xKeys)e.Modifiers;
		}

		protected override bool ProcessCmdKey(ref System.Windows.Forms.Message msg, System.Windows.Forms.Keys KeyData)
		{
			// The low 16 bits of Keys hold the key code without modifier flags; the recorded
			// modifiers are then added back so Shift+Left and plain Left fall into different
			// cases.
			xKeys ext = (xKeys)((int)KeyData & 0xFFFF);

			switch (ext | modifiers)
			{
				case xKeys.Delete: // Delete
					DeleteChar(Types.Text.Order.Next);
					selecting = false;
					return true;

				case xKeys.Back: // Back space
					DeleteChar(Types.Text.Order.Backward);
					selecting = false;
					return true;

				// Plain cursor moves stop at either end of the text and end any selection.
				case xKeys.Left: // Cursor left
					if (position > 0) position--;
					selecting = false;
					return true;

				case xKeys.Right: // Cursor right
					if (position < text.Length) position++;
					selecting = false;
					return true;

				case xKeys.Shift | xKeys.Left: // Shift + Cursor left
					// The first Shift+arrow anchors the selection at the current cursor; later
					// ones only move the cursor, leaving selected_offset as the signed distance
					// from the anchor.
					if (!selecting)
					{
						selecting = true;
						selected_start = position;
						selected_offset = 0;
					}
					if (position > 0) position--;
					selected_offset = position - selected_start;
					return true;

				case xKeys.Shift | xKeys.Right: // Shift + Cursor right
					if (!selecting)
					{
						selecting = true;
						selected_start = position;
						selected_offset = 0;
					}
					if (position < text.Length) position++;
					selected_offset = position - selected_start;
					return true;

				default:
					// Keys that give no printable character go to the base class.
					if (AddChar(ext)) return true;
					break;
			}

			return base.ProcessCmdKey(ref msg, KeyData);
		}

		private bool AddChar(xKeys KeyData)
		{
			char ch = ((KeyData) | modifiers).ToChar();
			// Characters below 32 are control characters and are left to the base class.
			if (ch < 32) return false;

			if (selecting)
			{
				// Typing over a selection first deletes it: with selected_start 1 and position 4,
				// characters 1 to 3 are removed and the new character goes in at 1.
				int selected_min = Generics.GenericMajorMinor.Minor(position, selected_start);
				int selected_count = Generics.GenericMajorMinor.Major(position, selected_start) - selected_min;
				if (selected_count > 0) text.Remove(selected_min, selected_count);
				position = selected_min;
				selecting = false;
			}
			text.Insert(position, ch);
			position++;
			Invalidate();
			This_ValueChanged(this, System.EventArgs.Empty);
			return true;
		}

		private void DeleteChar(Text.Order Order)
		{
			// Next deletes the character after the cursor, which stays put; Backward moves the
			// cursor back first, so nothing changes at either end of the text.
			if (Order == Types.Text.Order.Next)
			{
				if (position < text.Length)
				{
					text.Remove(position, 1);
					Invalidate();
					This_ValueChanged(this, System.EventArgs.Empty);
				}
				return;
			}
			if (position > 0)
			{
				position--;
				text.Remove(position, 1);
				Invalidate();
				This_ValueChanged(this, System.EventArgs.Empty);
			}
		}

		public object Value
		{
			get
			{
				return text.Clone();
			}
			set
			{
				text.Clear();
				// The value is passed as dynamic, so the Append overload is chosen at run time
				// from its actual type.
				text.Append((dynamic)value);
				// The cursor keeps its index unless the new text is shorter, in which case it
				// moves to the end.
				position = Generics.GenericMajorMinor.Minor(position, text.Length);
				selecting = false;
				Invalidate();
				This_ValueChanged(this, System.EventArgs.Empty);
			}
		}

		[DefaultValue(false)]
		public bool MultiLine { get; set; }

		private void This_ValueChanged(object sender, System.EventArgs e)
		{
			// ValueChanged is raised only outside design mode and while eve is zero.
			if (DesignMode || eve != 0) return;

			ValueChanged?.Invoke(this, e);
		}

		public System.Type ValueType => typeof(Text);
	}
}
