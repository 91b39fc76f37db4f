/*
 * Wraps the integer WinForms TrackBar in a double-valued interface. Each double setting is
 * multiplied by a factor of ten to the power DecimalPlaces and truncated into the integer base
 * property. The current value is read back by dividing the integer position by that factor. Each
 * conversion uses the factor current at that moment, so DecimalPlaces must be set before Minimum,
 * Maximum, the change steps and TickFrequency.
 */
using System;
using System.Windows.Forms;
using System.Runtime.CompilerServices;
using lannevik.Interface;
using lannevik.Basic;

namespace lannevik.Actuator
{
	public class EnhancedTrackBar : TrackBar, ValueInterface
	{
		double the_value = 0.5;
		double minimum;
		double small_change;
		double large_change;

		double factor = 100;
		int decimal_places = 2;
		double maximum = 1;
		double tick_frequncy = 1;

		public EnhancedTrackBar()
		{
			base.ValueChanged += EnhancedTrackBar_ValueChanged;
		}

		/// <summary>
		/// Runs when the integer position changes, whether by the user or through the Value setter;
		/// with factor 100, position 46 gives 0.46.
		/// </summary>
		void EnhancedTrackBar_ValueChanged(object sender, EventArgs e)
		{
			the_value = base.Value / factor;
			if (ValueChanged != null)
				ValueChanged(this, e);
		}

		public double TickFrequency
		{
			get
			{
				return tick_frequncy;
			}
			set
			{
				tick_frequncy = value;
				base.TickFrequency = (int)(value * factor);
			}
		}

		public double Minimum
		{
			get
			{
				return minimum;
			}
			set
			{
				minimum = value;
				base.Minimum = (int)(value * factor);
			}
		}

		public double Maximum
		{
			get
			{
				return maximum;
			}
			set
			{
				maximum = value;
				base.Maximum = (int)(value * factor);
			}
		}

		public double SmallChange
		{
			get
			{
				return small_change;
			}
			set
			{
				small_change = value;
				// Raising the small step above the large one pulls LargeChange up to match.
				if (small_change > large_change)
				{
					LargeChange = small_change;
				}
				base.SmallChange = (int)(value * factor);
			}
		}

		public double LargeChange
		{
			get
			{
				return large_change;
			}
			set
			{
				large_change = value;
				if (small_change > large_change)
				{
					LargeChange = small_change;
				}
				base.LargeChange = (int)(value * factor);
			}
		}

		public int DecimalPlaces
		{
			get
			{
				return decimal_places;
			}
			set
			{
				decimal_places = value;
				// Clamped to 0 to 2, so factor is 1, 10 or 100.
				decimal_places = Numeric.MinMax(decimal_places, 0, 2);
				factor = Math.Pow(10, decimal_places);
			}
		}

		public double TypedValue
		{
			get
			{
				return (double)Value;
			}
			set
			{
				Value = value;
			}
		}

		public dynamic Value
		{
			get
			{
				the_value = Math.Round(the_value, decimal_places);
				return the_value;
			}
			set
			{
				// Example with factor 100 and range 0 to 1: 0.456 rounds to 0.46 and moves the bar
				// to position 46, while 1.7 is clamped to 1 and gives position 100. The last clamp
				// keeps the integer inside the base range, which TrackBar requires.
				the_value = Numeric.MinMax((double)value, -100, 100);
				the_value = Numeric.MinMax(the_value, Minimum, Maximum);
				the_value = Math.Round(the_value, DecimalPlaces);
				base.Value = Numeric.MinMax((int)Math.Round(the_value * factor), base.Minimum, base.Maximum);
				if (ValueChanged != null)
				{
					ValueChanged(this, new EventArgs());
				}
			}
		}

		public Type ValueType
		{
			get
			{
				return typeof(double);
			}
		}

		public event EventHandler ValueChanged;
	}
}
