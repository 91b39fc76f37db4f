using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using lannevik.Basic;
using lannevik.Interface;

namespace lannevik.Actuator
{
	/// <summary>
	/// Normal: a plain text box. Enumeration: Up/Down step through Items. ComboBox: typing lists
	/// the matching Items (history) below the box. StreetOrNumberRight: like ComboBox, a house
	/// number at the right end of the text is not matched and is kept when an item is taken.
	/// </summary>
	public enum EnhancedTextBoxModes
	{
		Normal, Enumeration, ComboBox, StreetOrNumberRight
	}

	/// <summary>
	/// Text box (an EditBox inside) with a list of items to pick from: a selection popup and, for
	/// enumerations, stepping with the arrow keys. ValueChanged reports changes by the user only.
	/// </summary>
	public class EnhancedTextBox : UserControl, ValueInterface
	{
		EditBox box;
		SmartSelectPopup popup;
		SmartTextCollection items = new SmartTextCollection();
		Action text_changed_callback;
		int min_lines = 3;
		int max_lines = 10;
		/// <summary>
		/// House number cut off the text while matching in StreetOrNumberRight mode.
		/// </summary>
		string number_right = "";

		public EnhancedTextBox()
		{
			box = new EditBox();
			box.Dock = DockStyle.Fill;
			box.ValueChanged += Box_ValueChanged;
			box.KeyDown += Box_KeyDown;
			box.Leave += (s, e) => { if (popup != null && !popup.Focused) ClosePopup(); };
			Controls.Add(box);
			Height = box.PreferredHeight;
			PopupClosed = true;
		}

		#region Properties
		[DefaultValue(EnhancedTextBoxModes.Normal)]
		public EnhancedTextBoxModes Mode { get; set; }

		[DefaultValue(SmartSelectPopup.PopupModes.Below)]
		public SmartSelectPopup.PopupModes PopupMode { get; set; }

		/// <summary>
		/// True while no selection popup is open.
		/// </summary>
		[DefaultValue(true)]
		public bool PopupClosed { get; set; }

		[DefaultValue(AcceptReturnModes.None)]
		public AcceptReturnModes AcceptReturnMode { get; set; }

		/// <summary>
		/// Same as AcceptReturnMode.
		/// </summary>
		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public AcceptReturnModes AcceptReturn
		{
			get { return AcceptReturnMode; }
			set { AcceptReturnMode = value; }
		}

		[DefaultValue(AcceptUpDownModes.None)]
		public AcceptUpDownModes AcceptUpDownMode { get; set; }

		/// <summary>
		/// Pixels the popup is wider than the box.
		/// </summary>
		[DefaultValue(0)]
		public int AdditionalSpace { get; set; }

