/*
 * Provides a label whose text is also exposed as an untyped string Value. It raises ValueChanged
 * only when the text changes through something other than its own Value setter.
 */
using lannevik.Interface;
using lannevik.Dispatcher;
using lannevik.Threads;
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace lannevik.Actuator
{
	[Serializable, Designer("System.Windows.Forms.Design.ParentControlDesigner, System.Design", typeof(System.ComponentModel.Design.IDesigner))]
	public class ValueLabel : Label, ValueInterface
	{
		private int eve;

		public ValueLabel() { }

		/// <summary>
		/// When eve is non-zero, the setter made this change, so it is silently swallowed.
		/// </summary>
		protected override void OnTextChanged(EventArgs e)
		{
			if (this.eve != 0)
			{
				this.eve = 0;
			}
			else
			{
				base.OnTextChanged(e);
				if (this.ValueChanged != null)
				{
					this.ValueChanged(this, e);
				}
			}
		}

		[Category("Appearance"), DefaultValue((string)null), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		public string Text
		{
			get
			{
				return (string)this.Value;
			}
			set
			{
				this.Value = value;
			}
		}

		[DefaultValue((string)null)]
		public object Value
		{
			get
			{
				return base.Text.ToString();
			}
			set
			{
				if (this.InvokeRequired)
				{
					GenericInvoker.SetInvoke(this, "Value", value);
				}
				else
				{
					if (value == null)
					{
						// A null value becomes an empty string.
						value = "";
					}
					if (base.Text == (value as String))
					{
						return;
					}
					this.eve += 1;
					base.Text = (string)value;
					// Refresh repaints at once instead of waiting for the next paint cycle.
					base.Refresh();
				}
			}
		}

		[Category("Design"), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		public Type ValueType
		{
			get
			{
				return typeof(string);
			}
		}

		[Category("Behavior")]
		public event EventHandler ValueChanged;
	}
} //namespace lannevik.Actuator
