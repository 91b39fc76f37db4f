/*
 * Models the filter strings of file dialogs. An ExtensionSet is one description plus its
 * extensions stored without the "*." prefix, and renders itself either as a description|patterns
 * filter pair or as a display text with the extensions in parentheses. ExtensionSets is a list of
 * these: its CompatibleFilter joins all pairs with '|', and its setter parses such a string back
 * into sets, marking the first as default. DefaultExtension reads or moves the IsDefault mark, and
 * GetReadable and GetWriteable build new lists filtered by the readable and writeable flags, with
 * a single default at index 0 whenever the result is not empty.
 */
using lannevik.Generic;
using lannevik.Transform;
using lannevik.Types;
using System.Collections.Generic;
using System.Linq;

namespace lannevik.IO.Filesystem
{
    using Text = lannevik.Types.Text;
    public class ExtensionSet
    {
        public bool IsDefault = false;
        public string Filtertext;
        public bool IsReadable = true;
        public bool IsWriteable = true;
        /// <summary>
        /// Extensions without wildcard or dot, such as "txt"; the "*." is added only when a filter
        /// or display text is built.
        /// </summary>
        public List<string> ExtensionNoJoker = new List<string>();
        public ExtensionSet()
        {
        }
        //+++++++++++++++++++
        //+ ExtensionSet()  +
        //+++++++++++++++++++
        public ExtensionSet(string Filtertext, string ExtensionNoJoker, bool IsDefault = false, bool IsReadable = true, bool IsWriteable = true)
        {
            this.Filtertext = Filtertext;
            this.ExtensionNoJoker.Add(ExtensionNoJoker);
            this.IsDefault = IsDefault;
            this.IsReadable = IsReadable;
            this.IsWriteable = IsWriteable;
        }
        /// <summary>
        /// A set of several extensions, readable and writeable.
        /// </summary>
        public ExtensionSet(string Filtertext, string[] ExtensionsNoJoker)
        {
            this.Filtertext = Filtertext;
            this.ExtensionNoJoker.AddRange(ExtensionsNoJoker);
        }
        /// <summary>
        /// A set combining the extensions of Sets, for example "All" of the formats offered.
        /// </summary>
        public ExtensionSet(string Filtertext, ExtensionSet[] Sets)
        {
            this.Filtertext = Filtertext;
            // Extensions are appended set by set in order, and duplicates are kept.
            foreach (var set in Sets)
                this.ExtensionNoJoker.AddRange(set.ExtensionNoJoker);
        }
        //++++++++++++++++
        //+ CompatibleFilter +
        //++++++++++++++++
        public string CompatibleFilter
        {
            get
            {
                var result = new Text(Filtertext, '|');
                // Strings are immutable, so prepending "*." to these Text items leaves
                // ExtensionNoJoker as it was.
                var ExtensionsText = this.ExtensionNoJoker.ToTypedList<string, Text>().ToArray();
                foreach (var ExtensionText in ExtensionsText)
                    ExtensionText.Prepend("*.");
                result.Concat(";", false, true, false, ExtensionsText);
                return result.ToString();
            }
        }
        //+++++++++++++
        //+ ToString() +
        //+++++++++++++
        public override string ToString()
        {
            var ExtensionsText = this.ExtensionNoJoker.ToTypedList<string, Text>().ToArray();
            foreach (var ExtensionText in ExtensionsText)
                ExtensionText.Prepend("*.");
            var result = new Text();
            result.Concat(", ", false, true, true, ExtensionsText);
            result.Prepend(Filtertext, " (");
            result.AppendChar(')');
            return result.ToString();
        }
    }
    //++++++++
    //+ ExtensionSets +
    //++++++++
    public class ExtensionSets : List<ExtensionSet>
    {
        public ExtensionSets()
        {
        }
        //+++++++++++
        //+ ExtensionSets() +
        //+++++++++++
        public ExtensionSets(string Filter)
        {
            this.CompatibleFilter = Filter;
        }
        public ExtensionSets(params ExtensionSet[] Sets) : base(Sets)
        {
        }
        public string DefaultExtension
        {
            get
            {
                // The first set marked default wins; a default set with no extensions gives "*."
                // because FirstOrDefault returns null, and no default at all gives "*.*".
                foreach (ExtensionSet extension in this)
                {
                    if (extension.IsDefault)
                        return "*." + extension.ExtensionNoJoker?.FirstOrDefault();
                }
                return "*.*";
            }
            set
            {
                // Keeps the text after the last dot, so "*.txt" is compared as "txt". Every set's
                // flag is recomputed: none is marked when nothing matches, several can be when
                // they share a first extension, and each set must hold at least one extension
                // since [0] is read.
                string ExtensionNoJoker = (string)new Text(value).Split('.', false, true, Text.Order.Last);
                foreach (ExtensionSet extension in this)
                {
                    extension.IsDefault = extension.ExtensionNoJoker[0] == ExtensionNoJoker;
                }
            }
        }
        /// <summary>
        /// The filter string of a file dialog, another name of CompatibleFilter.
        /// </summary>
        public string AsFilter
        {
            get => CompatibleFilter;
            set => CompatibleFilter = value;
        }
        /// <summary>
        /// The default extension without "*.", as a file dialog's DefaultExt wants it: "txt", or ""
        /// when there is no default.
        /// </summary>
        public string AsDefaultExtension => DefaultExtension.TrimStart('*', '.');
        /// <summary>
        /// Default sets come first whether or not they are readable, then readable non-default sets
        /// in list order. With Combined, a "Readable formats" set holding every collected extension
        /// goes in at index 0; for A (default, txt), B (readable, csv) and C (not readable, bin)
        /// the result is Readable formats (txt, csv), A, B. All flags are then cleared and only
        /// index 0 made default, so the combined set is the default when present.
        /// </summary>
        public ExtensionSets GetReadable(bool Combined = true)
        {
            var result = new ExtensionSets();
            foreach (ExtensionSet extensionSet in this)
            {
                if (extensionSet.IsDefault)
                    result.Add((ExtensionSet)Creator.Clone(extensionSet));
            }
            foreach (ExtensionSet extensionSet in this)
            {
                if (extensionSet.IsReadable && !extensionSet.IsDefault)
                    result.Add((ExtensionSet)Creator.Clone(extensionSet));
            }
            if (Combined)
            {
                var Combined_ExtensionSet = new ExtensionSet();
                Combined_ExtensionSet.IsDefault = true;
                Combined_ExtensionSet.IsReadable = true;
                Combined_ExtensionSet.Filtertext = "Readable formats";
                foreach (ExtensionSet extensionSet in result)
                    Combined_ExtensionSet.ExtensionNoJoker.AddRange(extensionSet.ExtensionNoJoker);
                result.Insert(0, Combined_ExtensionSet);
            }
            foreach (ExtensionSet extensionSet in result)
                extensionSet.IsDefault = false;
            if (result.Count > 0)
                result[0].IsDefault = true;
            return result;
        }
        /// <summary>
        /// Same ordering as GetReadable but by the writeable flag and without a combined entry; the
        /// former default, or else the first writeable set, ends up as the only default.
        /// </summary>
        public ExtensionSets GetWriteable()
        {
            var result = new ExtensionSets();
            foreach (ExtensionSet extensionSet in this)
            {
                if (extensionSet.IsDefault)
                    result.Add((ExtensionSet)Creator.Clone(extensionSet));
            }
            foreach (ExtensionSet extensionSet in this)
            {
                if (extensionSet.IsWriteable && !extensionSet.IsDefault)
                    result.Add((ExtensionSet)Creator.Clone(extensionSet));
            }
            foreach (ExtensionSet extensionSet in result)
                extensionSet.IsDefault = false;
            if (result.Count > 0)
                result[0].IsDefault = true;
            return result;
        }

