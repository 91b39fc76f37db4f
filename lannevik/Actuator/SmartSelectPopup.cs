using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using lannevik.Basic;

namespace lannevik.Actuator
{
	/// <summary>
	/// Selection list that EnhancedTextBox lays over its form, below or above the text box. A click
	/// on an item raises ItemChosen.
	/// </summary>
	public class SmartSelectPopup : ListBox
	{
		public enum PopupModes
		{
			Below, Above
		}

		List<SmartTextItem> shown = new List<SmartTextItem>();

		public event EventHandler<SmartTextItemEventArgs> ItemChosen;

		public SmartSelectPopup()
		{
			IntegralHeight = false;
			TabStop = false;
			Visible = false;
			MouseClick += (s, e) => Choose();
		}

		/// <summary>
		/// Shows Values on the form of Owner; the height holds MinLines to MaxLines lines, the width
		/// is the owner's plus AdditionalSpace. The first item is selected.
		/// </summary>
		public void Show(Control Owner, PopupModes Mode, IEnumerable<SmartTextItem> Values, int MinLines, int MaxLines, int AdditionalSpace)
		{
			Form form = Owner.FindForm();
			if (form == null)
				return;

			shown = new List<SmartTextItem>(Values);
			BeginUpdate();
			Items.Clear();
			foreach (SmartTextItem item in shown)
				Items.Add(item.SecondaryValue == null ? item.Value : item.Value + " - " + item.SecondaryValue);
			EndUpdate();

			if (Parent != form)
				form.Controls.Add(this);

			int lines = Math.Max(MinLines, Math.Min(MaxLines, shown.Count));
			Height = lines * ItemHeight + 4;
			Width = Owner.Width + AdditionalSpace;
			Font = Owner.Font;
			Point p = form.PointToClient(Owner.PointToScreen(Point.Empty));
			Location = Mode == PopupModes.Below ? new Point(p.X, p.Y + Owner.Height) : new Point(p.X, p.Y - Height);
			if (shown.Count > 0)
				SelectedIndex = 0;
			Visible = true;
			BringToFront();
		}

		public new SmartTextItem SelectedItem
		{
			get { return SelectedIndex < 0 || SelectedIndex >= shown.Count ? null : shown[SelectedIndex]; }
		}

		/// <summary>
		/// Moves the selection by Lines lines, stopping at the first and last item.
		/// </summary>
		public void Step(int Lines)
		{
			if (shown.Count == 0)
				return;
			SelectedIndex = Math.Max(0, Math.Min(shown.Count - 1, SelectedIndex + Lines));
		}

		/// <summary>
		/// Raises ItemChosen for the selected item, if there is one.
		/// </summary>
		public void Choose()
		{
			SmartTextItem item = SelectedItem;
			if (item != null)
				ItemChosen?.Invoke(this, new SmartTextItemEventArgs(item));
		}
	}
}
