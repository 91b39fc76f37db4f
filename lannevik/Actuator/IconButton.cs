/*
 * Flat, borderless image button that scales its image to its own size. It clicks itself when its
 * host xForm reports a command key matching Shortcut. The form is looked up lazily from Layout or
 * Paint, because FindForm finds nothing until the button is placed on a form, and initialized
 * makes sure the handler is added just once.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel;

using lannevik.Framework;
using lannevik.Keyboard;
using lannevik.Media;
using lannevik.Dialog;
using lannevik.Interface;

namespace lannevik.Actuator
{
	public class IconButton : Button, LanguageInterface
	{
		public IconButton()
		{
			FlatStyle = FlatStyle.Flat;
			FlatAppearance.BorderSize = 0;
			Text = null;
			Width = 18;
			Height = 18;
			Resize += IconButton_Resize;
			Paint += IconButton_Paint;
			Layout += IconButton_Layout;
		}

		void IconButton_Layout(object sender, LayoutEventArgs e)
		{
			if (!initialized)
			{
				xForm frm = FindForm() as xForm;
				if (frm != null)
				{
					frm.CmdKeyPressed += Form_CmdKeyPressed;
					initialized = true;
				}
			}
		}

		void IconButton_Paint(object sender, PaintEventArgs e)
		{
			if (!initialized)
			{
				xForm frm = FindForm() as xForm;
				if (frm != null)
				{
					frm.CmdKeyPressed += Form_CmdKeyPressed;
					initialized = true;
				}
			}
		}

		void IconButton_Resize(object sender, EventArgs e)
		{
			// Scales from the stored original rather than from base.Image, so repeated resizes do
			// not compound; an 18 by 18 button gets a 16 by 16 image.
			base.Image = Picture.ResizeImage(image, Width - 1 - padding, Height - 1 - padding);
		}

		Image image;

		public Image Image
		{
			get
			{
				return image;
			}
			set
			{
				image = value;
				// Scales to the full size; the padded size applies from the next resize on.
				base.Image = Picture.ResizeImage(image, Width, Height);
			}
		}

		[Category("_lannevik")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[EditorBrowsable(EditorBrowsableState.Always)]
		[Browsable(true)]
		[Bindable(true)]
		[DefaultValue(xKeys.None)]
		public xKeys Shortcut { get; set; }
		bool initialized;
		const int padding = 1;

		public void LanguagePaint(string Handle)
		{
			return;
		}

		void Form_CmdKeyPressed(object sender, xForm.CmdKeyEventArgs e)
		{
			if (e.KeyData == Shortcut)
			{
				// Only a visible, enabled button consumes the key. A hidden or disabled one leaves
				// it for other handlers.
				if (Visible && Enabled)
				{
					e.Handled = true;
					OnClick(new EventArgs());
					return;
				}
			}
			return;
		}
	}
}
