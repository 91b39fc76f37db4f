/*
 * Lets the user choose a printing output type and its options, kept in a PrinterSelectionSetting
 * that is persisted between uses. Load prepares the form and the file filters. Shown loads the
 * stored setting under the key "PrinterSelectionSetting" and pushes it into the controls.
 * FormClosing pulls the control values back and saves them under the same key, and Value exposes
 * the result.
 */
namespace lannevik.Dialog
    {
    using System;
    using System.Windows.Forms;
    using Actuator;
    using Actuator.Dialog;
    using Framework;
    using static lannevik.Framework.Persistence;

    using Generics.Actuator;
    using lannevik.IO.Filesystem;
    using Universal;

    /// <summary>
    /// Selection of the printing output
    /// </summary>
    public partial class PrinterSelectionDialog : xForm
        {
        /// <summary>
        /// OptionsGroupBox
        /// </summary>
        public class OptionsGroupBox : SelectorGroupBox<PrintingOutputType>
            {
            /// <summary>
            /// Fixes the generic selector group to PrintingOutputType so the designer can create it
            /// for the output-type box.
            /// </summary>
            public OptionsGroupBox() { }
            }

        public PrinterSelectionDialog()
            {
            InitializeComponent();
            }
        static ExtensionSet ExtSetExe = new ExtensionSet("Programme", "exe", true, true, true);
        static ExtensionSet ExtSetAll = new ExtensionSet("Alle", "*");

        /// <summary>
        /// Shown replaces this default instance with the loaded one, so Value returns it only
        /// before Shown.
        /// </summary>
        private PrinterSelectionSetting setting = new PrinterSelectionSetting();

        private void PrinterSelectionDialog_Load(Object sender, EventArgs e)
            {
            Language.Paint(this);
            Scale(Setting.FontSize, true);
            FormAndControls.FormPosRestore(this, FormAndControls.FormResizeMode.Disabled);

            // Preview is selected here, before Shown pushes the stored setting into the controls.
            selectorButton_Preview.Selected = true;

            fileSelection_PdfToolPathFilename.Extensions = new ExtensionSets(ExtSetExe, ExtSetAll);
            }

        private void PrinterSelectionDialog_Shown(Object sender, EventArgs e)
            {
            // load latest setting
            setting = Persistence.ApplicationOptions.Load<PrinterSelectionSetting>("PrinterSelectionSetting", true);

            UniControls.Push(this, setting);
            }

        private void PrinterSelectionDialog_FormClosing(Object sender, FormClosingEventArgs e)
            {
            FormAndControls.FormPosSave(this);
            // Pop copies the control values into setting before Save, so both the saved setting
            // and Value hold the user's last choices.
            UniControls.Pop(this, setting);
            Persistence.ApplicationOptions.Save<PrinterSelectionSetting>("PrinterSelectionSetting", setting);
            }
        #region Properties
        /// <summary>
        /// PrinterSelectionSetting
        /// </summary>
        public PrinterSelectionSetting Value
            { 
            get
                {
                return this.setting;
                }
            }
        #endregion

        private void printerSelector_PreselectedPrinter_ValueChanged(Object sender, EventArgs e)
            {
            // The preselected printer goes into setting as soon as the selector's value changes.
            setting.PreselectedPrinter = printerSelector_PreselectedPrinter.Value;
            }
        }
    }
