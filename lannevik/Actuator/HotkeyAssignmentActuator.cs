/*
 * Pairs a label showing a method name with a HotkeyActuator for its shortcut. Value takes and
 * returns a HotkeyMethodAssignment, and it remembers the keys it was given so that IsModified can
 * tell if the shortcut changed. ValueChanged is forwarded from the inner actuator.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using lannevik.Interface;
using lannevik.Keyboard;

namespace lannevik.Actuator {
  public class HotkeyAssignmentActuator : UserControl, ValueInterface {
    String? method_name;
    xKeys old_keys;

    IContainer? components = null;
    ValueLabel valueLabel_FunctionName;
    HotkeyActuator hotkeyActuator_Hotkey;

    public HotkeyAssignmentActuator() {
      InitializeComponent();
      AutoScaleMode = AutoScaleMode.None;
    }

    public event EventHandler? ValueChanged;

    /// <summary>
    /// In design mode the value is neither built nor applied.
    /// </summary>
    public object? Value {
      get {
        if (DesignMode)
          return null;

        return new HotkeyMethodAssignment(method_name, hotkeyActuator_Hotkey.Value, old_keys);
      }
      // The value must be a HotkeyMethodAssignment; its keys become both the baseline for
      // IsModified and the shown shortcut.
      set {
        if (DesignMode)
          return;

        method_name = (value as HotkeyMethodAssignment).MethodName;
        old_keys = (value as HotkeyMethodAssignment).KeyData;
        valueLabel_FunctionName.Text = method_name;
        hotkeyActuator_Hotkey.Value = old_keys;
      }
    }

    public Type ValueType { get { return typeof(HotkeyMethodAssignment); } }

    public Keys Hotkey {
      get {
        if (DesignMode)
          return Keys.None;
        return hotkeyActuator_Hotkey.Value;
      }
      set {
        if (DesignMode)
          return;
        hotkeyActuator_Hotkey.Value = value;
      }
    }

    /// <summary>
    /// Compares the current shortcut with the one last set through Value.
    /// </summary>
    public bool IsModified { get { return old_keys != hotkeyActuator_Hotkey.Value; } }

    private void hotkeyActuator_Hotkey_ValueChanged(object? sender, EventArgs e) {
      ValueChanged?.Invoke(this, e);
    }

    /// <summary>
    /// Splits the width in half: with Width 462 and Padding.Left 3, both parts are 228 wide and the
    /// actuator starts at 231.
    /// </summary>
    private void HotkeyAssignmentActuator_SizeChanged(object sender, EventArgs e) {
      int width = Width / 2 - Padding.Left;
      valueLabel_FunctionName.Width = width;
      hotkeyActuator_Hotkey.Left = width + Padding.Left;
      hotkeyActuator_Hotkey.Width = width;
    }

    protected override void Dispose(bool disposing) {
      if (disposing && (components != null)) {
        components.Dispose();
      }
      base.Dispose(disposing);
    }

    private void InitializeComponent() {
      this.hotkeyActuator_Hotkey = new HotkeyActuator();
      this.valueLabel_FunctionName = new ValueLabel();
      this.SuspendLayout();
      // 
      // hotkeyActuator_Hotkey
      // 
      this.hotkeyActuator_Hotkey.ActivationKey = xKeys.F2;
      this.hotkeyActuator_Hotkey.ActiveBackColor = SystemColors.MenuHighlight;
      this.hotkeyActuator_Hotkey.ActiveForeColor = Color.White;
      this.hotkeyActuator_Hotkey.BackColor = SystemColors.Window;
      this.hotkeyActuator_Hotkey.HotkeyRestriction = HotkeyActuator.HotkeyRestrictions.Standard;
      this.hotkeyActuator_Hotkey.KeyCode = xKeys.NoKey;
      this.hotkeyActuator_Hotkey.Location = new Point(174, 0);
      this.hotkeyActuator_Hotkey.MinimumSize = new Size(10, 10);
      this.hotkeyActuator_Hotkey.Modifiers = xKeys.NoKey;
      this.hotkeyActuator_Hotkey.Name = "hotkeyActuator_Hotkey";
      this.hotkeyActuator_Hotkey.Size = new Size(285, 22);
      this.hotkeyActuator_Hotkey.TabIndex = 1;
      this.hotkeyActuator_Hotkey.ValueChanged += new EventHandler(this.hotkeyActuator_Hotkey_ValueChanged);
      // 
      // valueLabel_FunctionName
      // 
      this.valueLabel_FunctionName.AutoSize = true;
      this.valueLabel_FunctionName.Dock = DockStyle.Left;
      this.valueLabel_FunctionName.Location = new Point(0, 0);
      this.valueLabel_FunctionName.Name = "valueLabel_FunctionName";
      this.valueLabel_FunctionName.Size = new Size(168, 16);
      this.valueLabel_FunctionName.TabIndex = 0;
      this.valueLabel_FunctionName.Text = "valueLabel_FunctionName";
      this.valueLabel_FunctionName.Value = "valueLabel_FunctionName";
      // 
      // HotkeyAssignmentActuator
      // 
      this.AutoScaleMode = AutoScaleMode.None;
      this.Controls.Add(this.hotkeyActuator_Hotkey);
      this.Controls.Add(this.valueLabel_FunctionName);
      this.Name = "HotkeyAssignmentActuator";
      this.Size = new Size(462, 23);
      this.SizeChanged += new EventHandler(this.HotkeyAssignmentActuator_SizeChanged);
      this.ResumeLayout(false);
      this.PerformLayout();
    }
  }
}
