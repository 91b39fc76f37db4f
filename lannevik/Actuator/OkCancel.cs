/*
 * Shows a bottom-docked row of dialog buttons in a menu strip and turns clicks and Enter, Escape
 * and help keys into a Click event, a Choosen event and, when CloseFormOn asks for it, closing the
 * containing form. Style decides which buttons are visible and DetailsEnabled which are enabled.
 * Both setters, the font handler and parent resizes call ResizeThis, which recomputes width,
 * visibility and centering. At runtime no layout happens until the first paint of the strip hooks
 * the parent form's key and size events and sets loaded. Closing sets the form's DialogResult,
 * then goes through CloseParentFormAsync.
 */
using System;
using System.Drawing;
using System.ComponentModel;
using System.Windows.Forms;
using lannevik.Threads;
using lannevik.Framework;
using lannevik.Dialog;


namespace lannevik.Actuator
{
	#region Types
	[Serializable]
    [Designer("System.Windows.Forms.Design.ParentControlDesigner, System.Design", typeof(System.ComponentModel.Design.IDesigner))]
    public partial class OkCancel : UserControl
    {
        /// <summary>
        /// Re-entry counter for ResizeThis; it is raised for one layout pass, and nested calls
        /// return at once.
        /// </summary>
        int in_event;
        /// <summary>
        /// Bit flags of the buttons shown; written through Style.
        /// </summary>
        OkClickStyles style;
        /// <summary>
        /// Bit flags of the buttons that may act; a click handler whose bit is missing here returns
        /// without raising anything.
        /// </summary>
        OkClickStyles details_enabled;
        /// <summary>
        /// Set once Menu_Paint has hooked the parent form's handlers; until then ResizeThis does
        /// nothing at runtime.
        /// </summary>
        bool loaded;

        /// <summary>
        /// Measurements of the containing form, rebuilt on every layout pass.
        /// </summary>
        FormInfo owner_form_info;

