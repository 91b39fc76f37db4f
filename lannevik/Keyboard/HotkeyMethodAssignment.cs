/*
 * Pairs a method name with a key combination held as xKeys, so one hotkey binding can be
 * serialized, compared and shown as text. EqualKeys compares only KeyData and ignores the method
 * name.
 */
using lannevik.Transform;
using System;
using System.Windows.Forms;

namespace lannevik.Keyboard
{
  [Serializable]
  public class HotkeyMethodAssignment
  {
    public string MethodName = "";

    public xKeys KeyData;

    internal xKeys OldKeys;

    public HotkeyMethodAssignment()
    {
    }

    public HotkeyMethodAssignment(string MethodName, xKeys Shortcut)
    {
      this.MethodName = MethodName;
      KeyData = Shortcut;
    }

    public HotkeyMethodAssignment(string Name, Keys Shortcut, bool WinKey)
    {
      MethodName = Name;
      KeyData = (xKeys)Shortcut;
      // The Windows flag is merged into the combination as the left Windows key, so the Windows
      // key is stored as part of KeyData.
      if (WinKey) KeyData = KeyData | xKeys.LWin;
    }

    public HotkeyMethodAssignment(string Name, xKeys Shortcut, xKeys OldKeys)
      : this(Name, Shortcut)
    {
      this.OldKeys = OldKeys;
    }

    public static bool Compare(xKeys ShortCut, xKeyEventArgs e)
    {
      return e.Keys == ShortCut;
    }

    public override string ToString()
    {
      return ToString(KeyData);
    }

    public static string ToString(Keys Key)
    {
      return ToString((xKeys)Key);
    }

    public static string ToString(xKeys Key)
    {
      return xKeysTo.ToText(Key).ToString();
    }

    public bool EqualKeys(HotkeyMethodAssignment Hotkey)
    {
      return KeyData == Hotkey.KeyData;
    }
  }
}
