namespace lannevik.Dialog
{
    /// <summary>
    /// Rescales a form or control and every control below it by one ratio, and can scale again or
    /// back later. The first font seen for each form is kept in a static map shared by all
    /// instances, so every later instance on that form measures from the same font.
    /// </summary>
    public class DialogScaling
    {
        /// <summary>
        /// Constructor creates a dialog object using the form or
        /// one of its controls. We search upwards until we find
        /// a form - either the current, or a parent form.
        /// </summary>
        /// <param name="FormOrControl"></param>
        public DialogScaling(System.Windows.Forms.Control FormOrControl)
        {
            System.Windows.Forms.Control ctrl = FormOrControl;
            // FormOrControl must be a Form or have a Form among its parents.
            while (!(ctrl is System.Windows.Forms.Form))
                ctrl = ctrl.Parent; // search upwards for a form
            System.Windows.Forms.Form form = ctrl as System.Windows.Forms.Form;   // found the form
            // Only the first instance on a form records its font. Later instances reuse that font
            // even if the form has changed since.
            if (form_infos.ContainsKey(form))
            {
                this.original_font = form_infos[form].Font; // form already known: reuse its original font
            }
            else
            {
                this.original_font = form.Font;   // first time use on this form
                FormInfo fi = new FormInfo();
                fi.Font = this.original_font;
                form_infos.Add(form, fi);
                form.Disposed += (sender, e) => form_infos.Remove(form);
            }
            this.form_info = form_infos[form];
            // The search above only finds the reference font. Scaling acts on the control passed
            // in and its descendants.
            used_form = FormOrControl;
            // A control scaled before continues from its current font; otherwise the first ratio is measured against the original font.
            this.scaled_font = form_info.ScaledFonts.ContainsKey(used_form) ? form_info.ScaledFonts[used_form] : original_font;
         }


        /// <summary>
        /// Constructor obsolete - retained for backwards support of old style versions.
        /// </summary>
        /// <param name="Form"></param>
        /// <param name="FormOrControl"></param>
        public DialogScaling(System.Windows.Forms.Form Form, System.Windows.Forms.Control FormOrControl)
        {
            // No parent search here: Form is taken as given and must be non-null.
            System.Windows.Forms.Form form = Form;
            if (form_infos.ContainsKey(form))
            {
                this.original_font = form_infos[form].Font; // form already known: reuse its original font
            }
            else
            {
                this.original_font = form.Font;   // first time use on this form
                FormInfo fi = new FormInfo();
                fi.Font = this.original_font;
                form_infos.Add(form, fi);
                form.Disposed += (sender, e) => form_infos.Remove(form);
            }
            this.form_info = form_infos[form];
            used_form = FormOrControl;
            this.scaled_font = form_info.ScaledFonts.ContainsKey(used_form) ? form_info.ScaledFonts[used_form] : original_font;
        }

        /// <summary>
        /// Save all the info about the anchor styles so that we can
        /// set it back when the process is over. The anchor style
        /// must be "Left|Top" while we work, then return to the
        /// original state
        /// </summary>
        /// <param name="Root">Form or Control</param>
        void SaveAnchorStyles(System.Windows.Forms.Control Root)
        {
            // Records anchor, size, location and font of every descendant, but not of Root itself.
            // Each control is pinned to Top|Left so that resizing its parent does not also move or
            // stretch it.
            foreach (System.Windows.Forms.Control co in Root.Controls)
            {
                this.anchor_styles.Add(co, co.Anchor);  // save original
                sizes.Add(co, co.Size);                 // save size
                locations.Add(co, co.Location);         // save location
                fonts.Add(co, co.Font);                 // save font
                co.Anchor =
                System.Windows.Forms.AnchorStyles.Top |
                System.Windows.Forms.AnchorStyles.Left;  // resize by Left Top works best
                // The whole subtree is pinned before the parent is resized.
                this.SaveAnchorStyles(co);  // recurrsive on all children
            }
        }


