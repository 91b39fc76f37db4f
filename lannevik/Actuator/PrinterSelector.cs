using System;
using System.ComponentModel;
using System.Drawing.Printing;
using System.Windows.Forms;
using lannevik.Interface;
using lannevik.Universal;

namespace lannevik.Actuator
{
	/// <summary>
	/// Drop-down list of the installed printers; Value is the chosen one. A set printer that is not
	/// installed is still listed, so a stored choice is kept.
	/// </summary>
	public class PrinterSelector : ComboBox, ValueInterface
	{
		public PrinterSelector()
		{
			DropDownStyle = ComboBoxStyle.DropDownList;
			try
			{
				foreach (string name in PrinterSettings.InstalledPrinters)
					Items.Add(name);
			}
			catch (Exception) { }
			SelectedIndexChanged += (s, e) => ValueChanged?.Invoke(this, e);
		}

		[Category("Action")]
		public event EventHandler ValueChanged;

		[Browsable(false)]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public PrinterSetting Value
		{
			get => new PrinterSetting { PrinterName = SelectedItem as string ?? "" };
			set
			{
				string name = value?.PrinterName ?? "";
				if (name.Length == 0)
				{
					SelectedIndex = -1;
					return;
				}
				if (!Items.Contains(name))
					Items.Add(name);
				SelectedItem = name;
			}
		}

		object ValueInterface.Value
		{
			get => Value;
			set => Value = value as PrinterSetting;
		}

		[Browsable(false)]
		public Type ValueType => typeof(PrinterSetting);
	}
}
