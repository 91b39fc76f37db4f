using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Forms;
using lannevik.Types;
using lannevik.Universal;

namespace lannevik.Framework
{
    using Text = lannevik.Types.Text;

    /// <summary>
    /// The program's texts by key in the chosen language. The language tables (*.lng) are not part
    /// of this build, so a key with no entry stands for itself and Paint keeps the designer's texts.
    /// </summary>
    public static class Language
    {
        public enum LanguageUsage
        {
            Default = 0,
            /// <summary>The current UI language where offered (what Init does without a LanguageId).</summary>
            Current = Default
        }

        /// <summary>
        /// Translations of the current language: <c>Translate[key]</c> gives the text or the key.
        /// </summary>
        public class Translations
        {
            internal readonly Dictionary<string, string> table = new Dictionary<string, string>();

            public string this[string Key]
            {
                get
                {
                    string text;
                    return Key != null && table.TryGetValue(Key, out text) ? text : Key;
                }
            }

            /// <summary>
            /// The text of a key, with Status false when the table has none.
            /// </summary>
            public Result Get(Text Key)
            {
                string text;
                if (table.TryGetValue(Key, out text))
                    return new Result(text, true);
                return new Result((string)Key, false);
            }

            public Result Get(Text Prefix, Text Key)
            {
                return Get(new Text().Concat(".", false, true, true, Prefix, Key));
            }
        }

        public static Translations Translate { get; } = new Translations();

        public static string LanguageId { get; private set; } = CultureInfo.CurrentUICulture.TwoLetterISOLanguageName;

        static List<string> languages = new List<string> { LanguageId };

        public static void Init(string Languages)
        {
            Init(Languages, null, LanguageUsage.Default, null);
        }

        /// <summary>
        /// BaseName names the program's language table (the exe's name).
        /// </summary>
        public static void Init(Text Languages, LanguageUsage Usage, Text BaseName)
        {
            Init(Languages, null, Usage, BaseName);
        }

        /// <summary>
        /// Languages is the comma separated list the program offers, the first one being its own.
        /// </summary>
        public static void Init(string Languages, string LanguageId, LanguageUsage Usage, Text TablePathFilename)
        {
            languages = new List<string>(Languages.Split(new[] { ',' }, StringSplitOptions.RemoveEmptyEntries));
            SetLanguage(string.IsNullOrEmpty(LanguageId) ? Language.LanguageId : LanguageId);
        }

        /// <summary>
        /// Chooses one of the offered languages, else the program's own one.
        /// </summary>
        public static void SetLanguage(string Id)
        {
            if (Id != null && languages.Contains(Id))
                LanguageId = Id;
            else if (languages.Count > 0)
                LanguageId = languages[0];
            LanguageImport();
        }

        /// <summary>
        /// Loads the table of the current language. No table ships with this build, so every key
        /// stands for itself.
        /// </summary>
        public static void LanguageImport()
        {
            Translate.table.Clear();
        }

        public static void Paint(Control Control)
        {
            Paint(null, Control);
        }

        /// <summary>
        /// Gives each control and menu item the text its key "Form.Control" has in the table.
        /// </summary>
        public static void Paint(Control Parent, Control Control)
        {
            if (Control == null)
                return;
            string prefix = (Parent ?? Control.FindForm() ?? Control).Name;
            PaintText(prefix, Control.Name, t => Control.Text = t);
            if (Control is ToolStrip strip)
                foreach (ToolStripItem item in strip.Items)
                    PaintItem(prefix, item);
            foreach (Control child in Control.Controls)
                Paint(Parent ?? Control.FindForm(), child);
        }

        static void PaintItem(string Prefix, ToolStripItem Item)
        {
            PaintText(Prefix, Item.Name, t => Item.Text = t);
            if (Item is ToolStripDropDownItem dropdown)
                foreach (ToolStripItem sub in dropdown.DropDownItems)
                    PaintItem(Prefix, sub);
        }

        static void PaintText(string Prefix, string Name, Action<string> Set)
        {
            string text;
            if (!string.IsNullOrEmpty(Name) && Translate.table.TryGetValue(Prefix + "." + Name, out text))
                Set(text);
        }

        /// <summary>
        /// Fills a menu with one checked item per offered language; Click gets the item, whose Tag
        /// is the language id. Without Click an item only sets the language.
        /// </summary>
        public static void AddMenuOptLanguage(ToolStripMenuItem Menu, EventHandler Click = null)
        {
            Menu.DropDownItems.Clear();
            foreach (string id in languages)
            {
                // "iv" is the id of the invariant culture (a system without a language set).
                var culture = id == CultureInfo.InvariantCulture.TwoLetterISOLanguageName ? CultureInfo.InvariantCulture : new CultureInfo(id);
                var item = new ToolStripMenuItem(culture.NativeName) { Tag = id, Checked = id == LanguageId };
                item.Click += Click ?? ((s, e) => SetLanguage(id));
                item.Click += (s, e) => { foreach (ToolStripMenuItem i in Menu.DropDownItems) i.Checked = (string)i.Tag == LanguageId; };
                Menu.DropDownItems.Add(item);
            }
        }
    }
}
