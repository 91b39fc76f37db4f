/*
 * Shows a row of tabs on a MenuStrip, one per enabled TabStripItem with separators between them,
 * and makes only the selected item's ControlHandle panel visible. Nothing is built until the first
 * runtime Paint sets loaded, calls Build and selects index 0. Selected then highlights the menu
 * item, swaps panels in ActivateSubControl and reports the index through the DefineCallWithIndex
 * callback. Keys reach TabStrip_KeyDown from the menu, from the parent form with KeyPreview on and
 * from each panel's PreviewKeyDown, giving Alt hotkeys and Ctrl+Tab cycling. Indexes are menu
 * indexes, in which tabs sit at even positions.
 */
using System.Runtime.CompilerServices;
using lannevik.Interface;
using System;
using System.Windows.Forms;
using System.Drawing;
using System.ComponentModel;
using System.ComponentModel.Design;

using lannevik.Basic.Colors;
using lannevik.Text;
using lannevik.Delegates;

namespace lannevik.Actuator
    {
    [Serializable()]
    [Designer("System.Windows.Forms.Design.ParentControlDesigner, System.Design", typeof(IDesigner))]
    public class TabStrip : UserControl
        {
        bool Designtime = LicenseManager.UsageMode == LicenseUsageMode.Designtime;
        bool Runtime = LicenseManager.UsageMode != LicenseUsageMode.Designtime;

        /// <summary>
        /// When true, Build puts the tab's position digit in front of each caption that has no
        /// ampersand and uses the digit as its hotkey.
        /// </summary>
        bool numbers_as_hotkeys = false;
        /// <summary>
        /// Whether Ctrl+Tab cycling works regardless of focus; see TabStrip_KeyDown.
        /// </summary>
        bool always_active;
        /// <summary>
        /// Single callback, called with the menu index after each selection.
        /// </summary>
        VoidIntDelegate CallWithIndex;
        TabStripItemCollection items;
        /// <summary>
        /// Set by the first runtime Paint; until then Build and the Selected setter do nothing.
        /// </summary>
        bool loaded;
        /// <summary>
        /// Set by TabStrip_KeyPreview and cleared by the next TabStrip_KeyDown call.
        /// </summary>
        bool key_previewed;


        /// <summary>
        /// Hotkey sign per enabled tab, in enabled-tab order; the constructor sizes it for 100
        /// tabs.
        /// </summary>
        string[] hotkey_sign;
        /// <summary>
        /// BackColor of the first built menu item, used to reset the previous selection and as the
        /// base of the highlight.
        /// </summary>
        Color default_back_color;
        /// <summary>
        /// Menu index of the selected tab, with separators counted.
        /// </summary>
        int selected;

        private System.Windows.Forms.MenuStrip menuStrip;


        ///////////////////////////////////////////////////////////////////////////////////////
        //
        //        FRAMEWORK FUNCTIONS
        //
        ///////////////////////////////////////////////////////////////////////////////////////
        #region FRAMEWORK FUNCTIONS
        /// <summary>
        /// Required designer variable.
        private System.ComponentModel.IContainer components = null;


        public TabStrip()
            {
            // This call is required by the Windows Form Designer.
            InitializeComponent();
            selected = 0;
            always_active = true;
            loaded = false;
            items = new TabStripItemCollection(this);
            hotkey_sign = new string[100];
            }


        protected override void Dispose(bool disposing)
            {
            if (disposing && (components != null))
                {
                components.Dispose();
                }
            base.Dispose(disposing);
            }


        #region design
        [Category("Design"),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Visible),
        DefaultValue(typeof(bool), "true")
        ]
        public bool AlwaysActive
            {
            get
                {
                // The constructor sets the field true, the declared default.
                return always_active;
                }
            set
                {
                always_active = value;
                }
            }

        [Category("Design"),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Visible),
        DefaultValue(typeof(bool), "false")
        ]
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

        [Category("Data"),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public TabStripItemCollection Items
            {
            get
                {
                return items;
                }
            // Replacing the collection does not rebuild the menu; Build reads it on the next
            // build.
            set
                {
                items = value;
                }
            }
        #endregion design


        #region Component Designer generated code
        /// <summary>Required method for Designer support - do not modify the contents of this method with the code editor.</summary>
        private void InitializeComponent()
            {
            this.menuStrip = new System.Windows.Forms.MenuStrip();
            this.SuspendLayout();
            // 
            // menuStrip
            // 
            this.menuStrip.Location = new System.Drawing.Point(0, 0);
            this.menuStrip.Name = "menuStrip";
            this.menuStrip.Padding = new System.Windows.Forms.Padding(0, 2, 0, 2);
            this.menuStrip.Size = new System.Drawing.Size(258, 24);
            this.menuStrip.TabIndex = 0;
            this.menuStrip.Text = "menuStrip";
            this.menuStrip.KeyDown += new System.Windows.Forms.KeyEventHandler(this.TabStrip_KeyDown);
            // 
            // TabStrip
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Controls.Add(this.menuStrip);
            this.Name = "TabStrip";
            this.Size = new System.Drawing.Size(258, 25);
            this.Paint += new System.Windows.Forms.PaintEventHandler(this.TabStrip_Paint);
            this.Resize += new System.EventHandler(this.TabStrip_Resize);
            this.ResumeLayout(false);
            this.PerformLayout();

            }
        #endregion Component Designer generated code
        #endregion FRAMEWORK FUNCTIONS


        ///////////////////////////////////////////////////////////////////////////////////////
        //
        //        CUSTOM FUNCTIONS
        //
        ///////////////////////////////////////////////////////////////////////////////////////
        #region CUSTOM FUNCTIONS


        private void TabStrip_Resize(object sender, EventArgs e)
            {
            this.Invalidate();
            }

        /// <summary>
        /// Clears every menu item, tabs and separators alike, then calls Build, which adds nothing
        /// at design time or before the first runtime Paint.
        /// </summary>
        internal void Rebuild()
            {
            menuStrip.Items.Clear();
            Build();
            }

        /// <summary>
        /// Adds a menu item for each enabled TabStripItem, with a separator before each one but the
        /// first, and records each tab's hotkey sign; disabled items get neither a menu item nor a
        /// hotkey slot. Three enabled tabs give menu indexes 0, 2 and 4, with separators at 1 and
        /// 3.
        /// </summary>
        internal void Build()
            {
            ToolStripMenuItem tab;
            bool need_separator = false;
            int item_cc = 0;
            ToolStripSeparator sep;
            int pos;


            if (Designtime) return;

             if (!loaded) return;

            foreach (TabStripItem it in items)
                {
                if (it.Enabled)
                    {
                    if (need_separator == true)
                        {
                        sep = new ToolStripSeparator();
                        menuStrip.Items.Add(sep);
                        sep.Visible = true;
                        }

                    tab = new ToolStripMenuItem(it.Text, it.Image,
                        new EventHandler(Clicked));
                    // Tag links the menu item back to its TabStripItem; ActivateSubControl matches
                    // panels through it.
                    tab.Tag = it;
                    tab.Name = it.Name;
                    tab.Enabled = it.Enabled;
                    tab.Visible = it.Enabled;
                    }
                else
                    continue;

                // An ampersand already in the caption marks the hotkey and is kept as written.
                pos = it.Text.IndexOf('&');

                // With no ampersand one is added in front, after the position digit when
                // NumbersAtHotkeys is on, so the sign sits right after index 0.
                if (pos == -1)
                    {
                    pos = 0;

                    if (numbers_as_hotkeys)
                        {
                        int language_number = item_cc + 1;

                        // Digits run from 1 to 9 and every later tab gets 0, so the tenth caption
                        // starts with "&0 ".
                        if (language_number > 9) language_number = 0;

                        tab.Text = "&" + language_number.ToString() + " " +  it.Text;
                        }
                    else
                        tab.Text = "&" + it.Text;
                    }

                // pos moves from the ampersand to the character after it; for "&Files" pos becomes
                // 1, where the F stands.
                pos++;

                // The sign is upper-cased so it can match KeyCode names such as "F", or a digit as
                // converted in TabStrip_KeyDown.
                this.hotkey_sign[item_cc] = Edit.Subtext(tab.Text, pos, 1).ToUpper();

                item_cc++;

                // Translation replaces the whole caption after the sign was taken, so the hotkey
                // still comes from the untranslated text; it needs a ParentForm, and the lookup
                // key is the form name and the item name in lower case, joined by a dot.
                if (it.UseLanguage)
                    tab.Text = lannevik.Framework.Language.Translate[this.ParentForm.Name.ToLower() + "." + it.Name.ToLower()];

                menuStrip.Items.Add(tab);

                // Keys pressed in a tab's panel are routed through TabStrip_KeyPreview; each Build
                // call subscribes the handler again.
                if (it.ControlHandle != null)
                    it.ControlHandle.PreviewKeyDown +=
                        new PreviewKeyDownEventHandler(this.TabStrip_KeyPreview);

                need_separator = true;
                }

            // With no enabled tabs the menu stays empty and default_back_color keeps its previous
            // value.
            if (menuStrip.Items.Count == 0) return;

            default_back_color = menuStrip.Items[0].BackColor;
            }


        /// <summary>
        /// A click selects by menu index, which counts separators.
        /// </summary>
        private void Clicked(object obj, EventArgs e)
            {
            if (Designtime) return;

            ToolStripMenuItem tsi = (ToolStripMenuItem)obj;

            Selected = menuStrip.Items.IndexOf(tsi);
            }


        /// <summary>
        /// The first runtime paint sets loaded before calling Build, because Build returns while
        /// loaded is false.
        /// </summary>
        private void TabStrip_Paint(object sender, PaintEventArgs e)
            {
            if (Runtime && !loaded)
                {
                loaded = true;

                Build();

                // KeyPreview lets the form pass keys to TabStrip_KeyDown first; without a parent
                // form the NullReferenceException is swallowed and this hookup is never retried,
                // since loaded is already true.
                try
                    {
                    this.ParentForm.KeyPreview = true;
                    this.ParentForm.KeyDown +=
                        new KeyEventHandler(this.TabStrip_KeyDown);
                    }
                catch (Exception)
                    {
                    }

                // Highlights the first tab and shows its panel; with no tabs the setter returns at
                // once.
                Selected = 0;
                }
            }

        public int Selected
            {
            get
                {
                return selected;
                }
            // Ignored at design time and before loading. value should be a tab's menu index: an
            // index at or past Count is ignored, and a separator's index matches no panel, so all
            // panels get hidden.
            set
                {
                if (Runtime && loaded)
                    {
                    if (value >= menuStrip.Items.Count) return;

                    // The old highlight is reset before selected moves; setting the same index
                    // resets and relights it.
                    menuStrip.Items[selected].BackColor = default_back_color;
                    menuStrip.Items[value].BackColor =
                        ColorAction.Lighting(default_back_color, 0.9f);

                    selected = value;

                    // loaded is true here, so the new panel also gets focus.
                    ActivateSubControl(loaded);
                    }
                }
            }


        /// <summary>
        /// Shows and focuses the selected tab's panel in a first pass and hides all the others in a
        /// second, so the new panel is visible before the old one hides; it then passes the menu
        /// index to CallWithIndex.
        /// </summary>
        private void ActivateSubControl(bool Focus)
            {
            bool is_show;

            foreach (TabStripItem tsi in items)
                {
                if (tsi.ControlHandle != null)
                    {
                    is_show = (tsi ==
                        (TabStripItem)menuStrip.Items[selected].Tag);

                    if (is_show)
                        tsi.ControlHandle.Visible = is_show;

                    if (Focus & is_show)
                        tsi.ControlHandle.Focus();
                    }
                }

            foreach (TabStripItem tsi in items)
                {
                if (tsi.ControlHandle != null)
                    {
                    is_show = (tsi ==
                        (TabStripItem)menuStrip.Items[selected].Tag);

                    if (!is_show)
                        tsi.ControlHandle.Visible = is_show;
                    }
                }

            if (CallWithIndex != null)
                CallWithIndex(selected);
            }


        /// <summary>
        /// True when any tab's panel has focus; focus on the strip itself does not count.
        /// </summary>
        public override bool Focused
            {
            get
                {
                bool focus = false;

                foreach (TabStripItem tsi in items)
                    {
                    if (tsi.ControlHandle != null)
                        focus |= tsi.ControlHandle.Focused;
                    }

                return focus;
                }
            }


        /// <summary>
        /// Sets key_previewed and forwards the key; the forwarded call only clears the flag and
        /// marks its local copy as handled, leaving hotkey handling to KeyDown calls from the form
        /// or the menu.
        /// </summary>
        private void TabStrip_KeyPreview(object sender,
            PreviewKeyDownEventArgs e)
            {
            key_previewed = true;
            KeyEventArgs k = new KeyEventArgs(e.KeyData);
            TabStrip_KeyDown(null, k);
            }

        private void TabStrip_KeyDown(object sender, KeyEventArgs e)
            {
            if (key_previewed)
                {
                key_previewed = false;

                e.Handled = true;
                }
            else
                {
                int i;
                string key;

                // With Alt alone, the key name, or the bare digit for D0 to D9, is compared with
                // each tab's hotkey sign.
                if (e.Alt && (!e.Control) && (!e.Shift))
                    {
                    key = e.KeyCode.ToString();

                    if (e.KeyCode >= Keys.D0 && e.KeyCode <= Keys.D9)
                        key = (e.KeyCode - Keys.D0).ToString();

                    // hotkey_sign is indexed by enabled-tab count, and enabled tab i sits at menu
                    // index 2 * i, after the separators.
                    for (i = 0; i < (menuStrip.Items.Count + 1) / 2; i++)
                        {
                        if (hotkey_sign[i] == key)
                            {
                            foreach (ToolStripItem per in menuStrip.Items)
                                {
                                // The loop locates the menu item at i * 2, and that index becomes
                                // Selected.
                                if (per == menuStrip.Items[i * 2])
                                    {
                                    e.Handled = true;
                                    e.SuppressKeyPress = true;

                                    Selected = menuStrip.Items.IndexOf(per);

                                    return;
                                    }
                                }
                            }
                        }
                    }

                // When AlwaysActive is true, Ctrl+Tab works whatever has focus. Otherwise it works
                // only while a panel has focus.
                if (((!always_active) && (Focused)) || (always_active))
                    {
                    // Prefetch Ctrl-tab
                    if ((!e.Alt) && (e.Control) && (!e.Shift))
                        {
                        // This means tab forward
                        if (e.KeyCode == Keys.Tab)
                            {
                            // Forward adds 2 to skip the separator and wraps to the first tab:
                            // with tabs at 0, 2 and 4, going forward from 4 gives 6, which is past
                            // Count 5, so 0.
                            i = selected + 2;

                            if (i >= menuStrip.Items.Count)
                                {
                                i = 0;
                                }

                            Selected = i;

                            e.Handled = true;
                            e.SuppressKeyPress = true;

                            return;
                            }
                        }
                    // Prefetch Ctrl-Shift-tab
                    else if ((!e.Alt) && (e.Control) && (e.Shift))
                        {
                        // This means tab backward
                        if (e.KeyCode == Keys.Tab)
                            {
                            // Backward subtracts 2 and wraps to Count - 1, which is the last tab,
                            // because separators are only added before tabs; from 0 with three
                            // tabs that is 4.
                            i = selected - 2;

                            if (i < 0)
                                {
                                i = menuStrip.Items.Count - 1;
                                }

                            Selected = i;

                            e.Handled = true;
                            e.SuppressKeyPress = true;
                            }
                        }
                    }
                }
            }


        /// <summary>
        /// Replaces any earlier callback; passing null stops the notifications.
        /// </summary>
        public void DefineCallWithIndex(VoidIntDelegate CallbackFkt)
            {
            this.CallWithIndex = CallbackFkt;
            }
        #endregion CUSTOM FUNCTIONS
        }
    }
