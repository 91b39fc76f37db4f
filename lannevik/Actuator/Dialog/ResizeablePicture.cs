using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using lannevik.Interface;
using lannevik.Structure;

namespace lannevik.Actuator.Dialog
{
	/// <summary>
	/// Shows a picture at its scale; dragging its lower right corner with the left mouse button
	/// resizes it (Shift: width and height apart, else keeping the aspect ratio). Value is the
	/// picture with its scale.
	/// </summary>
	public class ResizeablePicture : UserControl, ValueInterface
	{
		const int grip = 8;
		PictureBox box;
		Image image;
		double scale_width = 1;
		double scale_height = 1;
		bool resizing;

		public ResizeablePicture()
		{
			AutoScroll = true;
			BorderStyle = BorderStyle.FixedSingle;
			box = new PictureBox();
			box.SizeMode = PictureBoxSizeMode.StretchImage;
			box.Location = new Point(0, 0);
			box.MouseDown += Box_MouseDown;
			box.MouseMove += Box_MouseMove;
			box.MouseUp += (s, e) => resizing = false;
			Controls.Add(box);
		}

		/// <summary>
		/// A new picture is fitted into the control: shrunk to fit, never enlarged.
		/// </summary>
		[DefaultValue(null)]
		public Image Image
		{
			get { return image; }
			set
			{
				image = value;
				Fit();
				OnValueChanged();
			}
		}

		/// <summary>
		/// Scales the picture so it fits the control (at most its own size).
		/// </summary>
		public void Fit()
		{
			if (image != null && image.Width > 0 && image.Height > 0)
			{
				double s = Math.Min(1.0, Math.Min((double)ClientSize.Width / image.Width, (double)ClientSize.Height / image.Height));
				scale_width = scale_height = s > 0 ? s : 1;
			}
			else
			{
				scale_width = scale_height = 1;
			}
			ShowImage();
		}

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public ScaledImage Value
		{
			get
			{
				ScaledImage result = new ScaledImage(image);
				result.ScaleWidth = scale_width;
				result.ScaleHeight = scale_height;
				return result;
			}
			set
			{
				image = value == null ? null : value.Image;
				scale_width = value == null ? 1 : value.ScaleWidth;
				scale_height = value == null ? 1 : value.ScaleHeight;
				ShowImage();
				OnValueChanged();
			}
		}

		object ValueInterface.Value
		{
			get { return Value; }
			set { Value = value as ScaledImage; }
		}

		[Browsable(false)]
		public Type ValueType => typeof(ScaledImage);

		public event EventHandler ValueChanged;

		void OnValueChanged()
		{
			ValueChanged?.Invoke(this, EventArgs.Empty);
		}

		void ShowImage()
		{
			box.Image = image;
			box.Visible = image != null;
			if (image != null)
				box.Size = new Size(Math.Max(1, (int)(image.Width * scale_width)), Math.Max(1, (int)(image.Height * scale_height)));
		}

		void Box_MouseDown(object sender, MouseEventArgs e)
		{
			resizing = e.Button == MouseButtons.Left && e.X >= box.Width - grip && e.Y >= box.Height - grip;
		}

		void Box_MouseMove(object sender, MouseEventArgs e)
		{
			box.Cursor = resizing || (e.X >= box.Width - grip && e.Y >= box.Height - grip) ? Cursors.SizeNWSE : Cursors.Default;
			if (!resizing || image == null)
				return;
			scale_width = Math.Max(1, e.X) / (double)image.Width;
			scale_height = (ModifierKeys & Keys.Shift) != 0 ? Math.Max(1, e.Y) / (double)image.Height : scale_width;
			ShowImage();
			OnValueChanged();
		}
	}
}
