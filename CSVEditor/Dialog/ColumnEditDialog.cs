/*
 * Edits a column's name and type. Init copies the public values of the given ColumnInfo into a
 * private copy and loads them into the controls. Choosing OK writes the controls back into that
 * copy, and Result returns it. Any other choice leaves the copy as Init set it. The window
 * position is restored when shown and saved on closing.
 */
using System;
using System.Windows.Forms;
using lannevik.Actuator;
using lannevik.Framework;
using lannevik.Generic;
using CSVEditor.Enumerations;

namespace CSVEditor.Dialog
{
    public partial class ColumnEditDialog : Form
    {
        private string[] column_type_text;
        private ColumnInfo column_info;

        public ColumnEditDialog()
        {            
            InitializeComponent();
            lannevik.Framework.Language.Paint(this);

            column_type_text = new string[] { "String", "Text", "Int32", "Int64", "Float", "Double", "Decimal", "DateTime" };
            // The combo is set up with these texts and the ColumnTypes enum, and its Value is
            // later cast back to that enum.
            comboTextBox_ColumnType.Init<ColumnTypes>(column_type_text, null, 5, 5, 10);

        }

        public void Init(ColumnInfo CI)
        {
            // Working on a copy leaves the caller's ColumnInfo untouched. Init must run before OK
            // is chosen, because this is the only place the copy is created.
            column_info = new ColumnInfo();
            lannevik.Generic.Structure.Fields.CopyPublicValues(CI, column_info);
            comboTextBox_ColumnType.Value = column_info.TypeIndex;
            textBox_ColumnName.Text = column_info.Name;
        }

        /// <summary>
        /// Null until Init has been called.
        /// </summary>
        public ColumnInfo Result
        {
            get { return column_info; }
        }

        private void okCancel_Choosen(OkCancelResults Result)
        {
            switch (Result)
            {
                case OkCancelResults.OK:
                    column_info.Name = textBox_ColumnName.Text;
                    column_info.TypeIndex = (ColumnTypes)comboTextBox_ColumnType.Value;
                    break;

                default:
                    break;
            }
        }

        private void ColumnEditDialog_FormClosing(object sender, FormClosingEventArgs e)
        {
            Persistence.FormPosSave(this, false);
        }

        private void ColumnEditDialog_Shown(object sender, EventArgs e)
        {
            Persistence.FormPosRestore(this, false);

        }
    }
}
