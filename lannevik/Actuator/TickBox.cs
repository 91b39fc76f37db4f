/*
 * Check box with two states, or three when TriState is set, that the control paints itself. A
 * mouse click, or the hotkey taken from the marked letter of Text, advances the state through
 * CycleState, repaints and raises ValueChanged; setting Checked or Value only repaints. Value and
 * ValueType are bool in two-state mode and TickStates in three-state mode. The box is drawn either
 * from three images or as a rectangle with a cross for checked and a filled inner square for
 * undecided. It sits on the left or right according to TickAlignment, with the text beside it and
 * a dashed frame when focused.
 */
using System;

using lannevik.Dispatcher;
using lannevik.Framework;
using lannevik.Media;
using lannevik.Keyboard;

using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;
using lannevik.Dialog;
using lannevik.Interface;

namespace lannevik.Actuator
{
	public class TickBox : xUserControl, ValueInterface
	{
		TickStates state;

		[Category("_lannevik")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[EditorBrowsable(EditorBrowsableState.Always)]
		[Browsable(true)]
		[Bindable(true)]
		public bool TickImages { get; set; } = true;
		Image checked_img = Properties.Resources.tick_box_set;
		Image unchecked_img = Properties.Resources.tick_box_unset;
		Image undecided_img = Properties.Resources.tick_box_undefined;
		float[] dashValues = { 5, 2, 15, 4};

		public TickBox()
		{
			this.Size = new Size(150, 21);

			this.SetStyle(ControlStyles.UserPaint, true);
			this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
			this.SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
			this.MouseClick += ScaleableCheckBox_MouseClick;
			Leave += TickBox_Leave;
			// Enter and Leave repaint so the dashed focus frame appears and disappears.
			Enter += TickBox_Enter;
		}

		void TickBox_Enter(object sender, EventArgs e)
		{
			Invalidate();
		}

		void TickBox_Leave(object sender, EventArgs e)
		{
			Invalidate();
		}

		void ScaleableCheckBox_MouseClick(object sender, MouseEventArgs e)
		{
			CycleState();
		}

		protected override void OnHotkeyPressed(OnKeyPressedEventArgs e)
		{
			CycleState();
		}

		void CycleState()
		{
			state++;
			// Example in two-state mode: from Checked, state++ goes past Checked and wraps to
			// Uncheked. In three-state mode the wrap happens only after Undecided.
			if (state > TickStates.Undecided || (!TriState && state > TickStates.Checked))
			{
				state = TickStates.Uncheked;
			}

			Invalidate();
			OnValueChanged(new EventArgs());
		}




		protected override void OnPaint(PaintEventArgs e)
		{
			Brush back_brush;
			Brush text_brush;

			if (Enabled)
			{
				back_brush = new SolidBrush(Basic.Colors.ColorsConst.RegularBackColor);
				text_brush = new SolidBrush(Basic.Colors.ColorsConst.ActiveTextColor);
			}
			else
			{
				back_brush = new SolidBrush(Basic.Colors.ColorsConst.BackgroundInactiveColor);
				text_brush = new SolidBrush(Basic.Colors.ColorsConst.InactiveTextColor);
			}

			int border = 2;
			int border_size = 1;

			// The box side equals the font height; with Font.Height 13 and Width 150 it sits at x
			// = 2, or at x = 135 when right-aligned.
			int i = Font.Height;
			int p = border;
			int g = border;
			int imgsize = i;
			Pen pen = new Pen(Color.Black, border_size);

			if (TickAlignment == LeftRightAlignment.Right)
			{
				p = Width - imgsize - border;
			}

			Rectangle re = new Rectangle(p, g, imgsize, imgsize);

			if (TickImages)
			{
				if (state == TickStates.Uncheked)
				{
					e.Graphics.DrawImage(unchecked_img, re);
				}
				else
				{
					if (state == TickStates.Checked)
					{
						e.Graphics.DrawImage(checked_img, re);
					}
					else
					{
						if (state == TickStates.Undecided)
						{
							e.Graphics.DrawImage(undecided_img, re);
						}
					}
				}
			}
			else
			{
				e.Graphics.FillRectangle(back_brush, re);
				e.Graphics.DrawRectangle(pen, re);
				if (state == TickStates.Checked)
				{
					// The two diagonals of the box form the cross.
					e.Graphics.DrawLine(pen, p, g, p + imgsize, g + imgsize);
					e.Graphics.DrawLine(pen, p, g + imgsize, p + imgsize, g);
				}
				else
				{
					if (state == TickStates.Undecided)
					{
						// Inset by the border width so the outline stays visible around the fill.
						re = new Rectangle(p + border_size, g + border_size, imgsize - 2 * border_size, imgsize - 2 * border_size);
						e.Graphics.FillRectangle(text_brush, re);
					}
				}
			}

			if (text != null && text.Length > 0)
			{
				// Example with Width 150 and a box of 13: left-aligned, the text starts at x = 17
				// and is 117 wide; right-aligned, it starts at 0 and is 134 wide, ending before
				// the box.
				p = p + imgsize + border;
				if (TickAlignment == LeftRightAlignment.Right)
				{
					p = 0;
				}
				Rectangle textRectangle;
				textRectangle = new Rectangle(p, g + 1, Width - p - imgsize - 3, g + imgsize);
				DrawHotkeyText(e.Graphics, textRectangle, Font, text_brush, text);
			}

			if (Focused)
			{
				Pen FocusedPen = new Pen(Basic.Colors.ColorsConst.FocusedFrameColor);
				FocusedPen.DashPattern = dashValues;
				e.Graphics.DrawRectangle(FocusedPen, new Rectangle(0, 0, Width - 1, Height - 1));
				FocusedPen.Dispose();
			}
			// The pen and brushes are created on every paint, so they are disposed here.
			pen.Dispose();
			back_brush.Dispose();
			text_brush.Dispose();
		}

		[Category("_lannevik")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[EditorBrowsable(EditorBrowsableState.Always)]
		[Browsable(true)]
		[Bindable(true)]
		[DefaultValue(false)]
		public bool Checked
		{
			get
			{
				return state == TickStates.Checked;
			}
			set
			{
				// Converting false gives 0 and true gives 1, which map to Uncheked and Checked.
				state = (TickStates)Convert.ToInt32(value);
				Invalidate();
			}
		}

		[Category("_lannevik")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[EditorBrowsable(EditorBrowsableState.Always)]
		[Browsable(true)]
		[Bindable(true)]
		[DefaultValue(false)]
		public bool TriState { get; set; }

		[Category("_lannevik")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[EditorBrowsable(EditorBrowsableState.Always)]
		[Browsable(true)]
		[Bindable(true)]
		[DefaultValue(LeftRightAlignment.Left)]
		public LeftRightAlignment TickAlignment { get; set; }


		public override void LanguagePaint(string Handle)
		{
			Text = Handle;
		}


		[Category("_lannevik")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[EditorBrowsable(EditorBrowsableState.Always)]
		[Browsable(true)]
		[Bindable(true)]
		[DefaultValue(null)]
		public event EventHandler ValueChanged;

		public void OnValueChanged(EventArgs e)
		{
			if (Setting.Designtime || eve != 0)
			{
				return;
			}
			if (ValueChanged != null)
			{
				ValueChanged(this, e);
			}
		}

		public dynamic Value
		{
			get
			{
				if (TriState)
				{
					return state;
				}
				// In two-state mode the state goes through Convert.ToBoolean, so any non-zero
				// state reads as true.
				return Convert.ToBoolean(state);
			}
			set
			{
				// A bool is mapped to Checked or Uncheked; any other value is assigned to state
				// directly.
				if (value is bool)
				{
					if ((bool)value)
					{
						value = TickStates.Checked;
					}
					else
					{
						value = TickStates.Uncheked;
					}
				}
				state = value;
				Invalidate();
			}
		}

		[Category("_lannevik")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[EditorBrowsable(EditorBrowsableState.Always)]
		[Browsable(true)]
		[Bindable(true)]
		[DefaultValue(0)]
		public Type ValueType
		{
			get
			{
				// Follows TriState so callers know whether Value holds a bool or a TickStates.
				if (TriState)
				{
					return typeof(TickStates);
				}
				return typeof(bool);
			}
		}

		[Category("_lannevik")]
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
				// The marked letter of the text becomes the hotkey that calls OnHotkeyPressed and
				// so CycleState.
				Hotkey = xKeys.Filter | GetMarkedKey(text);
				Invalidate();
			}
		}

		string text;
		int eve;

		void InitializeComponent()
		{
			this.SuspendLayout();
			// 
			// TickBox
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.Name = "TickBox";
			this.Size = new System.Drawing.Size(126, 23);
			this.ResumeLayout(false);
		}
	}
}
