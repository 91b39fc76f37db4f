namespace lannevik.Actuator {
  // ReSharper disable once UnusedMember.Global
  public partial class HotkeyActionAssignmentActuator {
    /// <summary>
    /// Required designer variable.
    /// </summary>
    private System.ComponentModel.IContainer components = null;

    /// <summary>
    /// Clean up any resources being used.
    /// </summary>
    /// <param name="disposing">true if managed resources should be disposed; otherwise, false.</param>
    protected override void Dispose(bool disposing) {
      if (disposing && (components != null)) {
        components.Dispose();
      }

      base.Dispose(disposing);
    }

    #region Component Designer generated code

    /// <summary>
    /// Required method for Designer support - do not modify
    /// the contents of this method with the code editor.
    /// </summary>
    private void InitializeComponent() {
      label_Name         = new System.Windows.Forms.Label();
      label_Action       = new System.Windows.Forms.Label();
      inputBox_Parameters = new System.Windows.Forms.TextBox();
      label_HotKey       = new System.Windows.Forms.Label();
      label_Parameters   = new System.Windows.Forms.Label();
      inputBox_Name      = new System.Windows.Forms.TextBox();
      label_ActionType   = new System.Windows.Forms.Label();
      lineControl        = new LineControl();
      filenameSelection_Action = new Dialog.FileOpenSelectionBox();
      iconButton_Remove  = new IconButton();
      hotkeyActuator_Keys      = new HotkeyActuator();
      comboTextBox_HotkeyActionType = new ComboTextBox();
      SuspendLayout();


      //   = label_Name
      label_Name.AutoSize = true;
      label_Name.Location = new System.Drawing.Point(-1, 6);
      label_Name.Name = "label_Name";
      label_Name.Size = new System.Drawing.Size(44, 16);
      label_Name.TabIndex = 2;
      label_Name.Text = "Name";

      //   = label_Action
      label_Action.AutoSize = true;
      label_Action.Location = new System.Drawing.Point(179, 7);
      label_Action.Name = "label_Action";
      label_Action.Size = new System.Drawing.Size(44, 16);
      label_Action.TabIndex = 6;
      label_Action.Text = "Action";

      //   = inputBox_Parameters
      inputBox_Parameters.Anchor = (System.Windows.Forms.AnchorStyles) (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right));
      inputBox_Parameters.BackColor = System.Drawing.SystemColors.Window;
      inputBox_Parameters.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
      inputBox_Parameters.Font = new System.Drawing.Font("Courier New", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte) (0)));
      inputBox_Parameters.Location = new System.Drawing.Point(182, 57);
      inputBox_Parameters.Name = "inputBox_Parameters";
      inputBox_Parameters.Size = new System.Drawing.Size(268, 24);
      inputBox_Parameters.TabIndex = 11;
      inputBox_Parameters.TextChanged += new System.EventHandler(HotkeyActuator_Hotkey_ValueChanged);

      //   = label_HotKey
      label_HotKey.AutoSize = true;
      label_HotKey.BackColor = System.Drawing.Color.Transparent;
      label_HotKey.Location = new System.Drawing.Point(-1, 43);
      label_HotKey.Name = "label_HotKey";
      label_HotKey.Size = new System.Drawing.Size(51, 16);
      label_HotKey.TabIndex = 8;
      label_HotKey.Text = "HotKey";

      //   = label_Parameters
      label_Parameters.AutoSize = true;
      label_Parameters.Location = new System.Drawing.Point(181, 44);
      label_Parameters.Name = "label_Parameters";
      label_Parameters.Size = new System.Drawing.Size(47, 16);
      label_Parameters.TabIndex = 10;
      label_Parameters.Text = "Param";

      //   = inputBox_Name
      inputBox_Name.BackColor = System.Drawing.SystemColors.Window;
      inputBox_Name.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
      inputBox_Name.Font = new System.Drawing.Font("Courier New", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte) (0)));
      inputBox_Name.Location = new System.Drawing.Point(2, 21);
      inputBox_Name.Name = "inputBox_Name";
      inputBox_Name.Size = new System.Drawing.Size(80, 24);
      inputBox_Name.TabIndex = 3;
      inputBox_Name.TextChanged += new System.EventHandler(HotkeyActuator_Hotkey_ValueChanged);

      //   = label_ActionType
      label_ActionType.AutoSize = true;
      label_ActionType.Location = new System.Drawing.Point(82, 5);
      label_ActionType.Name = "label_ActionType";
      label_ActionType.Size = new System.Drawing.Size(31, 16);
      label_ActionType.TabIndex = 4;
      label_ActionType.Text = "Typ";

      //   = lineControl
      lineControl.BackColor = System.Drawing.SystemColors.ActiveBorder;
      lineControl.Dock = System.Windows.Forms.DockStyle.Top;
      lineControl.Enabled = false;
      lineControl.ForeColor = System.Drawing.SystemColors.ActiveBorder;
      lineControl.Location = new System.Drawing.Point(0, 0);
      lineControl.Margin = new System.Windows.Forms.Padding(0);
      lineControl.Name = "lineControl";
      lineControl.Size = new System.Drawing.Size(450, 2);
      lineControl.TabIndex = 1;

      //   = filenameSelection_Action
      filenameSelection_Action.Anchor = (System.Windows.Forms.AnchorStyles) (((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Left) | System.Windows.Forms.AnchorStyles.Right));
      filenameSelection_Action.BackColor = System.Drawing.Color.Transparent;
      filenameSelection_Action.Filename = "";
      filenameSelection_Action.Location = new System.Drawing.Point(182, 21);
      filenameSelection_Action.Margin = new System.Windows.Forms.Padding(1);
      filenameSelection_Action.Name = "filenameSelection_Action";
      filenameSelection_Action.Padding = new System.Windows.Forms.Padding(1);
      filenameSelection_Action.Size = new System.Drawing.Size(263, 26);
      filenameSelection_Action.TabIndex = 7;
      filenameSelection_Action.UsageMode = lannevik.Dialog.FileFolderUsageMode.OpenFile;
      filenameSelection_Action.Value = "";
      filenameSelection_Action.ValueChanged += new System.EventHandler(HotkeyActuator_Hotkey_ValueChanged);

      //   = iconButton_Remove
      iconButton_Remove.Anchor = (System.Windows.Forms.AnchorStyles) ((System.Windows.Forms.AnchorStyles.Top | System.Windows.Forms.AnchorStyles.Right));
      iconButton_Remove.FlatAppearance.BorderSize = 0;
      iconButton_Remove.FlatStyle = System.Windows.Forms.FlatStyle.Flat;
      iconButton_Remove.Image = lannevik.Properties.Resources.cross;
      iconButton_Remove.Location = new System.Drawing.Point(427, 2);
      iconButton_Remove.Name = "iconButton_Remove";
      iconButton_Remove.Size = new System.Drawing.Size(18, 18);
      iconButton_Remove.TabIndex = 0;
      iconButton_Remove.UseVisualStyleBackColor = true;
      iconButton_Remove.Click += new System.EventHandler(IconButton_Remove_Click);

      //   = hotkeyActuator_Keys
      hotkeyActuator_Keys.ActivationKey = (lannevik.Keyboard.xKeys) (113);
      hotkeyActuator_Keys.ActiveBackColor = System.Drawing.SystemColors.MenuHighlight;
      hotkeyActuator_Keys.ActiveForeColor = System.Drawing.Color.White;
      hotkeyActuator_Keys.BackColor = System.Drawing.SystemColors.Window;
      hotkeyActuator_Keys.BorderStyle = System.Windows.Forms.BorderStyle.FixedSingle;
      hotkeyActuator_Keys.Font = new System.Drawing.Font("Courier New", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte) (0)));
      hotkeyActuator_Keys.HotkeyRestriction = HotkeyActuator.HotkeyRestrictions.Standard;
      hotkeyActuator_Keys.KeyCode = (lannevik.Keyboard.xKeys) (0);
      hotkeyActuator_Keys.Location = new System.Drawing.Point(1, 57);
      hotkeyActuator_Keys.MinimumSize = new System.Drawing.Size(10, 10);
      hotkeyActuator_Keys.Modifiers = (lannevik.Keyboard.xKeys) (0);
      hotkeyActuator_Keys.Name = "hotkeyActuator_Keys";
      hotkeyActuator_Keys.Size = new System.Drawing.Size(173, 24);
      hotkeyActuator_Keys.TabIndex = 9;
      hotkeyActuator_Keys.Text = "";
      hotkeyActuator_Keys.ValueChanged += new System.EventHandler(HotkeyActuator_Hotkey_ValueChanged);

      //   = comboTextBox_HotkeyActionType
      comboTextBox_HotkeyActionType.EmptyAllowed = false;
      comboTextBox_HotkeyActionType.Font = new System.Drawing.Font("Microsoft Sans Serif", 9F, System.Drawing.FontStyle.Regular, System.Drawing.GraphicsUnit.Point, ((byte) (0)));
      comboTextBox_HotkeyActionType.Index = -1;
      comboTextBox_HotkeyActionType.Location = new System.Drawing.Point(85, 21);
      comboTextBox_HotkeyActionType.Margin = new System.Windows.Forms.Padding(0);
      comboTextBox_HotkeyActionType.Name = "comboTextBox_HotkeyActionType";
      comboTextBox_HotkeyActionType.Size = new System.Drawing.Size(89, 21);
      comboTextBox_HotkeyActionType.TabIndex = 5;
      comboTextBox_HotkeyActionType.ValueChanged += new System.EventHandler(HotkeyActuator_Hotkey_ValueChanged);

      //   = HotkeyActionAssignmentActuator
      AutoScaleMode = System.Windows.Forms.AutoScaleMode.None;
      Controls.Add(lineControl);
      Controls.Add(label_Name);
      Controls.Add(filenameSelection_Action);
      Controls.Add(iconButton_Remove);
      Controls.Add(label_Action);
      Controls.Add(inputBox_Parameters);
      Controls.Add(label_HotKey);
      Controls.Add(hotkeyActuator_Keys);
      Controls.Add(label_Parameters);
      Controls.Add(comboTextBox_HotkeyActionType);
      Controls.Add(inputBox_Name);
      Controls.Add(label_ActionType);
      Margin = new System.Windows.Forms.Padding(0);
      Name = "HotkeyActionAssignmentActuator";
      Size = new System.Drawing.Size(450, 92);
      Load += new System.EventHandler(HotkeyActionAssignmentActuator_Load);
      ResumeLayout(false);
      PerformLayout();
    }

    #endregion

    private  LineControl                lineControl;
    private  System.Windows.Forms.Label label_Name;
    private  Dialog.FileOpenSelectionBox filenameSelection_Action;
    private  IconButton                iconButton_Remove;
    private  System.Windows.Forms.Label label_Action;
    private  System.Windows.Forms.TextBox inputBox_Parameters;
    private  System.Windows.Forms.Label label_HotKey;
    private  System.Windows.Forms.Label label_Parameters;
    private  HotkeyActuator      hotkeyActuator_Keys;
    private  ComboTextBox              comboTextBox_HotkeyActionType;
    private  System.Windows.Forms.TextBox              inputBox_Name;
    private  System.Windows.Forms.Label label_ActionType;
  }
}
