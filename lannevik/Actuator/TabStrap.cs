/*
 * Turns a list of tab items into a row of entries on a MenuStrip and shows only the control of the
 * selected tab, hiding the others. Each item becomes a menu entry, with a separator before every
 * entry after the first, so every selection index here is a menu-strip index: twice the item
 * index. This applies to Selected and to the value passed to the callback. Nothing is built until
 * the first Paint sets loaded; that paint builds the entries, hooks Alt hotkeys and Ctrl+Tab
 * cycling on the parent form, and activates the selected tab. When SwichStraps is on, the selected
 * tab's own MenuStrip and ToolStrip are merged into the window's strips found at Load, and that
 * merge is reverted on the next activation.
 */
using lannevik.Framework;
using lannevik.Types;
using System;
using System.Collections;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Windows.Forms;
using System.Drawing;
using lannevik.Basic.Colors;
using lannevik.Dialog;

namespace lannevik.Actuator
{
	[Serializable]
	[Designer("System.Windows.Forms.Design.ParentControlDesigner, System.Design", typeof(IDesigner))]
	public partial class TabStrap : UserControl
	{
		/// <summary>
		/// Optional callback run at the end of every activation with the selected menu-strip index,
		/// e.g. 4 for the third tab.
		/// </summary>
		Action<int> CallWithIndex = null;
		public TabStrap()
		{
			InitializeComponent();
			items = new TabStripItemCollection(this);
			// One hotkey sign per enabled tab, in menu order; Build fills it through a counter of
			// enabled tabs, so at most 100 enabled tabs fit.
			hotkey_sign = new string[100];
		}
		TabStripItemCollection items;
		bool loaded = false;
		/// <summary>
		/// Set by the preview handler; the next KeyDown call clears it and only marks the event
		/// handled.
		/// </summary>
		bool key_previewed = false;
		string[] hotkey_sign;
		/// <summary>
		/// Stored inverted by the AlwaysActive property; true here lets the Ctrl+Tab keys work
		/// without focus in any tab control.
		/// </summary>
		bool always_active = true;
		bool numbers_as_hotkeys = false;
		/// <summary>
		/// Back colour of the first menu entry, captured by Build and used both to reset the old
		/// tab and to derive the highlight.
		/// </summary>
		Color default_back_color;
		/// <summary>
		/// Menu-strip index of the selected tab, not the item index.
		/// </summary>
		int selected = 0;

		/// <summary>
		/// The window's strips found at Load are the merge targets; the used_ fields hold the
		/// selected tab's strips currently merged into them.
		/// </summary>
		MenuStrip main_menu = null;
		MenuStrip used_menu = null;
		ToolStrip main_tool_strip = null;
		ToolStrip used_tool_strip = null;

		/// <summary>
		/// Runs before the first Paint, so the window strips are known when the first activation
		/// merges.
		/// </summary>
		private void TabStrap_Load(object sender, EventArgs e)
		{
			if (Setting.Designtime) return; //Do not run this code when in Designer-Mode

			// A plain ToolStrip match becomes null through the ToolStrap cast, which leaves
			// tool-strip merging off.
			main_tool_strip = GetToolStrap(this.ParentForm.Controls) as ToolStrap;

			main_menu = GetMenuStrap(this.ParentForm.Controls);
			if (main_menu != null)
			{
				main_menu.AllowMerge = true;
			}
		}

		private void TabStrip_Resize(object sender, EventArgs e)
		{
			Invalidate();
		}

		/// <summary>
		/// Called by the collection on Remove and Insert; before the first paint only the clearing
		/// happens, because Build returns until loaded is set.
		/// </summary>
		internal void Rebuild()
		{
			menuStrip.Items.Clear();
			Build();
		}

