/*
 * Shows a fixed list of labels in an EnhancedTextBox set to enumeration mode and treats the
 * matching label as the current choice. Each Init overload stores the labels in Items and hands
 * them to the inner box; the enum overloads also record an enum type, and the
 * Type-and-SmartTextCollection and Type-and-string-array overloads also fill indices. Items and
 * enum values are paired by position, so item i stands for the i-th value from Enum.GetValues.
 * Index, Tag, Text and Value all find the current item by a linear match of its Value against the
 * inner box's text. ValueChanged is forwarded from the inner box.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using lannevik;
using lannevik.Basic;
using lannevik.Framework;
using lannevik.Interface;
using lannevik.Threads;
using Action = System.Action;

namespace lannevik.Actuator
{
	using Enum = System.Enum;
	[Translation(false)]
	public partial class ComboTextBox : UserControl, ValueInterface
	{
		public SmartTextCollection Items;
		/// <summary>
		/// Int64 form of each enum value, in Enum.GetValues order; stays null after a non-enum
		/// Init, and the Value setter then does nothing.
		/// </summary>
		private long[] indices = null;

		/// <summary>
		/// Remains typeof(System.Enum) until an enum Init runs; the Value getter uses that to
		/// return null.
		/// </summary>
		private Type EnumerationType;
		private System.Enum enum_value;

		/// <summary>
		/// OnValueChanged raises ValueChanged only while this is zero.
		/// </summary>
		private int eve = 0;
		/// <summary>
		/// Set by the inner box's ValueChanged handler and cleared once OnValueChanged passes its
		/// checks.
		/// </summary>
		private bool user_event = false;

		public ComboTextBox()
		{
			InitializeComponent();

			this.enhancedTextbox.Mode = EnhancedTextBoxModes.Enumeration;

			this.AcceptUpDownMode = lannevik.Actuator.AcceptUpDownModes.AltUpDown;

			this.enum_value = null;

			this.Items = new SmartTextCollection();
			this.EnumerationType = typeof(System.Enum);

			// InitializeComponent set Transparent through the overridden setter, which forwarded
			// it to the inner box; this replaces it with the window colour there.
			this.BackColor = SystemColors.Window;
		}

		public void Init(Action TextChangedCallback)
		{
			this.enhancedTextbox.Init(TextChangedCallback);
		}

		/// <summary>
		/// Wraps each string in a SmartTextItem with the given language id; this path sets no enum
		/// type, so Value stays null.
		/// </summary>
		public void Init(List<string> Values, string LanguageId, int MinimumLines, int MaximumLines, int ItemsLimit)
		{
			SmartTextCollection tmpList = new SmartTextCollection();
			foreach (string it in Values)
			{
				tmpList.Add(new SmartTextItem(it, LanguageId, it));
			}
			this.Init(tmpList, MinimumLines, MaximumLines, ItemsLimit);
		}

		public void Init(SmartTextCollection Values, int MinimumLines, int MaximumLines, int ItemsLimit)
		{
			// Each Init overload is skipped in the designer, leaving Items as the constructor's
			// empty collection.
			if (Setting.Designtime)
			{
				return;
			}

			this.Items = Values;
			this.enhancedTextbox.Init(this.Items, null, MinimumLines, MaximumLines, ItemsLimit);
			// Clears any enum mapping left by an earlier enum Init, so the Value setter ignores
			// later calls.
			this.indices = null;
		}

		public void Init<EnumType>(SmartTextCollection Values, int MinimumLines, int MaximumLines, int ItemsLimit)
		{
			this.Init(typeof(EnumType), Values, MinimumLines, MaximumLines, ItemsLimit);
		}

		public void Init(Type EnumType, SmartTextCollection Values, int MinimumLines, int MaximumLines, int ItemsLimit)
		{
			if (Setting.Designtime)
			{
				return;
			}

			this.EnumerationType = EnumType;

			this.Items = Values;
			this.enhancedTextbox.Init(this.Items, null, MinimumLines, MaximumLines, ItemsLimit);

			int i = 0;
			long idx;
			// Enum values are copied in Enum.GetValues order, so Values must list the labels in
			// that same order.
			this.indices = new long[Values.Count];
			foreach (object it in System.Enum.GetValues(this.EnumerationType))
			{

				idx = lannevik.Transform.Enumeration.ToInt64((System.Enum)it);
				indices[i] = idx;
				i++;
			}
		}

		public void Init<EnumType>(string[] Values, string[] LanguageValues, int MinimumLines, int MaximumLines, int ItemsLimit)
		{
			Init(typeof(EnumType), Values, LanguageValues, MinimumLines, MaximumLines, ItemsLimit);
		}

		public void Init(Type EnumType, string[] Values, string[] LanguageValues, int MinimumLines, int MaximumLines, int ItemsLimit)
		{
			if (Setting.Designtime)
			{
				return;
			}

			this.EnumerationType = EnumType;

			this.Items = new SmartTextCollection();
			if (LanguageValues == null)
			{
				this.Items.Init(Values, null, null);
			}
			else
			{
				this.Items.Init(Values, LanguageValues, null);
			}

			this.enhancedTextbox.Init(this.Items, null, MinimumLines, MaximumLines, ItemsLimit);

			int i = 0;
			long idx;
			this.indices = new long[Values.Length];
			foreach (object it in System.Enum.GetValues(this.EnumerationType))
			{

				idx = lannevik.Transform.Enumeration.ToInt64((System.Enum)it);
				indices[i] = idx;
				i++;
			}
		}

		public void Init<EnumType>(string LanguagePrefix, int MinimumLines, int MaximumLines, int ItemsLimit)
		{
			Init(typeof(EnumType), LanguagePrefix, MinimumLines, MaximumLines, ItemsLimit);
		}

		/// <summary>
		/// Looks up each label under the key prefix + "." + enum name, e.g. prefix "Color" and
		/// member Red give "Color.Red".
		/// </summary>
		public void Init(Type EnumType, string LanguagePrefix, int MinimumLines, int MaximumLines, int ItemsLimit)
		{
			if (Setting.Designtime)
			{
				return;
			}

			this.EnumerationType = EnumType;

			int i;
			string Value;
			string[] Values = new string[System.Enum.GetValues(this.EnumerationType).Length];

			i = 0;
			foreach (object it in System.Enum.GetValues(this.EnumerationType))
			{
				Value = ((System.Enum)it).ToString();
				Values[i] = lannevik.Framework.Language.Translate[LanguagePrefix + "." + Value];
				i++;
			}

			// Reuses the string-array overload with no language values; that overload builds Items
			// and indices.
			Init(EnumType, Values, null, MinimumLines, MaximumLines, ItemsLimit);
		}

		/// <summary>
		/// Gets the position of the first item whose Value equals the text, or -1 if none matches;
		/// the setter ignores positions outside 0..Count-1.
		/// </summary>
		public int Index
		{
			get
			{
				try
				{
					int i;
					string text = this.enhancedTextbox.Text ?? "";

					i = 0;
					foreach (SmartTextItem it in this.Items)
					{
						if (it.Value == text)
						{
							return i;
						}
						i++;
					}
				}
				catch (Exception)
				{
					this.enum_value = null;
				}
				return -1;
			}
			set
			{
				if (value < 0 || value >= this.Items.Count)
				{
					return;
				}

				this.enhancedTextbox.Text = this.Items[value].Value;
			}
		}

		/// <summary>
		/// Returns the Tag of the first item whose Value equals the text, or null if none matches.
		/// </summary>
		public object Tag
		{
			get
			{
				foreach (SmartTextItem it in this.Items)
				{
					if (it.Value == this.enhancedTextbox.Text)
					{
						return it.Tag;
					}
				}
				return null;
			}
		}

		public override string Text
		{
			get
			{
				return this.enhancedTextbox.Text;
			}
			// Only text equal to some item's Value is accepted; null or unknown text leaves the
			// box unchanged.
			set
			{
				if (value == null)
				{
					return;
				}

				int i;

				string text = value;
				i = 0;
				foreach (SmartTextItem it in this.Items)
				{
					if (it.Value == text)
					{
						// The cached enum value is refreshed only if one was already held.
						if (this.enum_value != null)
						{
							this.enum_value = (System.Enum)System.Enum.GetValues(EnumerationType).GetValue(i);
						}
						this.enhancedTextbox.Text = value;
						return;
					}
					i++;
				}
			}
		}


		[Category("Action")]
		public event System.EventHandler ValueChanged = null;

		private void OnValueChanged(System.EventArgs e)
		{
			if (Setting.Designtime)
			{
				return;
			}

			// Fires only for a change reported by the inner box and only while eve is zero.
			if (eve != 0 || !user_event)
			{
				return;
			}

			user_event = false;

			// call event
			if (ValueChanged != null)
			{
				ValueChanged(this, e);
			}
		}

		private void enhancedTextbox_ValueChanged(object sender, System.EventArgs e)
		{
			user_event = true;
			this.OnValueChanged(e);
		}


		[DefaultValue(null)]
		public virtual object Value
		{
			get
			{
					// Off the UI thread the read is marshalled through GenericInvoker.
					if (this.InvokeRequired)
					{
						return lannevik.Threads.GenericInvoker.GetInvoke(this, "Value");
					}

					enum_value = null;

					// No enum Init has run, so there is no enum to map to.
					if (this.EnumerationType == typeof(System.Enum))
					{
						return enum_value;
					}

					try
					{
						int i;
						string text = this.enhancedTextbox.Text ?? "";

						i = 0;
						foreach (SmartTextItem it in this.Items)
						{
							if (it.Value == text)
							{
								// Maps text to an enum value by position: with labels "x","y","z"
								// for an enum A,B,C, text "y" matches at i=1 and yields B.
								enum_value = (System.Enum)System.Enum.GetValues(this.EnumerationType).GetValue(i);
								break;
							}
							i++;
						}
					}
					catch (Exception)
					{
						this.enum_value = null;
					}
					return enum_value;
			}
			set
			{
				if (this.InvokeRequired)
				{
					lannevik.Threads.GenericInvoker.SetInvoke(this, "Value", (dynamic)value);
					return;
				}

				// Only enum-based Init fills indices; otherwise the assignment is ignored.
				if (this.indices != null)
				{
					try
					{
						int i;
						long val = lannevik.Transform.Enumeration.ToInt64((System.Enum)value);

						// The loop does not stop at a match, so if two enum members share a
						// number, the item at the last matching position wins.
						for (i = 0; i < indices.Length; i++)
						{
							if (indices[i] == val)
							{
								this.enhancedTextbox.Text = this.Items[i].Value;
							}
						}
						// Cached even when no index matched, and then the displayed text stays as
						// it was.
						this.enum_value = (Enum) value;
					}
					catch (Exception)
					{
						// A value that is not an Enum fails the cast and clears the cached value.
						this.enum_value = null;
					}
				}
			}
		}

		public virtual Type ValueType
		{
			get
			{
				return typeof(System.Enum);
			}
		}


		[Category("_lannevik")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[EditorBrowsable(EditorBrowsableState.Always)]
		[Browsable(true)]
		[Bindable(true)]
		[DefaultValue(AcceptReturnModes.OpenSelectBox)]
		public AcceptReturnModes AcceptReturn
		{
			get
			{
				return enhancedTextbox.AcceptReturnMode;
			}
			set
			{
				enhancedTextbox.AcceptReturnMode = value;
			}
		}


		[Category("_lannevik")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[EditorBrowsable(EditorBrowsableState.Always)]
		[Browsable(true)]
		[Bindable(true)]
		[DefaultValue(lannevik.Actuator.AcceptUpDownModes.AltUpDown)]
		public AcceptUpDownModes AcceptUpDownMode
		{
			get
			{
				return enhancedTextbox.AcceptUpDownMode;
			}
			set
			{
				enhancedTextbox.AcceptUpDownMode = value;
			}
		}


		/// <summary>
		/// Only the setter is overridden: the colour goes to the inner box, and any exception is
		/// swallowed.
		/// </summary>
		public override System.Drawing.Color BackColor
		{
			set
			{
				try
				{
					if (this.InvokeRequired)
					{
						lannevik.Threads.GenericInvoker.SetInvoke<System.Drawing.Color>(this, "BackColor", value);
						return;
					}
					this.enhancedTextbox.BackColor = value;
				}
				catch (Exception)
				{
				}
			}
		}

		[Category("_lannevik")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[EditorBrowsable(EditorBrowsableState.Always)]
		[Browsable(true)]
		[Bindable(true)]
		public bool EmptyAllowed {get;set;} = false;


		[Category("_lannevik")]
		[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
		[EditorBrowsable(EditorBrowsableState.Always)]
		[Browsable(true)]
		[Bindable(true)]
		[DefaultValue(0)]
		public int AdditionalSpace
		{
			get
			{
				return enhancedTextbox.AdditionalSpace;
			}
			set
			{
				enhancedTextbox.AdditionalSpace = value;
			}
		}

		/// <summary>
		/// Keeps the inner box the same size as this control.
		/// </summary>
		private void ComboTextBox_SizeChanged(object sender, System.EventArgs e)
		{
			this.enhancedTextbox.Size = this.Size;
		}
	}
}
