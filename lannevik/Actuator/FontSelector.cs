/*
 * Shows a font as read-only text in an icon text box and lets the user pick a new one with the
 * standard font dialog. The dialog opens on a click, or on Return while the control has focus. The
 * chosen font is stored in Value, which rebuilds the shown text from the name, the size and
 * translated style words, then raises ValueChanged. Sizes are multiplied by the system font scale
 * factor when shown in the dialog and divided by it when read back.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using lannevik.Basic;
using lannevik.Interface;
using lannevik.Dialog;
using lannevik.Keyboard;
using lannevik.Framework;
using lannevik.Types;

namespace lannevik.Actuator
{
	using Text = lannevik.Types.Text;
	public class FontSelector : IconTextbox, ValueInterface
	{
		Font used_font = new Font("Microsoft Sans Serif", 11);
		xForm xform;
		IContainer components;

		public FontSelector()
		{
			AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			InitializeComponent();

			BorderStyle = BorderStyle.None;
			BackColor = Basic.Colors.ColorsConst.RegularBackColor;
			// The text cannot be typed; it changes only through Value.
			TextBoxReadOnly = true;
			Click += iconButton_Click;
			ValueType = typeof(Font);
			VisibleChanged += FontSelector_VisibleChanged;
		}

		void FontSelector_VisibleChanged(object sender, EventArgs e)
		{
			// Subscribes once, the first time the control becomes visible on a form; the xform
			// field stops later visibility changes from adding the handler again.
			if (ParentForm != null && Visible && xform == null)
			{
				xform = Interaction.GetParentXForm(this);
				xform.KeyDown += Xform_KeyDown;
			}
		}

		void Xform_KeyDown(object sender, xKeyEventArgs param)
		{
			if (Focused || editBox.Focused || iconButton.Focused)
			{
				if (param.KeyCode == xKeys.Return)
				{
					iconButton_Click(sender, new EventArgs());
					param.Handled = true;
				}
			}
		}

		public dynamic Value
		{
			get
			{
				return used_font;
			}
			set
			{
				used_font = value;
				Text t = new Text(used_font.Name);
				// The size uses the invariant culture, so 11.5 always shows with a point, followed
				// by the translated style words.
				t.AppendString(", ", used_font.Size.ToString(CultureInfo.InvariantCulture));
				if (used_font.Bold)
				{
					t.AppendString(", ", Language.Translate["Font.Bold"]);
				}
				if (used_font.Italic)
				{
					t.AppendString(", ", Language.Translate["Font.Italic"]);
				}
				if (used_font.Underline)
				{
					t.AppendString(", ", Language.Translate["Font.Underline"]);
				}
				base.Value = t.ToString();
				FontSelector_ValueChanged(this, EventArgs.Empty);
			}
		}

		public event EventHandler ValueChanged;

		void FontSelector_ValueChanged(object sender, EventArgs e)
		{
			if (ValueChanged != null)
			{
				ValueChanged(sender, e);
			}
		}

		void iconButton_Click(object sender, EventArgs e)
		{
			// Example with scale factor 1.25: a stored size of 11 appears in the dialog as 13.75,
			// and choosing 15 stores 12.
			Font fnt = new Font(used_font.FontFamily, used_font.Size * xForm.SystemFontScaleFactor, used_font.Style);
			FontDialog fontDialog1 = new FontDialog();
			fontDialog1.FontMustExist = true;
			fontDialog1.Font = fnt;
			// Exceptions from the dialog or from building the new font are caught here and not
			// passed on to the caller.
			try
			{
				if (fontDialog1.ShowDialog(this) == DialogResult.OK)
				{
					fnt = fontDialog1.Font;
					Value = new Font(fnt.FontFamily, fnt.Size / xForm.SystemFontScaleFactor, fnt.Style);
				}
			}
			catch (Exception)
			{
			}
		}





		[Category("_lannevik")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[EditorBrowsable(EditorBrowsableState.Always)]
		[Browsable(true)]
		[Bindable(true)]
		[DefaultValue(typeof(Color), "SystemColors.Window")]
		public override Color BackColor
		{
			get
			{
				return editBox.BackColor;
			}
			set
			{
				// Sets both, so the surrounding control and the inner edit box match; the getter
				// reads the edit box.
				base.BackColor = value;
				editBox.BackColor = value;
			}
		}

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		void InitializeComponent()
		{
			this.SuspendLayout();
			// 
			// iconButton
			// 
			this.iconButton.FlatAppearance.BorderSize = 0;
			// 
			// FontSelector
			// 
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
			this.BackColor = System.Drawing.SystemColors.Window;
			this.Name = "FontSelector";
			this.Size = new System.Drawing.Size(461, 22);
			this.ResumeLayout(false);
			this.PerformLayout();
		}
	}
}