		/// <summary>
		/// The item at index k sits at menu index 2k, disabled items included; a disabled item's
		/// entry and the separator before it are hidden.
		/// </summary>
		internal void Build()
		{
			if (Setting.Designtime) return; //Do not run this code when in Designer-Mode

			if (!loaded)
			{
				return;
			}
			ToolStripMenuItem tsmi;
			ToolStripSeparator tss;
			bool seperate = false;
			int menu_num = 0;
			foreach (TabStripItem item in items)
			{

				if (seperate)
				{
					tss = new ToolStripSeparator();
					menuStrip.Items.Add(tss);

					tss.Visible = item.Enabled;
				}

				tsmi = new ToolStripMenuItem(item.Text, item.Image, Clicked);
				tsmi.Tag = item;
				tsmi.Name = item.Name;
				tsmi.Enabled = item.Enabled;
				tsmi.Visible = item.Enabled;
				if (item.Enabled)
				{
					// The hotkey is the character after the first '&'. Without one, '&' is put in
					// front: 'Files' becomes '&Files' with sign 'F', or '&1 Files' with sign '1'
					// when numbering is on.
					int x = item.Text.IndexOf('&');
					if (x == -1)
					{
						x = 0;
						if (numbers_as_hotkeys)
						{
							// Enabled tabs are numbered 1 to 9; the tenth and every later one get
							// 0.
							int ino = menu_num + 1;
							if (ino > 9) ino = 0; //Reset!!!
							tsmi.Text = "&" + ino + " " + item.Text;
						}
						else
						{
							tsmi.Text = "&" + item.Text;
						}
					}
					x++;
					hotkey_sign[menu_num] = tsmi.Text.Subtext(x, 1).ToUpper();
					menu_num++;
					// Translation runs after the sign is taken, so the hotkey comes from the
					// untranslated text; the key is the form name and the item name, lowercased
					// and joined by a dot.
					if (item.UseLanguage)
					{
						tsmi.Text = Language.Translate[ParentForm.Name.ToLower() + "." + item.Name.ToLower()];
					}
				}

				menuStrip.Items.Add(tsmi);

				if (item.ControlHandle != null)
				{
					item.ControlHandle.PreviewKeyDown += TabStrip_KeyPreview;
				}
				seperate = true;
			}
			if (menuStrip.Items.Count == 0) return;

			// Selects the first enabled tab, replacing any value set before loading; with none
			// enabled, selected and the saved colour stay as they were.
			int i = 0;
			for (; i < menuStrip.Items.Count; i += 2)
			{
				if (menuStrip.Items[i].Enabled)
				{
					default_back_color = menuStrip.Items[0].BackColor;
					selected = i;
					return;
				}
			}
		}

		/// <summary>
		/// Clicking another tab selects it and raises SelectionChanged; clicking the selected tab
		/// only re-activates and focuses its control.
		/// </summary>
		private void Clicked(Object obj, EventArgs e)
		{
			if (Setting.Designtime) return; //Do not run this code when in Designer-Mode

			int i = menuStrip.Items.IndexOf((ToolStripMenuItem)obj);
			if (selected != i)
			{
				Selected = i;
				SelectionChanged?.Invoke(this, new EventArgs()); //Trow the event
			}
			else
			{
				ActivateSubControl(loaded);
			}
		}

		private void TabStrip_Paint(object sender, PaintEventArgs e)
		{
			// Only the first paint proceeds; loaded is set before Build, because Build returns
			// while it is false.
			if (Setting.Designtime || loaded) return; //Do not run this code when in Designer-Mode

			loaded = true;
			Build();

			//Check if hotkeys are useable:
			try
			{
				// KeyPreview lets the form see keys before its child controls; when ParentForm is
				// null this throws and hotkeys stay unhooked.
				ParentForm.KeyPreview = true;
				ParentForm.KeyDown += TabStrip_KeyDown;
			}
			catch (Exception)
			{
				//Hotkeys arent useable so do not attach the HandlerFunction
			}

			// Applies the highlight for the index chosen by Build, then shows that tab's control
			// without focusing it.
			Selected = selected;
			ActivateSubControl(false);
		}

		/// <summary>
		/// Menu-strip index of the selected tab. After loading, setting it moves the highlight and
		/// activates the tab but does not raise SelectionChanged; before loading only the number is
		/// stored.
		/// </summary>
		[System.ComponentModel.DefaultValue(typeof(int), "0")]
		public int Selected
		{
			get
			{
				return selected;
			}
			set
			{
				if (Setting.Designtime || !loaded)
				{
					selected = value;
					return; //Do not run this code when in Designer-Mode
				}
				try
				{
					int f = value;
					// An index outside the menu throws on the next line and is swallowed; the old
					// highlight has already been reset by then, and selected stays unchanged.
					menuStrip.Items[selected].BackColor = default_back_color;
					menuStrip.Items[f].BackColor = ColorAction.Lighting(default_back_color, 0.9f);
					selected = f;
					ActivateSubControl(loaded);
				}
				catch (Exception)
				{ }
			}
		}

