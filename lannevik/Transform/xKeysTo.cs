/*
 * Extensions turning an xKeys value into its typed character or a readable shortcut name. Both
 * cast xKeys to the Windows Forms Keys enum and ask the native ToUnicode call which character the
 * key code produces. ToText joins the modifier names with either the produced character or the
 * key's enum name, then puts spaces around the plus signs. The shared TypeConverter is locked
 * while it is in use.
 */
using System;
using System.Text;
using System.ComponentModel;

using System.Windows.Forms;
using lannevik.Keyboard;
using lannevik.x86;
using lannevik.Types;

namespace lannevik.Transform
{
	using Text = lannevik.Types.Text;
    public static class xKeysTo
    {
        private static TypeConverter tc = TypeDescriptor.GetConverter(typeof(Keys));
        public static char ToChar(this xKeys KeyData)
        {
            var builder = new  StringBuilder(256);
            var t = new Text();
            var keystate = new byte[256];
            // Char 0 is the "no character" result throughout this method.
            if ((KeyData & xKeys.NoShiftModifiers) != 0)
                return (char)0;
            Keys Key = (Keys)KeyData;
            if (Key != Keys.None)
                Native.ToUnicode((uint)(Key & Keys.KeyCode), 0, keystate, builder, 256, 0);
            if (builder.Length == 0)
                return (char)0;
            t.AppendText(builder.ToString());
            if (t[0] == 0)
                return (char)0;
            if(!Key.HasFlag(Keys.Shift))
                return t[0];
            return Char.ToUpper(t[0]);
        }
        public static Text ToString(this xKeys KeyData)
        {
            return ToText(KeyData).ToString();
        }
        public static Text ToText(this xKeys KeyData)
        {
            var builder = new  StringBuilder(256);
            string text;
            Text str = new Text();
            var keystate = new byte[256];
            if ((KeyData & xKeys.Windows) != 0)
                str.AppendString("Windows+");
            Keys Key = (Keys)KeyData;
            // tc is a single static instance, so calls from different threads are serialised here.
            lock (tc)
            {
                str.AppendText(tc.ConvertToInvariantString((Keys) (Key & Keys.Modifiers)));
            }
            str.TruncateRear(5);
            if (str.Length > 0)
                str.AppendText("+");
            Key &= Keys.KeyCode;
            if (Key != Keys.None)
            {
                Native.ToUnicode((uint)Key, 0, keystate, builder, 256, 0);
                if (builder.Length > 0)
                {
                    // A single produced character below '0', such as the backspace control char,
                    // is replaced by the enum name, so Back gives "Back".
                    if (builder.Length == 1 && builder[0] < '0')
                    {
                        str.AppendString(Key.ToString());
                    }
                    else
                    {
                        text = builder.ToString().ToUpper();
                        if (text == " ")
                            str.AppendText(tc.ConvertToString(null, System.Globalization.CultureInfo.CurrentCulture, (Keys)(Key & Keys.KeyCode)));
                        else
                            str.AppendText(text);
                    }
                }
                else
                    str.AppendText(tc.ConvertToInvariantString((Keys) (Key & Keys.KeyCode)));
            }
            // Every '+' gets spaces, including one that the key itself produces.
            str.Replace("+", " + ");
            return str;
        }
    }
}
