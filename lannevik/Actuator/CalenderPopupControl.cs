using System;
using System.Drawing;
using System.Windows.Forms;
using lannevik.Types;

namespace lannevik.Actuator
{
	/// <summary>
	/// Month calendar that pops up below its owner control; a chosen day (click or Return) is
	/// handed to the callback and the popup closes, Escape or leaving it closes it unchanged.
	/// </summary>
	public class CalenderPopupControl : Form
	{
		Control owner;
		Action<Date, Date> callback;
		MonthCalendar calendar;

		public CalenderPopupControl()
		{
			FormBorderStyle = FormBorderStyle.None;
			ShowInTaskbar = false;
			StartPosition = FormStartPosition.Manual;
			KeyPreview = true;
			calendar = new MonthCalendar();
			calendar.MaxSelectionCount = 1;
			calendar.Location = new Point(0, 0);
			calendar.DateSelected += (s, e) => Choose(e.Start, e.End);
			Controls.Add(calendar);
			ClientSize = calendar.Size;
			Deactivate += (s, e) => SetVisibility(false);
			KeyDown += Popup_KeyDown;
		}

		/// <summary>
		/// Owner is the control the popup opens below, Callback receives start and end day.
		/// </summary>
		public void Init(Control Owner, Action<Date, Date> Callback)
		{
			owner = Owner;
			callback = Callback;
		}

		/// <summary>
		/// The day shown and selected; null when none is set. Accepts Date, DateTime or null.
		/// </summary>
		public new object Value
		{
			get { return new Date(calendar.SelectionStart); }
			set
			{
				if (value is Date)
					calendar.SetDate(((Date)value).ToDateTime());
				else if (value is DateTime)
					calendar.SetDate((DateTime)value);
				else
					calendar.SetDate(DateTime.Today);
			}
		}

		public void SetVisibility(bool OnOff)
		{
			if (!OnOff)
			{
				if (Visible) Hide();
				return;
			}
			if (owner != null)
				Location = owner.PointToScreen(new Point(0, owner.Height));
			Show(owner?.FindForm());
			calendar.Focus();
		}

		void Choose(DateTime Start, DateTime End)
		{
			SetVisibility(false);
			callback?.Invoke(new Date(Start), new Date(End));
		}

		void Popup_KeyDown(object sender, KeyEventArgs e)
		{
			if (e.KeyCode == Keys.Escape)
			{
				SetVisibility(false);
				e.Handled = true;
			}
			else if (e.KeyCode == Keys.Return)
			{
				Choose(calendar.SelectionStart, calendar.SelectionEnd);
				e.Handled = true;
			}
		}
	}
}
