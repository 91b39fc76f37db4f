/*
 * Radio-style option that the control paints itself. A mouse click or its hotkey sets Selected to
 * true, repaints, and notifies a parent SelectorGroupBox. ValueChanged is raised only for mouse
 * selections, and only once per click, because the click sets user_event and OnValueChanged clears
 * it. The mark is either a pair of tick images or a drawn circle with an inner dot, followed by
 * the text with its marked hotkey, and a dashed frame shows focus. Setting Selected, Value or Text
 * only repaints.
 */
using System;

using lannevik.Framework;
using lannevik.Media;
using lannevik.Keyboard;
using lannevik.Dispatcher;
using lannevik.Dialog;
using lannevik.Interface;

using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;

namespace lannevik.Actuator
{
	public class SelectorButton : xUserControl, ValueInterface
	{
		bool state;

		[Category("Appearance")]
		[DefaultValue(true)]
		public bool TickImages { get; set; } = true;
		Image checked_img = Properties.Resources.accept;
		Image unchecked_img = Properties.Resources.stop;
		/// <summary>
		/// Alternating dash and gap lengths, in pen widths, for the focus frame.
		/// </summary>
		float[] dashValues = { 5, 2, 15, 4 };

		public SelectorButton()
		{
			InitializeComponent();

			// User painting with double buffering; OnPaint draws the whole control.
			this.SetStyle(ControlStyles.UserPaint, true);
			this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
			this.SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
			// At design time no mouse or focus handlers are hooked, so clicking in the designer
			// does not change the state.
			if (Setting.Designtime)
			{
				return;
			}
			this.MouseClick += ScaleableCheckBox_MouseClick;
			Leave += ScaleableCheckBox_Leave;
		}

		void ScaleableCheckBox_Leave(object sender, EventArgs e)
		{
			// Repaints so the focus frame drawn in OnPaint disappears.
			Invalidate();
		}

		void ScaleableCheckBox_MouseClick(object sender, MouseEventArgs e)
		{
			// user_event marks a mouse selection. OnValueChanged fires only when it is set, so a hotkey
			// selection raises no ValueChanged.
			user_event = true;
			SetState();
		}

		protected override void OnHotkeyPressed(OnKeyPressedEventArgs e)
		{
			SetState();
		}

		void SetState()
		{
			state = true;
			Invalidate();
			// The parent group box is notified before this control's ValueChanged is raised.
			if (Parent is SelectorGroupBox)
			{
				(Parent as SelectorGroupBox).SelectorGroupBox_ValueChanged(this);
			}
			OnValueChanged(new EventArgs());
		}

		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);

			Brush brush = null;
			Brush back_brush;
			Brush text_brush;

			// Sizes scale with the height. For Height 21: s = 1, sz = 3, left = 3 and top = 3.
			// With Font.Height 13 the circle side len is 10.
			int s = Height * 2 / 32;
			int left;
			int top;
			int sz = 2 + s;
			int imgsize = s;
			int len;
			float tsize = Font.Height * 0.8f;
			int dot_size;
			left = s - 1 + sz;
			top = sz;
			len = (int)tsize;
			if (Enabled)
			{
				brush = new SolidBrush(Basic.Colors.ColorsConst.BackgroundActiveColor);
				back_brush = new SolidBrush(Basic.Colors.ColorsConst.RegularBackColor);
				text_brush = new SolidBrush(Basic.Colors.ColorsConst.ActiveTextColor);
			}
			else
			{
				brush = new SolidBrush(Basic.Colors.ColorsConst.BackgroundInactiveColor);
				back_brush = new SolidBrush(Basic.Colors.ColorsConst.BackgroundInactiveColor);
				text_brush = new SolidBrush(Basic.Colors.ColorsConst.InactiveTextColor);
			}

			if (TickImages)
			{
				Rectangle re = new Rectangle(top, left, Font.Height, Font.Height);

				if (state)
				{
					e.Graphics.DrawImage(checked_img, re);
				}
				else
				{
					e.Graphics.DrawImage(unchecked_img, re);
				}
			}
			else
			{
				Pen pen = new Pen(Color.Black, s);
				Rectangle re = new Rectangle(left, top, len, len);
				e.Graphics.FillEllipse(back_brush, re);
				e.Graphics.DrawEllipse(pen, re);

				if (state)
				{
					// The inner dot is 60% of the circle and centred in it. Example with len 10:
					// dot_size = 6, offset 2.
					dot_size = len * 60 / 100;
					sz = (len - dot_size) / 2;
					re = new Rectangle(left + sz, top + sz, dot_size, dot_size);
					e.Graphics.FillEllipse(text_brush, re);
				}
			}

			if (text != null && text.Length > 0)
			{
				// The text starts 3 pixels after the mark; in the example above, at x = 16 and y =
				// 2.
				left = left + len + 3;
				Rectangle textRectangle;
				textRectangle = new Rectangle(left, top - s, Width - left, Height);
				DrawHotkeyText(e.Graphics, textRectangle, Font, text_brush, text);
			}

			if (Focused)
			{
				Pen FocusedPen = new Pen(Basic.Colors.ColorsConst.FocusedFrameColor);
				FocusedPen.DashPattern = dashValues;
				e.Graphics.DrawRectangle(FocusedPen, new Rectangle(0, 0, Width - 1, Height - 1));
			}

		}

		[DefaultValue(false)]
		public bool Selected
		{
			get
			{
				return state;
			}
			set
			{
				// Setting this in code repaints but raises no event.
				state = value;
				Invalidate();
			}
		}

		public override void LanguagePaint(string Handle)
		{
			Text = Handle;
		}


		[Category("Action")]
		public event EventHandler ValueChanged;

		bool user_event;
		int eve;

		void OnValueChanged(EventArgs e)
		{
			// Any one of design-time mode, a non-zero eve or a missing user_event blocks the
			// event.
			if (Setting.Designtime || eve != 0 || !user_event)
			{
				return;
			}
			user_event = false;
			if (ValueChanged != null)
			{
				ValueChanged(this, e);
			}
		}

		[DefaultValue(false)]
		public dynamic Value
		{
			get
			{
				return state;
			}
			set
			{
				// Values that are not value types, such as null or a string, are ignored.
				if (!(value is System.ValueType))
				{
					return;
				}
				state = value;
				Invalidate();
			}
		}

		[DefaultValue(0)]
		public Type ValueType
		{
			get
			{
				return typeof(bool);
			}
		}

		[Category("Appearance")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[EditorBrowsable(EditorBrowsableState.Always)]
		[Browsable(true)]
		[Bindable(true)]
		[DefaultValue(null)]
		public override string Text
		{
			get
			{
				return text;
			}
			set
			{
				text = value;
				// The marked letter in the text becomes the hotkey that OnHotkeyPressed handles.
				Hotkey = xKeys.Filter | GetMarkedKey(text);
				Invalidate();
			}
		}

		string text;

		private void InitializeComponent()
		{
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.Name = "SelectorButton";
			this.Size = new System.Drawing.Size(150, 21);
		}
	}
}