        /// <summary>
        /// Restore the styles we changed
        /// </summary>
        void RestoreAnchorStyles()
        {
            // Runs only after all sizes are set, so the restored anchors affect later resizes
            // only.
            foreach (System.Collections.Generic.KeyValuePair<System.Windows.Forms.Control, System.Windows.Forms.AnchorStyles> kvp in this.anchor_styles)
            {
                kvp.Key.Anchor = kvp.Value; // restore anchor styles
            }
           
        }

        /// <summary>
        /// Recursive scaling of all controls on a Form or ya parent Control
        /// </summary>
        /// <param name="Root"></param>
        void ScaleControls(System.Windows.Forms.Control Root)
        {
            // Only controls recorded by SaveAnchorStyles in this pass are touched.
            foreach (System.Windows.Forms.Control co in Root.Controls)
            {
                if (this.fonts.ContainsKey(co))  // only onces we have seen before
                {
                    System.Drawing.Font original = fonts[co];
                    // Scales the recorded font, for example 8.25pt at ratio 1.2 gives 9.9pt.
                    co.Font = new System.Drawing.Font(original.FontFamily, (original.Size * this.yratio), original.Style);
                    if (co.HasChildren)
                    {
                        // Children start from the parent's recorded font. The recursion below then
                        // replaces each recorded child's font with its own scaled one.
                        foreach (System.Windows.Forms.Control cs in co.Controls)    // enforce original child size defs
                            cs.Font = fonts[co];
                    }
                    // Control.Scale also scales child controls. Resetting each control to its
                    // recorded bounds before it is scaled stops children from being scaled twice,
                    // once by the parent and once by the recursion.
                    co.Location = locations[co];
                    co.Size = sizes[co];
                    co.Scale(new System.Drawing.SizeF(this.xratio, this.yratio));
                    this.ScaleControls(co);
                }
            }
        }

        /// <summary>
        /// Returns the instance so the caller can scale again or call Restore later. While
        /// SettingBase.Designtime is set, it is returned unscaled.
        /// </summary>
        public static DialogScaling Scale(System.Windows.Forms.Control FormOrControl, float Size)
        {
            DialogScaling s = new DialogScaling(FormOrControl);
            if (lannevik.Framework.SettingBase.Designtime)  // no scaling on design time
                return s;
            s.Scale(Size);
            return s;
        }

        public static DialogScaling Scale(System.Windows.Forms.Form Form, System.Windows.Forms.Control Control, float Size)
        {
            DialogScaling s = new DialogScaling(Form, Control);
            if (lannevik.Framework.SettingBase.Designtime)  // no scaling on design time
                return s;
            s.Scale(Size);
            return s;
        }

        /// <summary>
        /// Scales to the application's font size (Setting.FontSize).
        /// </summary>
        public static DialogScaling Scale(System.Windows.Forms.Control FormOrControl)
        {
            return Scale(FormOrControl, lannevik.Framework.Setting.FontSize);
        }

        /// <summary>
        /// The older scaling of a whole form: its font becomes the adapted font of FontSize
        /// (Handles.FontSize without one), and so do the fonts of its menu and tool strip.
        /// </summary>
        public static void ScaleDialog(System.Windows.Forms.Form Form)
        {
            ScaleDialog(Form, lannevik.Framework.Handles.FontSize);
        }

        public static void ScaleDialog(System.Windows.Forms.Form Form, decimal FontSize)
        {
            ScaleDialog(Form, (float)FontSize);
        }

        public static void ScaleDialog(System.Windows.Forms.Form Form, double FontSize)
        {
            ScaleDialog(Form, (float)FontSize);
        }