		/// <summary>
		/// Returns the first direct child whose type name, as reduced by SplitOnceRight, equals
		/// MenuStrip, or null; nested controls are not searched.
		/// </summary>
		MenuStrip GetMenuStrap(Control.ControlCollection PanelCtrl)
		{
			foreach (Control ctrl in PanelCtrl)
			{
				string split = ctrl.GetType().ToString().SplitOnceRight(".", false, false);
				if (split == "MenuStrip")
				{
					return ctrl as MenuStrip;
				}
			}
			return null;
		}
		/// <summary>
		/// Same search as GetMenuStrap, but also accepts the ToolStrap name.
		/// </summary>
		ToolStrip GetToolStrap(Control.ControlCollection PanelCtrl)
		{
			foreach (Control ctrl in PanelCtrl)
			{
				string split = ctrl.GetType().ToString().SplitOnceRight(".", false, false);
				if (split == "ToolStrip" || split == "ToolStrap")
				{
					return ctrl as ToolStrip;
				}
			}
			return null;
		}

		/// <summary> Activate/Focus the sub_control and disable the others </summary>
		/// <param name="Focus"> Focus sub_control or not (boolean) </param>
		void ActivateSubControl(bool Focus)
		{
			if (Setting.Designtime) return; //Do not run this code when in Designer-Mode

			// Moves the previous tab's merged items back, so the window strips hold only their own
			// items again. A window menu or ToolStrap that was not found at Load is skipped.
			if (SwichStraps)
			{
				if (used_tool_strip != null)
				{
					ToolStripManager.RevertMerge(main_tool_strip, used_tool_strip);
				}
				if (used_menu != null)
				{
					ToolStripManager.RevertMerge(main_menu, used_menu);
				}

				used_tool_strip = null;
				used_menu = null;
			}

			// Only an enabled tab's control is ever made visible. When SwichStraps is set, the
			// selected tab's strips are merged and the child strips are hidden, so their items
			// appear only inside the window strips.
			foreach (TabStripItem item in items)
			{
				if (item.Enabled)
				{
					//Get a reference to the control of the item
					Control ctrl = item.ControlHandle;

					if (ctrl != null)
					{
						//Check if the item and the selected item match
						bool item_selected = (item == (TabStripItem)(menuStrip.Items[selected].Tag));
						//Show the TabStrip-Item only when it is selected

						if (item_selected)
						{
							ctrl.Visible = item_selected;
							if (Focus)
							{
								ctrl.Focus();
							}

							if (SwichStraps)
							{
								used_tool_strip = main_tool_strip != null ? GetToolStrap(ctrl.Controls) : null;
								if (used_tool_strip != null)
								{
									used_tool_strip.Visible = false; //Dont show the merged ToolStrip!!!
									ToolStripManager.Merge(used_tool_strip, main_tool_strip);
								}

								used_menu = main_menu != null ? GetMenuStrap(ctrl.Controls) : null;
								if (used_menu != null)
								{
									used_menu.Visible = false; //Dont show the merged MenuStrip!!!
									Strip.AutoDisable(used_menu, true);
									ToolStripManager.Merge(used_menu, main_menu);
									Strip.AutoDisable(main_menu, true);
								}
							}
						}
					}
				}
			}
			// Hides the control of every other tab, enabled or not, and hides its menu, passing
			// false to AutoDisable.
			foreach (TabStripItem item in items)
			{
				Control ctrl = item.ControlHandle;
				if (ctrl != null)
				{
					//Check if the item and the selected item match
					bool item_selected = (item == (TabStripItem)(menuStrip.Items[selected].Tag));
					//Show the TabStrip-Item only when it is selected
					if (!item_selected)
					{
						item.ControlHandle.Visible = false;
						MenuStrip menustrip_item = GetMenuStrap(ctrl.Controls);
						if (menustrip_item != null)
						{
							menustrip_item.Visible = false;
							Strip.AutoDisable(menustrip_item, false);
						}
					}
				}
			}
			if (CallWithIndex != null) CallWithIndex(selected);
		}

		/// <summary>
		/// True when any tab's control has focus; the tab-cycling keys use it when AlwaysActive is
		/// set.
		/// </summary>
		public override bool Focused
		{
			get
			{
				bool ret = false;
				foreach (TabStripItem item in items)
				{
					if (item.ControlHandle != null)
					{
						ret |= item.ControlHandle.Focused;
					}
				}
				return ret;
			}
		}