		[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
		public SmartTextCollection Items
		{
			get { return items; }
			set { items = value ?? new SmartTextCollection(); }
		}

		[DefaultValue(false)]
		public bool ReadOnly
		{
			get { return box.ReadOnly; }
			set { box.ReadOnly = value; }
		}

		[DefaultValue(BorderStyle.Fixed3D)]
		public new BorderStyle BorderStyle
		{
			get { return box.BorderStyle; }
			set { box.BorderStyle = value; }
		}

		public override Color BackColor
		{
			get { return box.BackColor; }
			set { box.BackColor = value; }
		}

		[Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		public override string Text
		{
			get { return box.Text; }
			set { box.Text = value ?? ""; }
		}

		[DefaultValue("")]
		public object Value
		{
			get { return box.Text; }
			set { box.Text = value == null ? "" : value.ToString(); }
		}

		[Browsable(false)]
		public Type ValueType => typeof(string);

		public event EventHandler ValueChanged;
		#endregion

		#region Init
		/// <summary>
		/// Callback runs after every change by the user.
		/// </summary>
		public void Init(Action TextChangedCallback)
		{
			text_changed_callback = TextChangedCallback;
		}

		/// <summary>
		/// Values become Items (kept to ItemsLimit entries); with LanguageId the items get their
		/// translated secondary values. The popup shows MinimumLines to MaximumLines lines.
		/// </summary>
		public void Init(SmartTextCollection Values, string LanguageId, int MinimumLines, int MaximumLines, int ItemsLimit)
		{
			Items = Values;
			items.Limit = ItemsLimit;
			if (LanguageId != null)
				items.TranslateSecondaryValues(LanguageId);
			min_lines = MinimumLines;
			max_lines = MaximumLines;
		}

		public void Init(List<string> Values, string LanguageId, int MinimumLines, int MaximumLines, int ItemsLimit)
		{
			var list = new SmartTextCollection();
			if (Values != null)
				foreach (string value in Values)
					list.Add(value, null, value);
			Init(list, LanguageId, MinimumLines, MaximumLines, ItemsLimit);
		}
		#endregion

		#region Popup and keys
		void Box_ValueChanged(object sender, EventArgs e)
		{
			OnUserChange();
			if ((Mode == EnhancedTextBoxModes.ComboBox || Mode == EnhancedTextBoxModes.StreetOrNumberRight) && box.Focused)
				ShowMatches();
		}

		void OnUserChange()
		{
			ValueChanged?.Invoke(this, EventArgs.Empty);
			text_changed_callback?.Invoke();
		}

		/// <summary>
		/// Lists the items that contain every word of the text; closes the popup if none does.
		/// </summary>
		void ShowMatches()
		{
			List<string> words = new List<string>(box.Text.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries));
			number_right = "";
			if (Mode == EnhancedTextBoxModes.StreetOrNumberRight && words.Count > 1 && char.IsDigit(words[words.Count - 1][0]))
			{
				number_right = words[words.Count - 1];
				words.RemoveAt(words.Count - 1);
			}
			if (words.Count == 0)
			{
				ClosePopup();
				return;
			}
			SmartTextCollection matches = items.Find(words.ToArray());
			if (matches.Count == 0)
				ClosePopup();
			else
				OpenPopup(matches);
		}

		void OpenPopup(IEnumerable<SmartTextItem> Values)
		{
			if (popup == null)
			{
				popup = new SmartSelectPopup();
				popup.ItemChosen += (s, e) => Take(e.SmartTextItem);
				popup.Leave += (s, e) => { if (!box.Focused) ClosePopup(); };
			}
			popup.Show(this, PopupMode, Values, min_lines, max_lines, AdditionalSpace);
			PopupClosed = !popup.Visible;
		}

		void ClosePopup()
		{
			if (popup != null)
				popup.Visible = false;
			PopupClosed = true;
		}

		/// <summary>
		/// Puts the item's text into the box (with the kept house number), closes the popup and
		/// reports the change.
		/// </summary>
		void Take(SmartTextItem Item)
		{
			ClosePopup();
			if (Item == null)
				return;
			string text = number_right == "" ? Item.Value : Item.Value + " " + number_right;
			box.Text = text;
			box.SelectionStart = text.Length;
			box.Focus();
			OnUserChange();
		}

		/// <summary>
		/// Enumeration mode: moves to the previous or next item, stopping at the ends.
		/// </summary>
		void StepItem(int Step)
		{
			if (items.Count == 0)
				return;
			int i = items.FindIndex(it => it.Value == box.Text);
			i = i < 0 ? 0 : Math.Max(0, Math.Min(items.Count - 1, i + Step));
			if (items[i].Value == box.Text)
				return;
			box.Text = items[i].Value;
			OnUserChange();
		}

		bool UpDownAccepted(Keys Modifiers)
		{
			switch (Modifiers)
			{
				case Keys.None: return (AcceptUpDownMode & AcceptUpDownModes.DirectUpDown) != 0;
				case Keys.Alt: return (AcceptUpDownMode & AcceptUpDownModes.AltUpDown) != 0;
				case Keys.Shift: return (AcceptUpDownMode & AcceptUpDownModes.ShiftUpDown) != 0;
				case Keys.Control: return (AcceptUpDownMode & AcceptUpDownModes.CtrlUpDown) != 0;
			}
			return false;
		}

		void Box_KeyDown(object sender, KeyEventArgs e)
		{
			if (!PopupClosed)
			{
				switch (e.KeyCode)
				{
					case Keys.Up:
					case Keys.Down:
						popup.Step(e.KeyCode == Keys.Down ? 1 : -1);
						e.Handled = true;
						return;
					case Keys.Return:
						popup.Choose();
						e.Handled = e.SuppressKeyPress = true;
						return;
					case Keys.Escape:
						ClosePopup();
						e.Handled = e.SuppressKeyPress = true;
						return;
				}
			}

			if ((e.KeyCode == Keys.Up || e.KeyCode == Keys.Down) && Mode != EnhancedTextBoxModes.Normal && UpDownAccepted(e.Modifiers))
			{
				if (Mode == EnhancedTextBoxModes.Enumeration)
					StepItem(e.KeyCode == Keys.Down ? 1 : -1);
				else if (items.Count > 0)
					OpenPopup(items);
				e.Handled = true;
			}
			else if (e.KeyCode == Keys.Return && e.Modifiers == Keys.None)
			{
				if (AcceptReturnMode == AcceptReturnModes.OpenSelectBox && Mode != EnhancedTextBoxModes.Normal && items.Count > 0)
				{
					OpenPopup(items);
					e.Handled = e.SuppressKeyPress = true;
				}
				else if (AcceptReturnMode == AcceptReturnModes.NextField && Parent != null)
				{
					Parent.SelectNextControl(this, true, true, true, true);
					e.Handled = e.SuppressKeyPress = true;
				}
			}
		}
		#endregion
	}
}
