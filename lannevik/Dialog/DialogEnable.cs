/*
 * Disables the direct child controls of a form or control during some work, and later re-enables
 * exactly those that had been enabled. Disable records each enabled child in cache. For menu, tool
 * and status strips it also records drop-down menu items and clears their shortcut keys. Restore,
 * reached by setting Enabled to true, re-enables both lists, puts the keys back and empties the
 * lists. The enabled flag turns a second Disable before a Restore into a no-op, so the first
 * recorded state is kept. Both paths move to the UI thread when called from another thread.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace lannevik.Dialog {
    public class DialogEnable {
        private Control                 form_or_control;
        private List<Control>           cache               = new List<Control>();
        private List<ToolStripItemHolder>  tool_strip_items = new List<ToolStripItemHolder>();
        private bool                    enabled             = true;

        public DialogEnable() {

        }
        public DialogEnable(Control FormOrControl) {
            this.form_or_control = FormOrControl;
        }

        // Tool Strip

        private void DisableMenuItems(ToolStripMenuItem Ctrl) {
            if (Ctrl == null) {
                return;
            }
            // Walks the drop-down tree depth first: each enabled ToolStripMenuItem has its
            // shortcut keys saved and then cleared, and the recursion continues into every item,
            // enabled or not.
            foreach (ToolStripItem Item in Ctrl.DropDownItems) {
                if (Item.Enabled) {
                    if (Item is ToolStripMenuItem) {
                        ToolStripMenuItem tmi = Item as ToolStripMenuItem;
                        ToolStripItemHolder temp = new ToolStripItemHolder(tmi, tmi.ShortcutKeys);
                        tmi.ShortcutKeys = Keys.None;
                        tool_strip_items.Add(temp);
                    }
                }
                this.DisableMenuItems(Item as ToolStripMenuItem);
            }
        }

        private void DisableStripItems(ToolStrip Ctrl) {
            foreach (ToolStripItem item in Ctrl.Items) {
                // This is an exact type match, so subclasses of ToolStripMenuItem fall to the else
                // branch and are kept with Keys.None.
                if (item.GetType() == typeof(ToolStripMenuItem)) {
                    this.DisableMenuItems(item as ToolStripMenuItem);
                }
                else if (item.Enabled) {
                    tool_strip_items.Add(new ToolStripItemHolder(item, Keys.None));
                }
            }
        }

        public void Disable(Control FormOrCtrl) {
            if (!enabled) {
                return;
            }
            // Invoke reruns this method on the thread that owns the control and blocks until it
            // finishes.
            if (FormOrCtrl.InvokeRequired) {
                FormOrCtrl.Invoke(new Action<Control>(this.Disable), new object[] { FormOrCtrl });
                return;
            }
            enabled = false;
            // Only direct children are visited; nested controls are covered because their parent
            // gets disabled.
            foreach (Control ctrl in FormOrCtrl.Controls) {
                Type ctrl_type = ctrl.GetType();
                if (ctrl_type == typeof(MenuStrip)
                    || ctrl_type == typeof(ToolStrip)
                    || ctrl_type == typeof(StatusStrip)) {
                    this.DisableStripItems(ctrl as ToolStrip);
                }
                // Children that were already disabled are not cached, so Restore leaves them
                // disabled.
                if (ctrl.Enabled) {
                    cache.Add(ctrl);
                }
            }
            foreach (Control ctrl in cache) {
                ctrl.Enabled = false;
            }
        }

        public static DialogEnable DisableForm(Control FormOrCtrl) {
            DialogEnable dialog_enable   = new DialogEnable(FormOrCtrl);
            dialog_enable.Disable(FormOrCtrl);
            return dialog_enable;
        }

        private void Restore() {
            if (enabled) {
                return;
            }
            // The first cached control decides the thread; with nothing cached, the method runs on
            // the calling thread.
            if (cache.Count > 0 && cache[0].InvokeRequired) {
                cache[0].Invoke(new Action(Restore));
                return;
            }
            enabled = true;
            foreach (Control c in cache) {
                c.Enabled = true;
            }
            foreach (ToolStripItemHolder h in tool_strip_items) {
                h.item.Enabled = true;
                if (h.keys != Keys.None) {
                    (h.item as ToolStripMenuItem).ShortcutKeys = h.keys;
                }
            }
            cache.Clear();
            tool_strip_items.Clear();
        }

        /// <summary>
        /// Unlike Restore, this ignores the saved state and enables every descendant depth first,
        /// including controls that were disabled before Disable ran.
        /// </summary>
        public static void EnableForm(Control FormOrCtrl) {
            if (FormOrCtrl.InvokeRequired) {
                FormOrCtrl.Invoke(new Action<Control>(EnableForm), new object[] { FormOrCtrl });
                return;
            }
            foreach (Control ctrl in FormOrCtrl.Controls) {
                EnableForm(ctrl);
                ctrl.Enabled = true;
            }
        }

        [System.ComponentModel.DefaultValue(true)]
        public bool Enabled {
            get {
                return enabled;
            }
            set {
                if (value) {
                    this.Restore();
                }else{
                    this.Disable(form_or_control);
                }
            }
        }

        private class ToolStripItemHolder {
            public ToolStripItem    item;
            public Keys             keys;
            public ToolStripItemHolder(ToolStripItem Item, Keys Keys) {
                this.item            = Item;
                this.keys            = Keys;
            }
        }

    }
}
