using System;
using System.ComponentModel;
using System.Windows.Forms;
using lannevik.Interface;

namespace lannevik.Actuator
{
	/// <summary>
	/// NumericUpDown whose Value is a float; the decimal value stays underneath, limited to
	/// Minimum..Maximum.
	/// </summary>
	public class FloatNumericUpDown : NumericUpDown, ValueInterface
	{
		[DefaultValue(0f)]
		public new float Value
		{
			get { return (float)base.Value; }
			set
			{
				decimal d = (decimal)value;
				if (d < Minimum) d = Minimum;
				if (d > Maximum) d = Maximum;
				base.Value = d;
			}
		}

		object ValueInterface.Value
		{
			get { return Value; }
			set { Value = Convert.ToSingle(value); }
		}

		[Browsable(false)]
		public Type ValueType => typeof(float);
	}
}
