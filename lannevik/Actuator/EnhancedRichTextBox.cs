using System;
using System.ComponentModel;
using System.Windows.Forms;
using lannevik.Interface;

namespace lannevik.Actuator
{
	/// <summary>
	/// RichTextBox whose Value is its RTF, e.g. a cell of a ControlGrid. Plain text given as Value
	/// is taken as text.
	/// </summary>
	public class EnhancedRichTextBox : RichTextBox, ValueInterface
	{
		public EnhancedRichTextBox()
		{
			TextChanged += (s, e) => ValueChanged?.Invoke(this, e);
		}

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public object Value
		{
			get { return Rtf; }
			set
			{
				string s = value == null ? "" : value.ToString();
				if (s.StartsWith(@"{\rtf", StringComparison.Ordinal))
					Rtf = s;
				else
					Text = s;
			}
		}

		[Browsable(false)]
		public Type ValueType => typeof(string);

		public event EventHandler ValueChanged;
	}
}
