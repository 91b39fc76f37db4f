/*
 * Edits one hotkey action assignment: a name, an action type, an executable file, parameters and a
 * key combination. The child inputs all feed one handler that re-raises the control's own
 * ValueChanged. Value moves a whole assignment between the child controls and a
 * HotkeyActionAssignment via UniControls.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using lannevik.Dialog;
using lannevik.Framework;
using lannevik.IO.Filesystem;
using lannevik.Generics.Actuator;
using lannevik.Keyboard;

namespace lannevik.Actuator {
  public partial class HotkeyActionAssignmentActuator : UserControl {
    /// <summary>
    /// Limits the file picker to exe, com, bat and cmd files; handed to the picker in Load.
    /// </summary>
    private ExtensionSets extensions = new ExtensionSets(new ExtensionSet("Ausführbare Dateien", new[] {"exe", "com", "bat", "cmd"}));

    private         Mode       mode;
    private         Keys       old_keys;

    public HotkeyActionAssignmentActuator() {
      InitializeComponent();
      // InitializeComponent sets AutoScaleMode to None, so this later assignment is the one that
      // takes effect.
      AutoScaleMode = AutoScaleMode.Font;
    }

    private void HotkeyActionAssignmentActuator_Load(object sender, EventArgs e) {
      // This reapplies the current mode on load, so a List mode set before the control loads is
      // kept.
      PanelMode = mode;

      comboTextBox_HotkeyActionType.Init<HotkeyActionType>("HotkeyActionType", 3, 3, 10);
      // The action type starts as RunProcess until an assignment is pushed through Value.
      comboTextBox_HotkeyActionType.Value = HotkeyActionType.RunProcess;

      filenameSelection_Action.Extensions = extensions;

      Language.Paint(null, this);
    }

    private void IconButton_Remove_Click(object sender, EventArgs e) {
      // ReSharper disable once PossibleNullReferenceException
      (Parent.Parent as VerticalScrollPanel).Remove(this);
    }

    public event EventHandler ValueChanged;

    public object Value {
      get {
        // Each read builds a new object, so editing the returned assignment does not change the
        // control.
        Keyboard.HotkeyActionAssignment hotkeyActionAssignment = new Keyboard.HotkeyActionAssignment();
        UniControls.Pop(this, hotkeyActionAssignment);
        return hotkeyActionAssignment;
      }
      // Anything that is not a HotkeyActionAssignment reaches Push as null.
      set => UniControls.Push(this, value as Keyboard.HotkeyActionAssignment);
    }

    public Type ValueType => typeof(Keyboard.HotkeyActionAssignment);

    /// <summary>
    /// The action type and PanelMode are left as they are.
    /// </summary>
    public void Clear() {
      inputBox_Name.Clear();
      filenameSelection_Action.Value = "";
      hotkeyActuator_Keys.Clear();
      inputBox_Parameters.Clear();
    }

    public xKeys Hotkey {
      // In the designer this reads 0 and ignores writes, so the hotkey control is not touched at
      // design time.
      get => DesignMode ? (xKeys) 0 : hotkeyActuator_Keys.Value;
      set {
        if (DesignMode) return;
        hotkeyActuator_Keys.Value = value;
      }
    }

    /// <summary>
    /// True whenever the current hotkey differs from old_keys.
    /// </summary>
    public bool IsModified => old_keys != hotkeyActuator_Keys.Value;

    private void HotkeyActuator_Hotkey_ValueChanged(object sender, EventArgs e) {
      ValueChanged?.Invoke(this, e);
    }

    public enum Mode {
      Panel,
      List
    }

    [Category("_lannevik")]
    [DefaultValue(typeof(Mode), "HotkeyActionAssignmentActuator.Mode.Panel")]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
    public Mode PanelMode {
      get => mode;
      set {
        mode = value;
        // For example, List shows the remove button and the separator line, and Panel hides both.
        iconButton_Remove.Visible = PanelMode == Mode.List;
        lineControl.Visible       = iconButton_Remove.Visible;
      }
    }

    [Category("_lannevik")]
    [DefaultValue(typeof(HotkeyActuator.HotkeyRestrictions), "HotkeyRestriction.Standard")]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
    public HotkeyActuator.HotkeyRestrictions HotkeyRestriction {
      get => hotkeyActuator_Keys.HotkeyRestriction;
      set => hotkeyActuator_Keys.HotkeyRestriction = value;
    }
  }
}
