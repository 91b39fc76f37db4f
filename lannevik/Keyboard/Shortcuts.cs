/*
 * Extension methods that test whether a key event matches a Keys shortcut and turn a shortcut into
 * text made of translated modifier names followed by the key.
 */
using System.Windows.Forms;
using lannevik.Text;
using lannevik.Framework;

namespace lannevik.Keyboard
{
public static class Shortcuts
{ private static int filter = 0x70000; 
  private static int Filter {get{return filter;}}
  public static bool Compare(this Keys ShortcutKeys, KeyEventArgs e)
  {
   // The low byte of a Keys value is the key code without modifiers.
   int mask = (int)ShortcutKeys & 0xFF; 

   if ((int)e.KeyCode != mask) return false; 

   mask = (int)ShortcutKeys & filter; 
   int mask2 = (int)e.KeyData & filter; 

   // Matches only when exactly the same set of Shift, Control and Alt is held, so Ctrl+S does not
   // match Ctrl+Shift+S.
   if (mask == mask2) return true; 

   return false; 
  }

  public static string AsString(this Keys ShortcutKeys)
  {
   int key  = (int)ShortcutKeys;

   //  recognizes only Ctrl, Alt and Shift
   TextBuilder tb = new TextBuilder(); 
   if ((key & (int)Keys.Control) != 0) tb.Append(Language.Translate["Ctrl"], "+"); 
   if ((key & (int)Keys.Alt) != 0) tb.Append(Language.Translate["Alt"], "+"); 
   if ((key & (int)Keys.Shift) != 0) tb.Append(Language.Translate["Shift"], "+"); 
   Keys code = (Keys)(key & 0xff);
   // Letters and digits have Keys values equal to their character codes, so they print as the
   // character; other keys use the enum name.
   if ((code >= Keys.A && code <= Keys.Z) || (code >= Keys.D0 && code <= Keys.D9)) tb.Append((char)code);
   else tb.Append(code.ToString(), "");

   return tb.ToString(); 
  }
}
}
