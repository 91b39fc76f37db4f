/*
 * Wraps an Ookii Vista save dialog as a component whose Value is the chosen path and filename.
 * ShowDialog maps the ForceNewFile, ForceFileExists and CheckOverwrite flags onto the dialog's
 * checks. It sets the start folder and name from initial_path and InitialFilename. It shows the
 * dialog again until the choice meets the active rule or the user cancels. Each accepted choice is
 * split by PathFile into used_path and used_filename, which the Value getter joins; ShowDialog
 * itself raises no ValueChanged.
 */
using System;

using Ookii.Dialogs;
using System.Windows.Forms;
using System.ComponentModel;

using lannevik.Interface;
using lannevik.IO;
using lannevik.Framework;

namespace lannevik.Dialog
{
    public class SaveFileDialog : BaseFileDialog, ValueInterface
    {
        private int eve = 0;

        public SaveFileDialog() : base()
        {
        }

        public System.Windows.Forms.DialogResult ShowDialog(Control ParentForm)
        {
            bool condition;

            // The dialog's own existence check runs only when ForceFileExists is set without
            // ForceNewFile; ForceNewFile turns on the overwrite prompt even when CheckOverwrite is
            // false.
            VistaSaveFileDialog sfd = new VistaSaveFileDialog
            {
                CheckFileExists = (ForceFileExists && !ForceNewFile),
                CheckPathExists = true,
                OverwritePrompt = (ForceNewFile || CheckOverwrite),
                Filter = this.Extensions.AsFilter,
                DefaultExt = this.Extensions.AsDefaultExtension,
                AddExtension = AddExtension
            };

            string path = Directory.GetMinPath(this.initial_path);
            // Appending a backslash and collapsing doubled ones leaves exactly one trailing
            // separator: C:\Data and C:\Data\ both become C:\Data\.
            path = (path + "\\").Replace("\\\\", "\\");
            if (Directory.PathExists(path))
            {
                sfd.InitialDirectory = path;
            }
            else
            {
                // Falls back to the Documents folder when the reduced start path doesn't exist.
                sfd.InitialDirectory = SpecialPathes.DocumentsPath;
            }

            // The full start file is preselected only if it exists; otherwise the dialog gets just
            // the folder, or an empty name when that folder is missing too.
            if (File.FileExists(path + this.InitialFilename))
            {
                sfd.FileName = path + this.InitialFilename;
            }
            else if (Directory.PathExists(path))
            {
                sfd.FileName = path;
            }
            else
            {
                sfd.FileName = "";
            }

            condition = true;
            System.Windows.Forms.DialogResult res;
            do
            {
                res = sfd.ShowDialog(ParentForm);

                if (res == System.Windows.Forms.DialogResult.OK)
                {
                    PathFile used = new PathFile(sfd.FileName, DirectoryItemTypes.Filename);
                    used_filename = used.FullName;
                    used_path = used.DrivePath;

                    if (ForceNewFile == true)
                    {
                        // A file that already exists fails the ForceNewFile rule: the user is
                        // warned, and the loop shows the dialog again.
                        condition = !File.FileExists(used.PathFilename);
                        // file exists
                        if (condition == false)
                        {
                            InfoDialog.ShowDialog(ParentForm, "NewFileSelectionDialog",
                                "ErrTitleFileExists",
                                "ErrMsgFileExists",
                                null,
                                InfoDialog.ImageIds.Attention);
                        }
                    }
                    else if (ForceFileExists == true)
                    {
                        // Under ForceFileExists a missing file sends the user back to the dialog
                        // without any message.
                        condition = File.FileExists(used.PathFilename);
                    }

                }
            } while (condition == false && res == System.Windows.Forms.DialogResult.OK);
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
