/*
 * A numeric box that runs from 8 to 16 in quarter steps. When its value changes at runtime, it
 * rescales its own xForm and every form in ResizeForms by that value. The owning form is disabled
 * while scaling runs. The finally block re-enables it after a one-second sleep, even when scaling
 * throws.
 */
using lannevik.Dialog;
using lannevik.Framework;
using lannevik.Interface;
using lannevik.Types;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Windows.Forms;

namespace lannevik.Actuator
{
	public class DialogFontSize : FloatNumericUpDown, ValueInterface
	{
		public DialogFontSize()
			:base()
		{
			this.Width = 50;
			DecimalPlaces = 2;
			Minimum = 8;
			Maximum = 16;
			Increment = 0.25m;
			ValueChanged += DialogFontSize_ValueChanged;
		}

		[DefaultValue(null)]
		public List<xForm> ResizeForms { get; set; }

		private void DialogFontSize_ValueChanged(object sender, EventArgs e)
        {
			if (this.ParentForm == null || Setting.Designtime) return;
            xForm form = this.ParentForm as xForm;
            try
			{
				form.Enabled = false;
				float i = Value;
				form.Scale(i, true);
				if (ResizeForms != null)
					foreach (var w in ResizeForms)
						w.Scale(i, true);
            }
			finally
            {
				lannevik.Threads.ThreadHandling.Sleep(1000);
				form.Enabled = true;
			}
		}
    }
}