        /// <summary>
        /// Flags of the buttons whose click also sets the form's DialogResult and closes the form.
        /// </summary>
        [Category("_lannevik")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [DefaultValue(typeof(OkClickStyles), "OkClickStyles.OkCancel")]
        public OkClickStyles CloseFormOn { get; set; } = OkClickStyles.OkCancel;

        /// <summary>
        /// Other name of CloseFormOn.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public OkClickStyles CloseForm { get => CloseFormOn; set => CloseFormOn = value; }

        /// <summary>
        /// When true, Enter pressed anywhere in the form activates the primary button of the
        /// current style.
        /// </summary>
        [Category("_lannevik")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [DefaultValue(typeof(bool), "true")]
        public bool AccectReturn { get; set; } = true;

        /// <summary>
        /// When true, Escape activates the cancelling button of the current style.
        /// </summary>
        [Category("_lannevik")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [DefaultValue(typeof(bool), "true")]
        public bool AccectEscape { get; set; } = true;

        public OkCancel()
            : base()
        {
            InitializeComponent();

            loaded = false;

            TabIndex = 1024;
            Dock = DockStyle.Bottom;

            // Both setters call ResizeThis, which returns early here: at runtime loaded is still
            // false, and otherwise no form is found yet.
            Style = OkClickStyles.OkCancel;
            // All buttons start enabled, so Style alone decides what the user can press.
            DetailsEnabled = OkClickStyles.All;
        }

        private void OkCancel_FontChanged(object sender, EventArgs e)
        {
            // Each item gets a new font of its own family at the control's font size; the cast
            // holds because the strip contains only menu items.
            foreach (ToolStripMenuItem i in MenuStrap.Items)
            {
                i.Font = new Font(i.Font.FontFamily, Font.Size);
            }
            // Item widths change with the font, so the centering margin must be recomputed.
            ResizeThis();
        }

        private void SetDialogResult()
        {
        }

        /// <summary>
        /// Raised by each button with an OkClickEventArgs carrying that button's DialogResult; for
        /// key presses the sender is whatever raised the key event.
        /// </summary>
        public event EventHandler Click;

        private void MenuOk_Click(object sender, EventArgs e)
        {
            // Requires the Ok bit in both Style and DetailsEnabled, so Enter cannot fire a hidden
            // Ok.
            if ((style & OkClickStyles.Ok) != OkClickStyles.Ok || (details_enabled & OkClickStyles.Ok) != OkClickStyles.Ok)
                return;

            if (Click != null)
                Click(sender, new OkClickEventArgs(DialogResult.OK));

            // Ok and Save raise Choosen before the close is queued; the other buttons queue the
            // close first.
            if (Choosen != null)
                Choosen(OkCancelResults.Ok);

            // The form's DialogResult is set through dynamic binding before the close is
            // scheduled, so the value is in place when the form closes.
            if ((CloseFormOn & OkClickStyles.Ok) == OkClickStyles.Ok)
            {
                (this.FindForm() as dynamic).DialogResult = DialogResult.OK;
                CloseParentFormAsync();
            }
        }

        private void MenuCancel_Click(object sender, EventArgs e)
        {
            // Only DetailsEnabled is checked here, not Style.
            if ((details_enabled & OkClickStyles.Cancel) != OkClickStyles.Cancel)
                return;

            if (Click != null)
                Click(sender, new OkClickEventArgs(DialogResult.Cancel));

            if ((CloseFormOn & OkClickStyles.Cancel) == OkClickStyles.Cancel)
            {
                (this.ParentForm as dynamic).DialogResult = DialogResult.Cancel;
                CloseParentFormAsync();
            }

            if (Choosen != null)
                Choosen(OkCancelResults.Cancel);
        }

        private void MenuHelp_Click(object sender, EventArgs e)
        {
            if ((style & OkClickStyles.Help) != OkClickStyles.Help || (details_enabled & OkClickStyles.Help) != OkClickStyles.Help)
                return;

            // Help reports DialogResult.None to Click, but sets the form's result to Ignore and
            // raises Choosen with Ignore.
            if (Click != null)
                Click(sender, new OkClickEventArgs(DialogResult.None));

            if ((CloseFormOn & OkClickStyles.Help) == OkClickStyles.Help)
            {
                (this.ParentForm as dynamic).DialogResult = DialogResult.Ignore;
                CloseParentFormAsync();
            }

            if (Choosen != null)
                Choosen(OkCancelResults.Ignore);
        }

        private void MenuSave_Click(object sender, EventArgs e)
        {
            // No enabled or visible check: Save reports OK to Click and Yes to Choosen, and closes
            // only if CloseFormOn includes Save.
            if (Click != null)
                Click(sender, new OkClickEventArgs(DialogResult.OK));

            if (Choosen != null)
                Choosen(OkCancelResults.Yes);

            if ((CloseFormOn & OkClickStyles.Save) == OkClickStyles.Save)
            {
                (this.ParentForm as dynamic).DialogResult = DialogResult.OK;
                CloseParentFormAsync();
            }
        }

        private void MenuIgnore_Click(object sender, EventArgs e)
        {
            // Ignore, Abort, Yes and No share one pattern: a DetailsEnabled gate, Click with the
            // matching DialogResult, an optional close, then Choosen.
            if ((details_enabled & OkClickStyles.Ignore) != OkClickStyles.Ignore)
                return;

            if (Click != null)
                Click(sender, new OkClickEventArgs(DialogResult.Ignore));

            if ((CloseFormOn & OkClickStyles.Ignore) == OkClickStyles.Ignore)
            {
                (this.ParentForm as dynamic).DialogResult = DialogResult.Ignore;
                CloseParentFormAsync();
            }

            if (Choosen != null)
                Choosen(OkCancelResults.Ignore);
        }

        private void MenuAbort_Click(object sender, EventArgs e)
        {
            if ((details_enabled & OkClickStyles.Abort) != OkClickStyles.Abort)
                return;

            if (Click != null)
                Click(sender, new OkClickEventArgs(DialogResult.Abort));

            if ((CloseFormOn & OkClickStyles.Abort) == OkClickStyles.Abort)
            {
                (this.ParentForm as dynamic).DialogResult = DialogResult.Abort;
                CloseParentFormAsync();
            }

            if (Choosen != null)
                Choosen(OkCancelResults.Abort);
        }

        private void MenuYes_Click(object sender, EventArgs e)
        {
            if ((details_enabled & OkClickStyles.Yes) != OkClickStyles.Yes)
                return;

            if (Click != null)
                Click(sender, new OkClickEventArgs(DialogResult.Yes));

            if ((CloseFormOn & OkClickStyles.Yes) == OkClickStyles.Yes)
            {
                (this.ParentForm as dynamic).DialogResult = DialogResult.Yes;
                CloseParentFormAsync();
            }

            if (Choosen != null)
                Choosen(OkCancelResults.Yes);
        }

        private void MenuNo_Click(object sender, EventArgs e)
        {
            if ((details_enabled & OkClickStyles.No) != OkClickStyles.No)
                return;

            if (Click != null)
                Click(sender, new OkClickEventArgs(DialogResult.No));

            if ((CloseFormOn & OkClickStyles.No) == OkClickStyles.No)
            {
                (this.ParentForm as dynamic).DialogResult = DialogResult.No;
                CloseParentFormAsync();
            }

            if (Choosen != null)
                Choosen(OkCancelResults.No);
        }

        #region Public Properties
        [Category("_lannevik")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [EditorBrowsable(EditorBrowsableState.Always)]
        [Browsable(true)]
        [Bindable(true)]
        [DefaultValue(typeof(OkClickStyles), "OkCancel")]
        public OkClickStyles Style
        {
            get { return style; }
            set
            {
                // Any change re-runs layout, so item visibility follows the new flags.
                style = value;
                ResizeThis();
            }
        }

        [Category("_lannevik")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [DefaultValue(typeof(OkClickStyles), "OkCancel")]
        public OkClickStyles DetailsEnabled
        {
            get { return details_enabled; }
            set
            {
                // ResizeThis applies these flags to each item's Enabled.
                details_enabled = value;
                ResizeThis();
            }
        }

        /// <summary>
        /// Raised with an OkCancelResults value after Click; each handler fixes its order relative
        /// to the close.
        /// </summary>
        [Category("_lannevik")]
        public event OkCancelChoosen Choosen;

        Point Location { get; set; }
        #endregion

        #region Handling the Parent Form
        #region Resize Exception handling
        /// <summary>
        /// Menu_Paint subscribes this to the parent form's SizeChanged, so the strip follows the
        /// form's inner width.
        /// </summary>
        private void ParentSizeChanged(object sender, EventArgs e)
        {
            ResizeThis();
        }

        private void Menu_KeyPress(object sender, KeyPressEventArgs e)
        {
            // Keys arrive from the parent form as well as the strip, because Menu_Paint subscribes
            // this handler to the form with KeyPreview on.
            switch (e.KeyChar)
            {
                case '\r':
                    if (AccectReturn)
                    {
                        // Enter tries Ok, then Yes, then Save; e.g. a YesNo style without Ok or
                        // Cancel bits fires MenuYes_Click. Null event args are passed because no
                        // button handler reads them.
                        if ((style & OkClickStyles.OkCancel) != 0)
                            MenuOk_Click(sender, null);
                        else if ((style & OkClickStyles.YesNo) != 0)
                            MenuYes_Click(sender, null);
                        else if ((style & OkClickStyles.SaveAbortIgnore) != 0)
                            MenuSave_Click(sender, null);

                        // Marked handled whenever Enter is accepted, even if no style matched.
                        e.Handled = true;
                    }
                    break;

                case '\x1b':
                    if (AccectEscape)
                    {
                        e.Handled = true;
                        // Escape checks in a different order from Enter: Cancel, then Abort, then
                        // No.
                        if ((style & OkClickStyles.OkCancel) != 0)
                            MenuCancel_Click(sender, null);
                        else if ((style & OkClickStyles.SaveAbortIgnore) != 0)
                            MenuAbort_Click(sender, null);
                        else if ((style & OkClickStyles.YesNo) != 0)
                            MenuNo_Click(sender, null);
                    }
                    break;

                // A NUL character goes to Help when Style contains any OkCancelHelp bit.
                case '\0':
                    if ((style & OkClickStyles.OkCancelHelp) != 0)
                    {
                        e.Handled = true;
                        MenuHelp_Click(sender, null);
                    }
                    break;
            }
        }

        public void Menu_KeyDown(object sender, KeyEventArgs e)
        {
            // This key code fires the help handler, which applies its own Style and DetailsEnabled
            // checks.
            if (e.KeyValue == 0x70)
                MenuHelp_Click(sender, null);

            // Only the KeyDown for Enter is marked handled here; the button action comes from
            // Menu_KeyPress on '\r'.
            if (e.KeyValue == 0x0D)     // Return
                if (AccectReturn)
                    e.Handled = true;
        }

        private void Menu_Paint(object sender, PaintEventArgs e)
        {
            // Hooking waits for a runtime paint because the constructor runs before the control
            // has a parent form.
            if (Framework.Setting.Runtime)
            {
                if (!loaded)
                {
                    // If hooking throws, e.g. with no parent form yet, the exception is dropped;
                    // when that happens before loaded is set, the next paint tries again.
                    try
                    {
                        ParentForm.KeyDown += Menu_KeyDown;
                        // KeyPreview lets the form see keys before the focused child control, so
                        // Enter and Escape work wherever the focus is.
                        ParentForm.KeyPreview = true;
                        ParentForm.KeyPress += Menu_KeyPress;
                        ParentForm.SizeChanged += ParentSizeChanged;

                        // Set before the first resize so ResizeThis gets past its runtime guard.
                        loaded = true;

                        ParentSizeChanged(sender, e);
                    }
                    catch (Exception)
                    {
                    }
                }

            }
        }
        #endregion

        #region Resize
        private void ResizeThis()
        {
            // At runtime layout waits until Menu_Paint has hooked the form; the constructor's
            // property sets end here.
            if (Framework.Setting.Runtime && !loaded)
            {
                return;
            }

            if (in_event > 0)
                return;

            // Layout touches controls, so calls from other threads are passed to the UI thread
            // with a blocking Invoke.
            if (InvokeRequired)
            {
                Invoke(new Action(ResizeThis));
                return;
            }

            // Without a form there is nothing to measure.
            if(FindForm() == null)
            {
                return;
            }

            in_event++;

            int i, ix;
            var p = MenuStrap;
            ix = -1;
            int m = 0;
            int pd = 0;
            // FormInfo is built and calculated afresh each pass; the control and the strip both
            // take its InnerWidth.
            owner_form_info = new FormInfo(this);

            owner_form_info.Calc();
            Width = owner_form_info.InnerWidth;

            MenuStrap.Location = new Point(0, 0);
            MenuStrap.Width = owner_form_info.InnerWidth;

            // For every button, Visible comes from Style and Enabled from DetailsEnabled.
            MenuOk.Visible = (style & OkClickStyles.Ok) != 0;
            MenuOk.Enabled = (details_enabled & OkClickStyles.Ok) != 0;

            MenuCancel.Visible = (style & OkClickStyles.Cancel) != 0;
            MenuCancel.Enabled = (details_enabled & OkClickStyles.Cancel) != 0;

            MenuHelp.Visible = (style & OkClickStyles.Help) != 0;
            MenuHelp.Enabled = (details_enabled & OkClickStyles.Help) != 0;

            MenuSave.Visible = (style & OkClickStyles.Save) != 0;
            MenuSave.Enabled = (details_enabled & OkClickStyles.Save) != 0;

            MenuAbort.Visible = (style & OkClickStyles.Abort) != 0;
            MenuAbort.Enabled = (details_enabled & OkClickStyles.Abort) != 0;

            MenuIgnore.Visible = (style & OkClickStyles.Ignore) != 0;
            MenuIgnore.Enabled = (details_enabled & OkClickStyles.Ignore) != 0;

            MenuYes.Visible = (style & OkClickStyles.Yes) != 0;
            MenuYes.Enabled = (details_enabled & OkClickStyles.Yes) != 0;

            MenuNo.Visible = (style & OkClickStyles.No) != 0;
            MenuNo.Enabled = (details_enabled & OkClickStyles.No) != 0;

            
                ToolStripItem itm;
                int ip = 0;
                // Sums the widths of visible items and keeps the first visible index and its left
                // padding; ip only grows on that first hit, so it ends at 1.
                for (i = 0; i < p.Items.Count; i++)
                {
                    itm = p.Items[i];
                    if (itm.Visible)
                    {
                        m += itm.Width;
                        if (ix < 0)
                        {
                            ix = i;
                           pd = itm.Padding.Left;
                            ip++;
                        }
                    }
                }
                // No visible button means nothing to center; the counter is released before
                // returning.
                if (ix < 0)
                {
                    in_event--;
                    return;
                }
                m += pd * 2 * ip;

                // Only the first visible item gets a left margin, which centers the group. E.g.
                // Width 699 with Ok 59 and Cancel 105 visible and a left padding of 4 gives m =
                // 164 + 8 = 172 and a margin of (699 - 172) / 2 = 263.
                i = (Width - m) / 2;
                p.Items[ix].Margin = new Padding(i, 0, 0, 0);
            in_event--;
        }
        #endregion
        #endregion

        #region Close the Action
        /// <summary>
        /// Closes the parent form unless this control or the form is disposed or being disposed.
        /// Close runs on the form's thread through Invoke when needed. Any exception, e.g. from a
        /// missing parent form, ends the attempt without notice.
        /// </summary>
        void Closer()
        {
            try
            {
                if (IsDisposed || Disposing)
                    return;

                if (ParentForm.IsDisposed || ParentForm.Disposing)
                    return;

                if (ParentForm.InvokeRequired)
                {
                    try
                    {
                        ParentForm.Invoke(new Action(ParentForm.Close));
                    }
                    catch (Exception)
                    { }
                }
                else
                    ParentForm.Close();
            }
            catch (Exception)
            { }
        }

        /// <summary>
        /// Hands Closer to Runner.Action instead of closing inside the click or key handler;
        /// Closer's own thread checks let it run off the UI thread.
        /// </summary>
        void CloseParentFormAsync()
        {
            Runner.Action(new Action(Closer));
        }

        #endregion

        #region Overriden Properties
        /// <summary>
        /// The getter reports the strip's height, not the control's own, while the setter sets the
        /// control's; 22 matches the designer size.
        /// </summary>
        [DefaultValue(22)]
        new public int Height
        {
            get
            {
                return MenuStrap.Height;
            }
            set
            {
                base.Height = value;
            }
        }
        #endregion
    }
	#endregion
}