        public static void ScaleDialog(System.Windows.Forms.Form Form, float FontSize)
        {
            // In the designer the form is left as designed.
            if (System.ComponentModel.LicenseManager.UsageMode == System.ComponentModel.LicenseUsageMode.Designtime)
                return;

            // Must run before Form.Font changes, so the dimensions from before the new font are the
            // ones recorded.
            FontScaling.SetBaseValues(Form);

            // http://stackoverflow.com/questions/2159068/why-does-form-font-have-no-effect
            Form.Font = FontScaling.AdaptedFont(Form, FontSize);

            // Only direct children whose exact type is MenuStrip or ToolStrip get their own font.
            // Subclasses fall to default because their type name differs.
            foreach (System.Windows.Forms.Control control in Form.Controls)
            {
                switch (control.GetType().ToString())
                {
                    case "System.Windows.Forms.MenuStrip":
                    case "System.Windows.Forms.ToolStrip":
                        control.Font = FontScaling.AdaptedFont(control.Font, FontSize);
                        break;
                }
            }
        }

        /// <summary>
        /// Only the size of NewFont enters the ratio.
        /// </summary>
        public static DialogScaling Scale(System.Windows.Forms.Control FormOrControl, System.Drawing.Font NewFont)
        {
            DialogScaling s = new DialogScaling(FormOrControl);
            if (lannevik.Framework.SettingBase.Designtime)  // no scaling on design time
                return s;
            s.Scale(NewFont);
            return s;
        }

        #region fields
        System.Windows.Forms.Control used_form;
        FormInfo form_info;
        System.Drawing.Font original_font = null;  // saved original font for second time "new DS()" usage
        System.Drawing.Font scaled_font = null;    // the current font
        /// <summary>
        /// Rebuilt on every scaling step, so each dictionary describes the controls just before
        /// that step. They stay null until the first scale.
        /// </summary>
        System.Collections.Generic.Dictionary<System.Windows.Forms.Control, System.Windows.Forms.AnchorStyles> anchor_styles = null;
        System.Collections.Generic.Dictionary<System.Windows.Forms.Control, System.Drawing.Size> sizes = null;
        System.Collections.Generic.Dictionary<System.Windows.Forms.Control, System.Drawing.Point> locations = null;
        System.Collections.Generic.Dictionary<System.Windows.Forms.Control, System.Drawing.Font> fonts = null;
        /// <summary>
        /// Scale always sets both ratios equal.
        /// </summary>
        float xratio;
        float yratio;
        // shared between all DialogScaling class objects
        static readonly System.Collections.Generic.Dictionary<System.Windows.Forms.Control, FormInfo> form_infos = new System.Collections.Generic.Dictionary<System.Windows.Forms.Control, FormInfo>();
        /// <summary>
        /// Holds the first font seen for a form. The entry is removed when the form is disposed.
        /// </summary>
        internal class FormInfo
        {
            public System.Drawing.Font Font;
            public System.Collections.Generic.Dictionary<System.Windows.Forms.Control, System.Drawing.Font> ScaledFonts = new System.Collections.Generic.Dictionary<System.Windows.Forms.Control, System.Drawing.Font>();
        }
        #endregion

        /// <summary>
        /// Scaling the form  - font must be the original (has to relate to the form modified sizes)
        /// </summary>
        /// <param name="Size"></param>
        public void Scale(float Size)
        {
            if (lannevik.Framework.SettingBase.Designtime)  // no scaling on design time
                return;
            Size = Generics.GenericMajorMinor.Major(Size, this.original_font.Size);    // can only scale bigger or smaller than original for safety
            // The recorded sizes are the current ones, so the ratio is relative to the current
            // font. Example: original 8, scaled to 10, then Scale(12) gives 12/10 = 1.2.
            yratio = Size / this.scaled_font.Size;
            this.xratio = this.yratio;

            this.ScaleByRatio(this.xratio, this.yratio);
            // Stored so the next ratio is taken against the size just reached.
            this.scaled_font = new System.Drawing.Font(this.original_font.FontFamily, Size, this.original_font.Style);
            this.form_info.ScaledFonts[used_form] = this.scaled_font;
        }


