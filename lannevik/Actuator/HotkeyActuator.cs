/*
 * Lets the user record a keyboard shortcut in an edit box. Pressing the activation key with no
 * modifiers, or double-clicking, starts capture: the current pair is saved and cleared, and the
 * control subscribes to the KeyHook events. While capturing, hook events run on the control's
 * thread and are marked handled. Each key down updates the modifiers and key code, and a valid
 * combination that passes HotkeyRestriction ends capture and raises ValueChanged. Escape restores
 * the saved pair, and losing focus clears an unfinished one.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

using lannevik.Basic.Colors;
using lannevik.Interface;
using lannevik.Keyboard;
using lannevik.Transform;

namespace lannevik.Actuator {
  public class HotkeyActuator : EditBox {

    // actual pair of keys
    xKeys key_code;
    /// <summary>
    /// Kept apart from key_code so that modifier-only presses can be shown while capturing; KeyData
    /// and Value recombine the two with a bitwise OR.
    /// </summary>
    xKeys modifiers;

    // pair held before capture started
    xKeys saved_key_code;
    xKeys saved_modifiers;

    /// <summary>
    /// True only between Activate and Deactivate; the hook handlers do nothing while it is false.
    /// </summary>
    bool active;

    /// <summary>
    /// Read in the constructor so that Deactivate can restore them after the active colors.
    /// </summary>
    Color default_backcolor;
    Color default_forecolor;

    ToolTip tool_tip;

    public HotkeyActuator() {
      default_backcolor = BackColor;
      default_forecolor = ForeColor;
      // Together with the override whose setter ignores assignments, this keeps an empty menu on
      // the control.
      base.ContextMenu = new ContextMenu();

      DoubleClick += HotkeyActuator_DoubleClick;
      GotFocus += HotkeyActuator_GotFocus;
      LostFocus += HotkeyActuator_LostFocus;
      MouseHover += HotkeyActuator_MouseHover;
      MouseLeave += HotkeyActuator_MouseLeave;

      tool_tip = new ToolTip();
      UpdateToolTip();

      KeyPress += HotkeyControl_KeyPress;
      KeyUp += HotkeyControl_KeyUp;
      KeyDown += HotkeyControl_KeyDown;
    }

    /// <summary>
    /// Invoke reruns the one-argument overload on the control's thread, which owns the fields and
    /// the text.
    /// </summary>
    void KeyHook_KeyDown(object sender, xKeyEventArgs e) {
      if (!active)
        return; // we don't need the keyboard hook at this point
      Invoke(new Action<xKeyEventArgs>(KeyHook_KeyDown), e);
    }

    void KeyHook_KeyDown(xKeyEventArgs e) {
      e.Handled = true; // we don't want the key to propagate
      // A repeated key down for a combination already held changes nothing.
      if (modifiers == e.Modifiers && e.KeyCode == key_code)
        return;

      // Escape cancels capture and brings back the pair saved by Activate.
      if (e.KeyCode == xKeys.Escape) {
        Deactivate();
        key_code = saved_key_code;
        modifiers = saved_modifiers;
        UpdateText();
        return;
      }

      modifiers = e.Modifiers;
      // A key down that carries only modifiers updates the modifiers shown and keeps capturing.
      if (e.KeyCode != xKeys.NoKey) {
        key_code = e.KeyCode;

        if (IsValidKeyCode(key_code)) {
          bool valid = true;
          // Each restriction overwrites valid in turn. With Standard, Shift+A and Alt+A are
          // refused, Shift+Alt+A passes, and any Windows combination is refused. With Full, every
          // valid key code is accepted.
          if ((modifiers & xKeys.Shift) != 0
            && (HotkeyRestriction & HotkeyRestrictions.ShiftCombined) != 0) {
            valid = (modifiers & xKeys.Control) != 0
              || (modifiers & xKeys.Alt) != 0
              || (modifiers & xKeys.Windows) != 0;
          }

          if ((modifiers & xKeys.Alt) != 0
            && (HotkeyRestriction & HotkeyRestrictions.AltCombined) != 0) {
            valid = (modifiers & xKeys.Control) != 0
              || (modifiers & xKeys.Shift) != 0
              || (modifiers & xKeys.Windows) != 0;
          }

          if ((modifiers & xKeys.Windows) != 0
            && (HotkeyRestriction & HotkeyRestrictions.NoWindows) != 0) {
            valid = false;
          }

          // A refused combination stays on screen and capture goes on until another key, Escape or
          // focus loss.
          if (valid) {
            Deactivate();
            ValueChanged?.Invoke(this, new EventArgs());
          }
        }
      }
      UpdateText();
    }

    void KeyHook_KeyUp(object sender, xKeyEventArgs e) {
      if (!active)
        return; // we don't need the keyboard hook at this point
      Invoke(new Action<xKeyEventArgs>(KeyHook_KeyUp), e);
    }

    /// <summary>
    /// Key up only refreshes the modifiers, so releasing Ctrl before a key has been chosen removes
    /// it from the text.
    /// </summary>
    void KeyHook_KeyUp(xKeyEventArgs e) {
      e.Handled = true; // we don't want the key to propagate
      modifiers = e.Modifiers;
      UpdateText();
    }

    void HotkeyActuator_DoubleClick(object sender, EventArgs e) {
      Activate();
    }

    /// <summary>
    /// The pair is saved before it is cleared so that Escape can restore it.
    /// </summary>
    void Activate() {
      active = true;
      saved_key_code = key_code;
      saved_modifiers = modifiers;
      key_code = xKeys.NoKey;
      modifiers = xKeys.NoKey;
      BackColor = ActiveBackColor;
      ForeColor = ActiveForeColor;
      UpdateText();
      KeyHook.KeyDown += KeyHook_KeyDown;
      KeyHook.KeyUp += KeyHook_KeyUp;
    }

    /// <summary>
    /// Unsubscribing stops global key handling as soon as capture ends.
    /// </summary>
    void Deactivate() {
      active = false;
      KeyHook.KeyDown -= KeyHook_KeyDown; // we don't need the keyboard hook any longer.
      KeyHook.KeyUp -= KeyHook_KeyUp;
      BackColor = default_backcolor;
      ForeColor = default_forecolor;
    }

    /// <summary>
    /// Hovering shows the same tooltip as gaining focus.
    /// </summary>
    void HotkeyActuator_MouseHover(object? sender, EventArgs e) {
      HotkeyActuator_GotFocus(sender, e);
    }

    void HotkeyActuator_MouseLeave(object? sender, EventArgs e) {
      tool_tip?.Hide(this);
    }

    void HotkeyActuator_GotFocus(object? sender, EventArgs e) {
      UpdateToolTip();
    }

    /// <summary>
    /// Focus loss matters only during capture.
    /// </summary>
    void HotkeyActuator_LostFocus(object sender, EventArgs e) {
      if (!active)
        return;

      Deactivate();
      tool_tip?.Hide(this);
      // Capture ends with an accepted combination only through the key handler, which deactivates
      // first; so a combination still held here was refused or is incomplete, and is cleared
      // together with its modifiers.
      key_code = xKeys.NoKey;
      modifiers = xKeys.NoKey;
      UpdateText();
    }

    public override ContextMenu? ContextMenu { get { return base.ContextMenu; } set { } }

    /// <summary>
    /// A key code outside the accepted ranges is reset to NoKey, so the text shows only the
    /// modifiers; a space is appended to the text.
    /// </summary>
    void UpdateText() {
      if (!IsValidKeyCode(key_code))
        key_code = xKeys.NoKey;
      base.Value = KeyData.ToText() + " ";
    }

    /// <summary>
    /// The activation key pressed alone starts capture; with any modifier held it is ignored.
    /// </summary>
    void HotkeyControl_KeyDown(object? sender, KeyEventArgs e) {
      if (!active && e.Modifiers == Keys.None
        && e.KeyCode == (Keys)ActivationKey) {
        Activate();
        e.Handled = true;
      }
    }

    /// <summary>
    /// Key up and key press are marked handled so that typing never edits the text directly.
    /// </summary>
    void HotkeyControl_KeyUp(object? sender, KeyEventArgs e) {
      e.Handled = true;
    }

    void HotkeyControl_KeyPress(object? sender, KeyPressEventArgs e) {
      e.Handled = true;
    }

    public override event EventHandler? ValueChanged;
    /// <summary>
    /// The getter returns modifiers and key code combined; the setter splits a combined value with
    /// the xKeys.Modifiers mask.
    /// </summary>
    [DefaultValue(xKeys.NoKey)]
    public override dynamic? Value {
      get {
        return modifiers | key_code;
      }
      set {
        key_code = value & ~xKeys.Modifiers;
        modifiers = value & xKeys.Modifiers;
        UpdateText();
      }
    }
    public override Type ValueType { get { return typeof(xKeys); } }

    /// <summary>
    /// Resets the pair through Value so the text is rebuilt before the base clear.
    /// </summary>
    public new void Clear() {
      Value = xKeys.NoKey;
      base.Clear();
    }

    /// <summary>
    /// Fills in the activation key's name in the translated caption and shows it below the control
    /// for 5000 ms.
    /// </summary>
    void UpdateToolTip() {
      if (tool_tip == null)
        return;
      tool_tip.ToolTipTitle = Framework.Language.Translate["HotKey.Title"];
      String str = Framework.Language.Translate["HotKey.Caption"]
        .Replace("%Key%", (string)ActivationKey.ToText());
      tool_tip.Show(str, this, 0, Height, 5000);
    }


    [DefaultValue("None")]
    public override string Text { get; set; } = "None";

    [DefaultValue(Keys.F2)]
    public xKeys ActivationKey { get; set; } = xKeys.F2;

    public Color ActiveBackColor { get; set; } = ColorsConst.HighlightActiveBackColor;
    public Color ActiveForeColor { get; set; } = Color.White;

    /// <summary>
    /// Flags combine: Full adds no restriction, and Standard sets all three.
    /// </summary>
    [Flags()]
    public enum HotkeyRestrictions {
      Full = 0,
      NoWindows = 1,
      ShiftCombined = 2,
      AltCombined = 4,
      Combined = ShiftCombined | AltCombined,
      Standard = NoWindows | Combined,
    }

    [Category("_lannevik"),
    DesignerSerializationVisibility(DesignerSerializationVisibility.Visible),
    DefaultValue(typeof(HotkeyRestrictions), "HotkeyRestriction.Standard")]
    public HotkeyRestrictions HotkeyRestriction { get; set; } = HotkeyRestrictions.Standard;

    public xKeys KeyCode {
      get { return key_code; }
      set {
        key_code = value;
        UpdateText();
      }
    }

    public xKeys Modifiers {
      get { return modifiers; }
      set {
        modifiers = value;
        UpdateText();
      }
    }

    public xKeys KeyData { get { return modifiers | key_code; } }

    /// <summary>
    /// Accepts only key codes inside the listed xKeys ranges; any other code makes UpdateText reset
    /// it to NoKey and keeps KeyHook_KeyDown from accepting it.
    /// </summary>
    bool IsValidKeyCode(xKeys KeyCode) {
#pragma warning disable CS0162 // Unerreichbarer Code wurde entdeckt.
      return false
        || (KeyCode >= xKeys.D0 && KeyCode <= xKeys.D9)
        || (KeyCode >= xKeys.A && KeyCode <= xKeys.Z)
        || (KeyCode >= xKeys.NumPad0 && KeyCode <= xKeys.NumPad9)
        || (KeyCode >= xKeys.F1 && KeyCode <= xKeys.F24)
        || (KeyCode >= xKeys.Back && KeyCode <= xKeys.Return)
        || (KeyCode >= xKeys.Pause && KeyCode <= xKeys.Capital)
        || (KeyCode >= xKeys.Space && KeyCode <= xKeys.Down)
        || (KeyCode >= xKeys.PrintScreen && KeyCode <= xKeys.Delete)
        || (KeyCode >= xKeys.Multiply && KeyCode <= xKeys.Divide)
        || (KeyCode >= xKeys.OemSemicolon && KeyCode <= xKeys.OemBackslash)
        || (KeyCode >= xKeys.Play && KeyCode <= xKeys.OemClear)
        ;
    }

    [DefaultValue(false)]
    public bool IsActive { get { return active; } }
  }
}