        //+++++++++++++++++
        //+ CompatibleFilter +
        //+++++++++++++++++
        private static char[] extension_trim_chars = new char[] { '.', '*' };
        public string CompatibleFilter
        {
            get
            {
                // Each set contributes its own description|patterns pair and the pairs are joined
                // with '|', so a dialog sees descriptions and patterns alternating.
                var result = new Text();
                foreach (ExtensionSet extensionSet in this)
                {
                    if (result.Length > 0)
                        result.AppendChar('|');

                    result.Append(extensionSet.CompatibleFilter);
                }
                return result.ToString();
            }
            set
            {
                // The setter replaces the whole list. Segments are read in pairs, description at
                // an even index and patterns right after it, so the input needs an even number of
                // segments. The first pair becomes the default and every set is marked readable
                // and writeable; the description keeps only the text before '(', and each
                // ';'-separated pattern is passed through TrimStart with '.' and '*'.
                this.Clear();
                var sets = new Text(value).Split('|');
                for (int set = 0; set < sets.Count; set += 2)
                {
                    var extension = new ExtensionSet();
                    extension.IsDefault = (set == 0);
                    extension.IsWriteable = true;
                    extension.IsReadable = true;
                    extension.Filtertext = (string)sets[set].Split('(', false, true, Text.Order.First);
                    var ExtensionNoJokers = sets[set + 1].Split(';', false, true);
                    foreach (var extension_no_joker in ExtensionNoJokers)
                    {
                        extension_no_joker.TrimStart(extension_trim_chars);
                    }
                    extension.ExtensionNoJoker.AddRange(ExtensionNoJokers.ToTypedList<Text, string>());
                    this.Add(extension);
                }
            }
        }
    }
}