        /// <summary>
        /// Scale to a given font (pre prepared). We will use only size, style is fixed (always applied bold / italics .. that was set up in the editor)
        /// </summary>
        /// <param name="NewFont"></param>
        public void Scale(System.Drawing.Font NewFont)
        {
            if (lannevik.Framework.SettingBase.Designtime)  // no scaling on design time
                return;
            // Same rule as Scale(float): the ratio is taken against the current font, not the
            // original one.
            yratio = Generics.GenericMajorMinor.Major(NewFont.Size, this.original_font.Size) / this.scaled_font.Size;
            this.xratio = this.yratio;

            this.ScaleByRatio(this.xratio, this.yratio);
            this.scaled_font = NewFont;
            this.form_info.ScaledFonts[used_form] = this.scaled_font;
        }

        /// <summary>
        /// Actual scaling process
        /// </summary>
        /// <param name="xRatio"></param>
        /// <param name="yRatio"></param>
        void ScaleByRatio(float xRatio, float yRatio)
        {
            // Paired with ResumeLayout at the end, so layout runs once rather than per control.
            used_form.SuspendLayout(); // freeze layout for big forms

            // Stored so that Ratio can report them.
            this.xratio = xRatio;  //store if Restore() is called
            this.yratio = yRatio;

            this.anchor_styles = new System.Collections.Generic.Dictionary<System.Windows.Forms.Control, System.Windows.Forms.AnchorStyles>();
            this.sizes = new System.Collections.Generic.Dictionary<System.Windows.Forms.Control, System.Drawing.Size>();
            this.locations = new System.Collections.Generic.Dictionary<System.Windows.Forms.Control, System.Drawing.Point>();
            this.fonts = new System.Collections.Generic.Dictionary<System.Windows.Forms.Control, System.Drawing.Font>();

            // Must come before the form is resized below, so children are already pinned to
            // Top|Left.
            this.SaveAnchorStyles(used_form);   // save anchor styles

            // set the main form size
            used_form.Size = new System.Drawing.Size((int)(this.xratio * used_form.Width),(int)( this.yratio * used_form.Height));
            // used_form is already resized at this point; for example 400x300 at 1.25 gives
            // 500x375, and the int casts drop fractions. Its own font is left as is; only
            // descendants get new fonts.
            this.ScaleControls(used_form);   // scale recurrsive

            this.RestoreAnchorStyles(); // restore anchor styles
            used_form.ResumeLayout();
        }

        /// <summary>
        /// Goes back to the first-seen font. Example: scaled to 12 from 8 gives ratio 8/12.
        /// </summary>
        public void Restore()
        {
            if (lannevik.Framework.SettingBase.Designtime)  // no scaling on design time
                return;
            this.Scale(original_font);
        }

        /// <summary>
        /// This is the last step's ratio against the previous state, not against the original.
        /// </summary>
        public System.Drawing.SizeF Ratio
        {
            get
            {
                return new System.Drawing.SizeF(this.xratio, this.yratio);
            }
        }


        /// <summary>
        /// Scrolling a screen (usually a diaplog) into view ... but
        /// restricvt if too big unfortunately size can only be reduced if
        /// first large (lookes ugly on screen)
        /// </summary>
        /// <param name="Form"></param>
        public static void ScrollIntoView(System.Windows.Forms.Form Form)
        {
            // Sizes are shrunk first, so the Top and Left moves below cannot push the form past
            // the top or left edge. Any exception, from the handle or screen lookup for example,
            // is swallowed, and the form keeps whatever changes were already made.
            try
            {
                System.Drawing.Rectangle rScreen = System.Windows.Forms.Screen.FromHandle(Form.Handle).WorkingArea; // usable desktop of current screen

                if (Form.Width > rScreen.Width)
                    Form.Width = rScreen.Width;   // force shrink
                if (Form.Height > rScreen.Height)
                    Form.Height = rScreen.Height;   // force shrink
                // Example: working height 1040, form height 800 at Top 400 moves to Top 240.
                if ((Form.Top + Form.Height) > rScreen.Bottom)
                    Form.Top = (rScreen.Bottom - Form.Height);
                if ((Form.Left + Form.Width) > rScreen.Right)
                    Form.Left = (rScreen.Right - Form.Width);
                if (Form.Left < rScreen.Left)
                    Form.Left = rScreen.Left;
            }
            catch
            {
                ;
            }
        }
    }
}