		private void TabStrip_KeyPreview(object sender, PreviewKeyDownEventArgs e)
		{
			key_previewed = true;
			KeyEventArgs ea = new KeyEventArgs(e.KeyData);
			TabStrip_KeyDown(null, ea);
		}
		/// <summary>
		/// Receives keys from the form and the menu strip. Alt alone picks a tab by its sign;
		/// Ctrl+Tab and Ctrl+Shift+Tab step to the next or previous tab and wrap around.
		/// </summary>
		private void TabStrip_KeyDown(object sender, KeyEventArgs e)
		{
			if (key_previewed)
			{
				key_previewed = false;
				e.Handled = true;
				return;
			}
			int i;
			if (e.Alt && !e.Control && !e.Shift) //Hotkeys
			{
				string str_end = e.KeyCode.ToString();
				// Digit keys are named D0 to D9, so D1 becomes "1" to match numbered signs; keypad
				// digits do not match.
				if (str_end.Length == 2 && str_end[0] == 'D' && char.IsDigit(str_end[1])) str_end = str_end.Substring(1);
				int k = 0;
				// k counts enabled tabs in the order Build filled hotkey_sign. With tabs A,
				// disabled B and C at menu indices 0, 2 and 4, index 0 moves k to 1, index 2 is
				// skipped, and index 4 compares slot 1, hits, and finds items[4 / 2], which is C.
				for (i = 0; i < menuStrip.Items.Count; i += 2)
				{
					if (!menuStrip.Items[i].Enabled) continue;
					if (hotkey_sign[k++] == str_end)
					{
						foreach (ToolStripItem myitem in menuStrip.Items)
						{
							if ((TabStripItem)myitem.Tag == items[i / 2])
							{
								e.Handled = true;
								e.SuppressKeyPress = true;
								int pos = menuStrip.Items.IndexOf(myitem);
								if (selected != pos)
								{
									Selected = pos;
									SelectionChanged?.Invoke(this, new EventArgs());

								}
								else
								{
									ActivateSubControl(loaded);
								}
								return;
							}
						}
					}
				}
			}

			// Equivalent to always_active || Focused.
			if ((!always_active && Focused) || always_active)
			{
				if (!e.Alt && e.Control && !e.Shift && e.KeyCode == Keys.Tab) //Next
				{
					// Steps two menu entries without checking Enabled; with three tabs (Count 5),
					// index 4 wraps to 0.
					i = selected + 2;
					if (i >= menuStrip.Items.Count)
					{
						i = 0;
					}
					Selected = i;
					e.Handled = true;
					e.SuppressKeyPress = true;
					SelectionChanged?.Invoke(this, new EventArgs());
					return;
				}
				if (!e.Alt && e.Control && e.Shift && e.KeyCode == Keys.Tab) //Back
				{
					// With three tabs, index 0 goes to -2 and wraps to Count - 1 = 4, the last
					// tab, since the menu always ends with an entry.
					i = selected - 2;
					if (i < 0)
					{
						i = menuStrip.Items.Count - 1;
					}
					Selected = i;
					e.Handled = true;
					e.SuppressKeyPress = true;
					SelectionChanged?.Invoke(this, new EventArgs());
					return;
				}
			}
		}

		public void DefineCallWithIndex(Action<int> CallbackFkt)
		{
			CallWithIndex = CallbackFkt;
		}

