/*
 * Wraps an Ookii Vista folder picker as a dialog component whose Value is a path string.
 * ShowDialog opens the picker at the current Value, and on OK stores the chosen folder in
 * used_path and raises ValueChanged. Assigning Value parses it through PathFile into initial_path
 * and initial_filename.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;

using Ookii.Dialogs;

using lannevik.Interface;
using lannevik.IO;
using lannevik.Framework;

namespace lannevik.Dialog
{
    public class FolderBrowserDialog : BaseFileDialog, ValueInterface
    {
        /// <summary>
        /// OnValueChanged stays silent while this counter is above zero; nothing in this class
        /// changes it from 0.
        /// </summary>
        private int eve = 0;

        public FolderBrowserDialog() : base()
        {
        }

        public System.Windows.Forms.DialogResult ShowDialog(Control ParentForm = null)
        {
            VistaFolderBrowserDialog bd = new VistaFolderBrowserDialog
            {
                ShowNewFolderButton = true,
                SelectedPath = this.Value
            };

            System.Windows.Forms.DialogResult res;
            if (ParentForm != null)
            {
                res = bd.ShowDialog(ParentForm);
            }
            else
            {
                res = bd.ShowDialog();
            }

            if (System.Windows.Forms.DialogResult.OK != res)
            {
                return res;
            }
            // Only the folder part is replaced; used_filename keeps its earlier value, and Value
            // returns the new folder joined with that name.
            this.used_path = bd.SelectedPath;
            // Raised directly rather than through OnValueChanged, so the Designtime and eve checks
            // don't apply here.
            this.ValueChanged?.Invoke(this, new EventArgs());
            return res;
        }

        [Category("_lannevik")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public event EventHandler ValueChanged;

        public void OnValueChanged(EventArgs e)
        {
            if (Setting.Designtime || eve > 0)
            {
                return;
            }
            this.ValueChanged?.Invoke(this, e);
        }

        /// <summary>
        /// The getter joins used_path and used_filename, but the setter writes initial_path and
        /// initial_filename, so assigning Value doesn't by itself change what this getter returns.
        /// </summary>
        public new dynamic Value
        {
            get
            {
                return this.used_path + this.used_filename;
            }
            set
            {
                PathFile res = new PathFile(value, DirectoryItemTypes.Undefined);
                this.initial_path = res.DrivePath;
                this.initial_filename = res.FullName;
            }
        }

        [ReadOnly(true)]
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public new Type ValueType => typeof(string);
    }
}
