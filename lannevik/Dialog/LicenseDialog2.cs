/*
 * Shows a modal license dialog where the user picks Freeware, Trial or Register and submits a
 * license code. Display stores the caller's LicenseCode and tab flags through Init, then calls
 * ShowDialog. Load builds the three tabs and reads the machine ID, and closes at once if none is
 * found. Shown fills the code box and enables tabs from the flags. On OK, data.Code and
 * data.MachineId are set on the shared LicenseCode and a LicenseCheckDialog runs; the caller's
 * object keeps these changes after Display returns.
 */
using lannevik.Actuator;
using lannevik.Basic;
using lannevik.Framework;
using lannevik.Sys;
using lannevik.Types;
using static lannevik.Universal.App;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace lannevik.Dialog
{
    /// <summary>
    /// Apart from the error path in Load, the form closes only through okCancel_Choosen, because
    /// ControlBox is off and okCancel is set never to close the form itself.
    /// </summary>
    public class LicenseDialog2 : xForm
    {
        public LicenseDialog2()
        {
            InitializeComponent();
        }

        #region Variable

        /// <summary>
        /// Used as bit flags: License_Shown ANDs it with each DisplayButtons value to decide which
        /// tab is enabled.
        /// </summary>
        private DisplayButtons show_buttons = DisplayButtons.Shareware;

        private Boolean status;

        private System.Media.SystemSound sound = System.Media.SystemSounds.Exclamation;

        /// <summary>
        /// The caller's object, kept by reference. Shown reads Code from it, and the OK path writes
        /// Code and MachineId back to it.
        /// </summary>
        private LicenseCode data;

        private SuspenderCircle suspender_circle;

        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.Button buttonWebSite;
        private System.Windows.Forms.Button buttonBuyOnline;
        private System.Windows.Forms.Label labelHash;
        private System.Windows.Forms.Label labelHashText;
        private System.Windows.Forms.Label labelPreSelect;
        private TabStrap tabStrap;
        private AutoDockPanel autoDockPanel;
        private FreewareActuator freewareActuator;
        private TrialActuator trialActuator;
        internal RegisterdActuator registerdActuator;
        private System.Windows.Forms.Label label_LicenseType;
        internal OkCancel okCancel;

        #endregion Variable

        #region Function

        private void LicenseOnline_Load(object sender, EventArgs e)
        {
            // Setting.Designtime stops all runtime setup, so no tabs, hash or scaling happen in
            // the designer.
            if (Setting.Designtime) { return; }

            // This is set before the DesignMode check, so it still applies when the rest of Load
            // is skipped.
            okCancel.DetailsEnabled = OkClickStyles.OkCancel;

            if (this.DesignMode) { return; }

            // The tabs are added in this order: Freeware, Trial, Register. License_Shown enables
            // Items[0..2] by position, so the order has to stay the same.
            tabStrap.Items.Clear();
            TabStripItem
                item;

            item = new TabStripItem("FreewarePanel", "Freeware", lannevik.Properties.Resources.freeware_sign, false, freewareActuator);
            tabStrap.Items.Add(item);

            item = new TabStripItem("TrialPanel", "Trial", lannevik.Properties.Resources.trial_sign, true, trialActuator);
            tabStrap.Items.Add(item);

            item = new TabStripItem("RegisterdPanel", "Register", lannevik.Properties.Resources.registerd_sign, true, registerdActuator);
            tabStrap.Items.Add(item);

            Language.Paint(this);

            sound = System.Media.SystemSounds.Exclamation;
            Icon = Credits.Icon;
            status = false;

            // An empty result sends Load to the error branch, which closes the form before
            // ScalePrefix runs.
            var hw = LicenseCode.CreateHardwareHashInet();
            // Without a machine ID the dialog cannot be used, so it shows an error and closes
            // before scaling.
            if (hw.IsNotEmpty())
            {
                labelHashText.Text = hw;
                registerdActuator.textBoxCode.Focus();
            }
            else
            {
                labelHashText.Text = "";

                MessageBox.Show(Language.Translate["LicenseDialog.MsgGeneralError"], "System-Request", MessageBoxButtons.OK, MessageBoxIcon.Error);
                this.Close();
                return;
            }

            // Scaling runs only once a machine ID is shown, because the error branch returns
            // before this line.
            ScalePrefix();
        }

        /// <summary>
        /// This must run before the form is shown, because License_Shown dereferences data. The
        /// default, Shareware, enables only the Trial tab.
        /// </summary>
        private void Init(LicenseCode Data, DisplayButtons ShowButtons = DisplayButtons.Shareware)
        {
            data = Data;

            show_buttons = ShowButtons;
        }

        private void License_Shown(object sender, EventArgs e)
        {
            if (Setting.Designtime) { return; }

            // A null Code shows as an empty text box rather than failing.
            registerdActuator.textBoxCode.Text = (data.Code ?? "");
            // With only Shareware passed, just Items[1] (Trial) is enabled. With Freeware and
            // Registerd combined, Items[0] and Items[2] are enabled and Trial is not.
            this.tabStrap.Items[0].Enabled = ((show_buttons & DisplayButtons.Freeware) != 0);
            this.tabStrap.Items[1].Enabled = ((show_buttons & DisplayButtons.Shareware) != 0);
            this.tabStrap.Items[2].Enabled = ((show_buttons & DisplayButtons.Registerd) != 0);
            this.tabStrap.Focus();

            // The form is placed at its restored position with resizing turned off. This happens
            // after the tabs are set, so it runs once the dialog is visible.
            AsyncScaleRestorePosition(Persistence.FormAndControls.FormResizeMode.Disabled);

            Interaction.ForceForeground(this);
        }

        private void buttonWebSite_Click(object sender, EventArgs e)
        {
            Credits.Web();
        }

        private void buttonBuyOnline_Click(object sender, EventArgs e)
        {
            Credits.Buy();
        }

        /// <summary>
        /// The OkCancel control is set not to close the form itself, so this handler sets
        /// DialogResult and closes. The form stays disabled with a wait cursor while the check
        /// runs, and both are restored after the switch on every path; the form is enabled again
        /// before Close, as a disabled form does not close under Mono.
        /// </summary>
        private void okCancel_Choosen(OkCancelResults Result)
        {
            if (Setting.Designtime) { return; }
            // Disabling the form blocks a second OK or Cancel while the modal license check is
            // running.
            Enabled = false;
            Feedback.WaitCursor(true);
            switch (Result)
            {
                case OkCancelResults.Ok:
                    var selected = tabStrap.Selected;
                    // Only Selected values 0, 2 and 4 change data.Code; any other value submits
                    // the code that was passed in.
                    if (selected == 0)
                        data.Code = "FreewareLicense";
                    if (selected == 2)
                        data.Code = "";
                    if (selected == 4)
                        data.Code = registerdActuator.textBoxCode.Text;
                    // The ID is computed again here rather than read back from labelHashText.
                    data.MachineId = LicenseCode.CreateHardwareHashInet();

                    // The check dialog gets the same LicenseCode object, so it sees the Code and
                    // MachineId set just above. Showing it with this form as owner keeps it modal
                    // over the license dialog.
                    var lcd = new LicenseCheckDialog { Code = data };
                    lcd.ShowDialog(this);
                    // Only a J1102 status ends the dialog with OK; any other status leaves it open
                    // for another attempt.
                    if (lcd.Status == LicenseProperties.J1102)
                    {
                        DialogResult = System.Windows.Forms.DialogResult.OK;
                        Enabled = true;
                        this.Close();
                    }
                    break;

                case OkCancelResults.Cancel:
                    DialogResult = System.Windows.Forms.DialogResult.Cancel;
                    Enabled = true;
                    this.Close();
                    break;
            }
            // This runs after Close as well, so the wait cursor is reset on every path through the
            // switch.
            Feedback.WaitCursor(false);
            Enabled = true;
        }

        /// <summary>
        /// Static entry point that returns OK only after a J1102 check and Cancel otherwise. It
        /// also returns Cancel at design time without building the form.
        /// </summary>
        public static DialogResult Display(Form Owner, LicenseCode Code, DisplayButtons DisplayButtons)
        {
            if (Setting.Designtime)
                return DialogResult.Cancel;

            // MainPartApp is overwritten on the caller's LicenseCode before the dialog sees it.
            Code.MainPartApp = CreditsBase.MasterKey;
            // Init must come before ShowDialog, because Shown dereferences data as soon as the
            // form appears.
            var lod = new LicenseDialog2();
            lod.Init(Code, DisplayButtons);
            return lod.ShowDialog(Owner);
        }

        #endregion Function

        #region Windows Form Designer generated code

        /// <summary>
        /// Only the components container is disposed here. Child controls are disposed by the base
        /// Form.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// Sets CloseFormOn to None so okCancel_Choosen decides when the form closes. Also wires
        /// Load, Shown and Choosen. The DetailsEnabled value set here is replaced by Load at
        /// runtime.
        /// </summary>
        private void InitializeComponent()
        {
            this.okCancel = new OkCancel();
            this.labelHash = new System.Windows.Forms.Label();
            this.labelHashText = new System.Windows.Forms.Label();
            this.labelPreSelect = new System.Windows.Forms.Label();
            this.tabStrap = new TabStrap();
            this.autoDockPanel = new AutoDockPanel();
            this.registerdActuator = new RegisterdActuator();
            this.trialActuator = new TrialActuator();
            this.freewareActuator = new FreewareActuator();
            this.buttonWebSite = new System.Windows.Forms.Button();
            this.buttonBuyOnline = new System.Windows.Forms.Button();
            this.label_LicenseType = new System.Windows.Forms.Label();
            this.autoDockPanel.SuspendLayout();
            this.SuspendLayout();
            // 
            // okCancel
            // 
            this.okCancel.CloseFormOn = OkClickStyles.None;
            this.okCancel.DetailsEnabled = OkClickStyles.All;
            this.okCancel.Dock = System.Windows.Forms.DockStyle.Bottom;
            this.okCancel.Location = new System.Drawing.Point(0, 405);
            this.okCancel.Name = "okCancel";
            this.okCancel.Size = new System.Drawing.Size(646, 22);
            this.okCancel.TabIndex = 7;
            this.okCancel.Choosen += new OkCancelChoosen(this.okCancel_Choosen);
            // 
            // labelHash
            // 
            this.labelHash.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.labelHash.AutoSize = true;
            this.labelHash.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold);
            this.labelHash.Location = new System.Drawing.Point(11, 353);
            this.labelHash.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.labelHash.Name = "labelHash";
            this.labelHash.Size = new System.Drawing.Size(34, 20);
            this.labelHash.TabIndex = 3;
            this.labelHash.Text = "&ID:";
            // 
            // labelHashText
            // 
            this.labelHashText.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.labelHashText.Font = new System.Drawing.Font("Microsoft Sans Serif", 9.75F, System.Drawing.FontStyle.Bold);
            this.labelHashText.Location = new System.Drawing.Point(85, 355);
            this.labelHashText.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.labelHashText.Name = "labelHashText";
            this.labelHashText.Size = new System.Drawing.Size(128, 18);
            this.labelHashText.TabIndex = 4;
            this.labelHashText.Text = " ";
            // 
            // labelPreSelect
            // 
            this.labelPreSelect.AutoSize = true;
            this.labelPreSelect.Font = new System.Drawing.Font("Microsoft Sans Serif", 8.25F, System.Drawing.FontStyle.Bold);
            this.labelPreSelect.Location = new System.Drawing.Point(17, 189);
            this.labelPreSelect.Margin = new System.Windows.Forms.Padding(4, 0, 4, 0);
            this.labelPreSelect.Name = "labelPreSelect";
            this.labelPreSelect.Size = new System.Drawing.Size(61, 17);
            this.labelPreSelect.TabIndex = 2;
            this.labelPreSelect.Text = "Schnell";
            // 
            // tabStrap
            // 
            this.tabStrap.AlwaysActive = false;
            this.tabStrap.Location = new System.Drawing.Point(15, 41);
            this.tabStrap.Name = "tabStrap";
            this.tabStrap.Size = new System.Drawing.Size(622, 31);
            this.tabStrap.TabIndex = 1;
            // 
            // autoDockPanel
            // 
            this.autoDockPanel.Anchor = ((System.Windows.Forms.AnchorStyles)((((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Bottom)
            | System.Windows.Forms.AnchorStyles.Left)
            | System.Windows.Forms.AnchorStyles.Right)));
            this.autoDockPanel.Controls.Add(this.registerdActuator);
            this.autoDockPanel.Controls.Add(this.trialActuator);
            this.autoDockPanel.Controls.Add(this.freewareActuator);
            this.autoDockPanel.Location = new System.Drawing.Point(12, 67);
            this.autoDockPanel.MinimumSize = new System.Drawing.Size(100, 100);
            this.autoDockPanel.Name = "autoDockPanel";
            this.autoDockPanel.Size = new System.Drawing.Size(624, 268);
            this.autoDockPanel.TabIndex = 2;
            // 
            // registerdActuator
            // 
            this.registerdActuator.Location = new System.Drawing.Point(414, 20);
            this.registerdActuator.Name = "registerdActuator";
            this.registerdActuator.Size = new System.Drawing.Size(189, 53);
            this.registerdActuator.TabIndex = 3;
            // 
            // trialActuator
            // 
            this.trialActuator.Location = new System.Drawing.Point(257, 19);
            this.trialActuator.Name = "trialActuator";
            this.trialActuator.Size = new System.Drawing.Size(151, 42);
            this.trialActuator.TabIndex = 2;
            // 
            // freewareActuator
            // 
            this.freewareActuator.Location = new System.Drawing.Point(21, 19);
            this.freewareActuator.Name = "freewareActuator";
            this.freewareActuator.Size = new System.Drawing.Size(121, 58);
            this.freewareActuator.TabIndex = 0;
            // 
            // buttonWebSite
            // 
            this.buttonWebSite.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.buttonWebSite.BackgroundImage = lannevik.Properties.Resources.home;
            this.buttonWebSite.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.buttonWebSite.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.buttonWebSite.Location = new System.Drawing.Point(530, 342);
            this.buttonWebSite.Margin = new System.Windows.Forms.Padding(4);
            this.buttonWebSite.Name = "buttonWebSite";
            this.buttonWebSite.Size = new System.Drawing.Size(45, 45);
            this.buttonWebSite.TabIndex = 5;
            this.buttonWebSite.UseVisualStyleBackColor = true;
            this.buttonWebSite.Click += new System.EventHandler(this.buttonWebSite_Click);
            // 
            // buttonBuyOnline
            // 
            this.buttonBuyOnline.Anchor = System.Windows.Forms.AnchorStyles.Bottom;
            this.buttonBuyOnline.BackgroundImage = lannevik.Properties.Resources.buy1;
            this.buttonBuyOnline.BackgroundImageLayout = System.Windows.Forms.ImageLayout.Stretch;
            this.buttonBuyOnline.ImageAlign = System.Drawing.ContentAlignment.MiddleLeft;
            this.buttonBuyOnline.Location = new System.Drawing.Point(588, 342);
            this.buttonBuyOnline.Margin = new System.Windows.Forms.Padding(4);
            this.buttonBuyOnline.Name = "buttonBuyOnline";
            this.buttonBuyOnline.Size = new System.Drawing.Size(45, 45);
            this.buttonBuyOnline.TabIndex = 6;
            this.buttonBuyOnline.UseVisualStyleBackColor = true;
            this.buttonBuyOnline.Click += new System.EventHandler(this.buttonBuyOnline_Click);
            // 
            // label_LicenseType
            // 
            this.label_LicenseType.AutoSize = true;
            this.label_LicenseType.Font = new System.Drawing.Font("Microsoft Sans Serif", 10.8F, System.Drawing.FontStyle.Bold, System.Drawing.GraphicsUnit.Point, ((byte)(0)));
            this.label_LicenseType.Location = new System.Drawing.Point(12, 14);
            this.label_LicenseType.Name = "label_LicenseType";
            this.label_LicenseType.Size = new System.Drawing.Size(178, 22);
            this.label_LicenseType.TabIndex = 0;
            this.label_LicenseType.Text = "label_LicenseType";
            // 
            // LicenseDialog2
            // 
            this.ClientSize = new System.Drawing.Size(646, 427);
            this.ControlBox = false;
            this.Controls.Add(this.label_LicenseType);
            this.Controls.Add(this.autoDockPanel);
            this.Controls.Add(this.tabStrap);
            this.Controls.Add(this.labelPreSelect);
            this.Controls.Add(this.okCancel);
            this.Controls.Add(this.buttonWebSite);
            this.Controls.Add(this.buttonBuyOnline);
            this.Controls.Add(this.labelHashText);
            this.Controls.Add(this.labelHash);
            this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedToolWindow;
            this.KeyPreview = true;
            this.Margin = new System.Windows.Forms.Padding(4);
            this.MaximizeBox = false;
            this.MinimizeBox = false;
            this.MinimumSize = new System.Drawing.Size(600, 308);
            this.Name = "LicenseDialog2";
            this.StartPosition = System.Windows.Forms.FormStartPosition.CenterScreen;
            this.Text = "License";
            this.Load += new System.EventHandler(this.LicenseOnline_Load);
            this.Shown += new System.EventHandler(this.License_Shown);
            this.autoDockPanel.ResumeLayout(false);
            this.ResumeLayout(false);
            this.PerformLayout();
        }

        #endregion
    }
}