		/// <summary>
		/// Inverted against the field: setting true stores false, so the Ctrl+Tab keys then act
		/// only while a tab control has focus.
		/// </summary>
		[Category("_lannevik"), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible), EditorBrowsable(EditorBrowsableState.Always), Browsable(true), Bindable(true), DefaultValue(typeof(bool), "true")]
		public bool AlwaysActive
		{
			get
			{
				return !always_active;
			}
			set
			{
				always_active = !value;
			}
		}
		/// <summary>
		/// Numbering applies only to items without '&amp;', and only at the next Build.
		/// </summary>
		[Category("_lannevik"), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible), EditorBrowsable(EditorBrowsableState.Always), Browsable(true), Bindable(true), DefaultValue(typeof(bool), "false")]
		public bool NumbersAtHotkeys
		{
			get
			{
				return numbers_as_hotkeys;
			}
			set
			{
				numbers_as_hotkeys = value;
			}
		}

		[Category("_lannevik"), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible), EditorBrowsable(EditorBrowsableState.Always), Browsable(true), Bindable(true), DefaultValue(null)]
		public TabStripItemCollection Items
		{
			get
			{
				return items;
			}

			// Replacing the collection does not rebuild the menu.
			set
			{
				items = value;
			}
		}
		/// <summary>
		/// Raised by clicks and hotkeys, not by setting Selected.
		/// </summary>
		[Category("_lannevik"), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible), EditorBrowsable(EditorBrowsableState.Always), Browsable(true), Bindable(true), DefaultValue(null)]
		public event EventHandler SelectionChanged;

		/// <summary>
		/// When true, the selected tab's own MenuStrip and ToolStrip are merged into the window's.
		/// </summary>
		[Category("_lannevik"), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible), EditorBrowsable(EditorBrowsableState.Always), Browsable(true), Bindable(true), DefaultValue(typeof(bool), "false")]
		public bool SwichStraps { get; set; }
	}

	/// <summary>
	/// One tab: Text is the label, Name names the menu entry and forms the translation key, and
	/// ControlHandle is shown while the tab is selected. A disabled item gets a hidden entry and no
	/// hotkey.
	/// </summary>
	public class TabStripItem
	{
		private string item_name;
		private string item_text;
		private System.Drawing.Bitmap image;
		private System.Windows.Forms.Control control;
		private bool use_language;

		public TabStripItem()
		{
			Enabled = true;
			UseLanguage = false;
		}

		public TabStripItem(string Name, string Text, System.Drawing.Bitmap Image, bool UseLanguage, System.Windows.Forms.Control Control)
		{
			this.item_name = Name;
			this.item_text = Text;
			this.image = Image;
			this.Enabled = true;
			this.UseLanguage = UseLanguage;
			this.control = Control;
		}

		[Category("_lannevik"), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible), EditorBrowsable(EditorBrowsableState.Always), Browsable(true), Bindable(true), DefaultValue(typeof(Control), "null")]
		public System.Windows.Forms.Control ControlHandle
		{
			get
			{
				return control;
			}
			set
			{
				control = value;
			}
		}
		[Category("_lannevik"), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible), EditorBrowsable(EditorBrowsableState.Always), Browsable(true), Bindable(true), DefaultValue(typeof(bool), "true")]
		public bool Enabled { get; set; }

		[Category("_lannevik"), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible), EditorBrowsable(EditorBrowsableState.Always), Browsable(true), Bindable(true), DefaultValue(null)]
		public string Name
		{
			get
			{
				return item_name;
			}
			set
			{
				item_name = value;
			}
		}
		[Category("_lannevik"), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible), EditorBrowsable(EditorBrowsableState.Always), Browsable(true), Bindable(true), DefaultValue(typeof(bool), "false")]
		public bool UseLanguage
		{
			get
			{
				return use_language;
			}
			set
			{
				use_language = value;
			}
		}
		[Category("_lannevik"), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible), EditorBrowsable(EditorBrowsableState.Always), Browsable(true), Bindable(true), DefaultValue(null)]
		public string Text
		{
			get
			{
				return item_text;
			}
			set
			{
				item_text = value;
			}
		}
		[Category("_lannevik"), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible), EditorBrowsable(EditorBrowsableState.Always), Browsable(true), Bindable(true), DefaultValue(null)]
		public System.Drawing.Bitmap Image
		{
			get
			{
				return image;
			}
			set
			{
				image = value;
			}
		}
	}
	
/// <summary>
/// Holds the tabs of one TabStrap; Remove and Insert rebuild the menu but Add does not, so added
/// items show only at the next Build.
/// </summary>
public class TabStripItemCollection : System.Collections.CollectionBase
{
	private TabStrap owner;

	/// <summary>
	/// The owner must be a TabStrap; any other control fails the cast.
	/// </summary>
	public TabStripItemCollection(System.Windows.Forms.Control Owner)
	{
		this.owner = (TabStrap)Owner;
	}


	public TabStripItem this[int Index]
	{
		get
		{
			return (TabStripItem)base.List[Index];
		}
	}

	public bool Contains(TabStripItem item)
	{
		return base.List.Contains(item);
	}

	public int Add(TabStripItem item)
	{
		return base.List.Add(item);
	}

	public void Remove(TabStripItem item)
	{
		base.List.Remove(item);
		owner.Rebuild();
	}

	public void Insert(int index, TabStripItem item)
	{
		base.List.Insert(index, item);
		owner.Rebuild();
	}

	public int IndexOf(TabStripItem item)
	{
		return base.List.IndexOf(item);
	}
}
}
