/*
 * Attaches a WinForms ToolTip to a control and builds its text when the control is entered.
 * Compound must run first: it creates the ToolTip and either assigns it to the control's own
 * ToolTip property or hooks focus and mouse events to Enter and Leave. Enter uses the title and
 * text as translation keys under the prefix when one is set, or as literal strings otherwise. It
 * then appends the key names and shows the tip below the control. Leave hides it.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using System.Windows.Forms;
using lannevik.Types;
using lannevik.Keyboard;
using lannevik.Transform;
using lannevik.Actuator;
using lannevik.Framework;

namespace lannevik.Universal {
    using Text = lannevik.Types.Text;
    public class ToolTipData {

        private string prefix;
        private string title;
        private string text;
        private string translated_text;

        public ToolTipIcon IconIndex;
        private ToolTip tooltip;
        private Control ctrl;

        public bool IgnoreNextEvent { get; set; }

        List<xKeys> keys = new List<xKeys>();
        public ToolTipData() { 
            
        }
        public ToolTipData(string TranslationPrefix, string Title, string Text, params xKeys[] Keys) { 
            title = Title;
            text = Text;
            prefix = TranslationPrefix;
            keys = TransformCollection.CollectionToList<xKeys>(Keys);
        }

        public void Compound(Control Ctrl) {
            ctrl = Ctrl;

            // A ToolTip left from an earlier call is disposed before a new one replaces it.
            if (tooltip != null) {
                tooltip.Dispose();
            }

            tooltip = new ToolTip();
            tooltip.ToolTipIcon = IconIndex;

            // The property is found by reflection first, so the dynamic assignment only runs on
            // controls that declare ToolTip; any exception sends the control to the event hookup
            // below.
            dynamic ctrl_dyn = ctrl;
            PropertyInfo tip_prop;
            try { 
                tip_prop = ctrl.GetType().GetProperty("ToolTip");
                if (tip_prop != null) { 
                    ctrl_dyn.ToolTip = tooltip;
                }
            } catch { 
                tip_prop = null;
            }

            // Events are wired only when the control has no usable ToolTip property.
            if (tip_prop == null) { 
            if (ctrl is xUserControl) {
                ((xUserControl)ctrl).Enter += Enter;
                ((xUserControl)ctrl).Leave += Leave;
                ((xUserControl)ctrl).MouseEnter += Enter;
                ((xUserControl)ctrl).MouseLeave += Leave;

            } else {

                ctrl.Enter += Enter;
                ctrl.Leave += Leave;
                ctrl.MouseEnter += Enter;
                ctrl.MouseLeave += Leave;
            }
        }
        }

        private void Leave(object sender, EventArgs e) {
            tooltip.Hide(ctrl);
        }

        private void Enter(object sender, EventArgs e) {

            // While set, the flag blocks every Enter; nothing here clears it.
            if (IgnoreNextEvent) { 
                return;
            }

            int i = 0;
            translated_text = "";

            // With prefix "Main" and title "Save", the title is looked up as "Main.Save".
            if (prefix != null) {
                if (title.IsNotEmpty()){
                    tooltip.ToolTipTitle = Language.Translate[prefix + "." + title];
                }
                if (text.IsNotEmpty()) {
                    translated_text = Language.Translate[prefix + "." + text];
                }
                // The first key name follows the text directly, and each later one is preceded by
                // " / ".
                foreach (xKeys key in keys) {
                    if (i != 0) {
                        translated_text += " / ";
                    }
                    translated_text = (string)((Text)translated_text + xKeysTo.ToText(key));
                    ++i;
                }
                tooltip.SetToolTip(ctrl, translated_text);
            } else {
                if (text.IsNotEmpty()) {
                    translated_text = text;
                }
                foreach (xKeys key in keys) {
                    if (i != 0) {
                        translated_text += " / ";
                    }
                    translated_text = (string)((Text)translated_text + xKeysTo.ToText(key));
                    ++i;
                }
                // Without a prefix the title is set even when it is empty.
                tooltip.ToolTipTitle = title;
                tooltip.SetToolTip(ctrl, translated_text);
            }

            // Offsetting by the control's height places the tip just below its bottom-left corner,
            // and it is shown for 10000 ms.
            Point p = new Point(0, ctrl.Height);

            tooltip.Show(translated_text, ctrl, p, 10000);
        }
    }
}
