using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using lannevik.Structure;

namespace lannevik.Dialog
{
    /// <summary>
    /// Maps source columns (Current) to target fields (Desired): one row per target field, its
    /// source chosen from a list. A target starts on the source of the same name or default mapping.
    /// </summary>
    public class FieldMapping : Form
    {
        private List<IdentInfo> current;
        private List<IdentInfo> desired;
        private DataGridView grid;
        private DataGridViewTextBoxColumn column_target;
        private DataGridViewComboBoxColumn column_source;

        /// <summary>
        /// The user may rename the target fields.
        /// </summary>
        public bool FreeEdit { get; set; }

        public FieldMapping()
        {
            Text = Framework.Language.Translate["FieldMapping.Title"];
            Size = new Size(480, 420);
            StartPosition = FormStartPosition.CenterParent;

            column_target = new DataGridViewTextBoxColumn { HeaderText = Framework.Language.Translate["FieldMapping.Target"], Width = 200 };
            column_source = new DataGridViewComboBoxColumn { HeaderText = Framework.Language.Translate["FieldMapping.Source"], Width = 200 };
            grid = new DataGridView { Dock = DockStyle.Fill, AllowUserToAddRows = false, AllowUserToDeleteRows = false, RowHeadersVisible = false };
            grid.Columns.AddRange(new DataGridViewColumn[] { column_target, column_source });

            var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Right };
            var cancel = new Button { Text = Framework.Language.Translate["Cancel"], DialogResult = DialogResult.Cancel, Dock = DockStyle.Right };
            var buttons = new Panel { Dock = DockStyle.Bottom, Height = 30 };
            buttons.Controls.Add(ok);
            buttons.Controls.Add(cancel);
            Controls.Add(grid);
            Controls.Add(buttons);
            AcceptButton = ok;
            CancelButton = cancel;
        }

        /// <summary>
        /// ColumnTypesEnum is the caller's enum of column types; the fields keep their own types.
        /// </summary>
        public void Init(List<IdentInfo> Current, List<IdentInfo> Desired, Type ColumnTypesEnum)
        {
            current = Current;
            desired = Desired;
            column_target.ReadOnly = !FreeEdit;
            column_source.Items.Add("");
            foreach (var info in Current) column_source.Items.Add(info.Name);

            grid.Rows.Clear();
            foreach (var target in Desired)
            {
                var source = Current.Find(c => string.Equals(c.Name, target.Name, StringComparison.OrdinalIgnoreCase))
                    ?? Current.Find(c => string.Equals(c.Name, target.DefaultMapping, StringComparison.OrdinalIgnoreCase));
                grid.Rows.Add(target.Name, source == null ? "" : source.Name);
            }
        }

        /// <summary>
        /// One pair for each target with a source: LeftInfo the source column, RightInfo the target
        /// field (with its edited name).
        /// </summary>
        public List<IdentInfoPair> Result()
        {
            grid.EndEdit();
            var result = new List<IdentInfoPair>();
            for (int i = 0; i < desired.Count; i++)
            {
                var name = grid.Rows[i].Cells[1].Value as string;
                var source = current.Find(c => c.Name == name);
                if (string.IsNullOrEmpty(name) || source == null) continue;
                var target = new IdentInfo(desired[i].Id, desired[i].Name, desired[i].DefaultMapping, desired[i].HelpText, desired[i].Size, desired[i].SubSize, desired[i].ColumnType);
                target.Name = grid.Rows[i].Cells[0].Value as string ?? "";
                result.Add(new IdentInfoPair(source, target));
            }
            return result;
        }
    }
}
