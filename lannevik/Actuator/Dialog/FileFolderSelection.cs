using System;
using System.ComponentModel;
using System.Windows.Forms;
using lannevik.Dialog;
using lannevik.Interface;
using lannevik.IO.Filesystem;
using lannevik.Keyboard;
using static lannevik.Dialog.xForm;

namespace lannevik.Actuator.Dialog
    {
    /// <summary>
    /// A text box and a browse button that opens FileFolderSelectionDialog. Text and Value are the
    /// text box's text, so they stay equal; a chosen path replaces it. Shortcut opens the dialog
    /// from anywhere in the parent xForm.
    /// </summary>
    public class FileFolderSelection : UserControl, ValueInterface
        {
        // A type of its own, so UniControls, which fills and reads plain TextBoxes by name,
        // leaves the inner box to this control's Value.
        private class PathBox : TextBox { }

        private readonly TextBox textBox = new PathBox();
        private readonly Button button = new Button();
        private FileFolderUsageMode usage_mode = FileFolderUsageMode.FolderSelection;
        private xForm hooked_form;

        public FileFolderSelection()
            {
            button.Text = "...";
            button.Width = 26;
            button.Dock = DockStyle.Right;
            textBox.Dock = DockStyle.Fill;
            Controls.Add(textBox);
            Controls.Add(button);
            Height = 22;
            textBox.TextChanged += (s, e) => ValueChanged?.Invoke(this, e);
            button.Click += (s, e) => Browse();
            }

        [Category("Action")]
        public event EventHandler ValueChanged;

        [DefaultValue("")]
        public string Value
            {
            get => textBox.Text;
            set => textBox.Text = value ?? "";
            }

        object ValueInterface.Value
            {
            get => Value;
            set => Value = value?.ToString();
            }

        [Browsable(false)]
        public Type ValueType => typeof(string);

        [Browsable(true)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public override string Text
            {
            get => Value;
            set => Value = value;
            }

        /// <summary>
        /// The file name (with its path); another name of Value.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string Filename
            {
            get => Value;
            set => Value = value;
            }

        public FileFolderSelectionDialog.Modes Mode { get; set; }

        /// <summary>
        /// Sets Mode to match: an existing file, a new file name, or a folder.
        /// </summary>
        public FileFolderUsageMode UsageMode
            {
            get => usage_mode;
            set
                {
                usage_mode = value;
                switch (value)
                    {
                    case FileFolderUsageMode.OpenFile: Mode = FileFolderSelectionDialog.Modes.FoldersFilesActive; break;
                    case FileFolderUsageMode.SaveFile: Mode = FileFolderSelectionDialog.Modes.FilesNotAllowedShown; break;
                    default: Mode = FileFolderSelectionDialog.Modes.FilesInactiveShown; break;
                    }
                }
            }

        [DefaultValue(FileFolderSelectionList.ListModes.All)]
        public FileFolderSelectionList.ListModes TabsShown { get; set; } = FileFolderSelectionList.ListModes.All;

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ExtensionSets Extensions { get; set; }

        [DefaultValue(xKeys.None)]
        public xKeys Shortcut { get; set; } = xKeys.None;

        [DefaultValue(false)]
        public bool TextBoxReadOnly
            {
            get => textBox.ReadOnly;
            set => textBox.ReadOnly = value;
            }

        /// <summary>
        /// Opens the dialog at the current value; OK takes the chosen path.
        /// </summary>
        public DialogResult Browse()
            {
            using (var dialog = new FileFolderSelectionDialog())
                {
                dialog.Mode = Mode;
                dialog.TabsShown = TabsShown;
                if (Extensions != null)
                    dialog.Extensions = Extensions;
                if (Value.Length > 0)
                    dialog.Value = Value;
                DialogResult result = dialog.ShowDialog(FindForm());
                if (result == DialogResult.OK)
                    Value = dialog.Value;
                return result;
                }
            }

        protected override void OnHandleCreated(EventArgs e)
            {
            base.OnHandleCreated(e);
            if (hooked_form != null || !(FindForm() is xForm form))
                return;
            hooked_form = form;
            form.CmdKeyPressed += Form_CmdKeyPressed;
            }

        private void Form_CmdKeyPressed(object sender, CmdKeyEventArgs e)
            {
            if (Shortcut == xKeys.None || e.KeyData != Shortcut || !Enabled || !Visible)
                return;
            e.Handled = true;
            BeginInvoke((Func<DialogResult>)Browse);
            }
        }

    /// <summary>
    /// Picks a folder.
    /// </summary>
    public class FolderSelection : FileFolderSelection
        {
        public FolderSelection()
            {
            UsageMode = FileFolderUsageMode.FolderSelection;
            }
        }

    /// <summary>
    /// Picks an existing file.
    /// </summary>
    public class FileOpenSelectionBox : FileFolderSelection
        {
        public FileOpenSelectionBox()
            {
            UsageMode = FileFolderUsageMode.OpenFile;
            }
        }

    /// <summary>
    /// Picks a file; a new name can be typed into the box.
    /// </summary>
    public class FilenameSelection : FileFolderSelection
        {
        public FilenameSelection()
            {
            UsageMode = FileFolderUsageMode.OpenFile;
            }
        }

    /// <summary>
    /// The picker as UniControls knows it: file or folder as set.
    /// </summary>
    public class FileFolderSelectionBox : FileFolderSelection
        {
        }
    }
