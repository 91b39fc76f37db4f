/*
 * Holds a list of file-type entries that is read from and written back to a "|"-separated dialog
 * filter string made of description and pattern pairs. One or more entries carry IsDefault, which
 * DefaultExtension reads and sets. GetReadable and GetWriteable build new lists from cloned
 * entries, with the default entry first and exactly one entry flagged as default.
 */
using System;
using System.Collections.Generic;
using lannevik.Generic;
using lannevik.Types;

namespace lannevik.IO.Filesystem
{
    using Text = lannevik.Types.Text;
    public class ExtensionsSet : List<ExtensionSet>
    {
        public ExtensionsSet()
        {
        }

        public ExtensionsSet(string Filter)
        {
            CompatibleFilter = Filter;
        }

        public string DefaultExtension
        {
            // Returns "*." plus the first extension of the first default entry, or "*.*" when no
            // entry is default.
            get
            {
                foreach (var ExtensionSet in this)
                {
                    if (ExtensionSet.IsDefault)
                        return "*." + ExtensionSet.ExtensionNoJoker?[0];
                }

                return "*.*";
            }
            set
            {
                // Only the text after the last "." is kept, so "*.png" compares as "png". Every
                // entry whose first extension matches becomes default and every other entry is
                // cleared, so a value matching nothing leaves no default.
                string dExtension = (string)new Text(value).Split('.', false, true, Text.Order.Last);
                foreach (var ExtensionSet in this)
                    ExtensionSet.IsDefault = ExtensionSet.ExtensionNoJoker[0] == dExtension;
            }
        }

        /// <summary>
        /// Default entries are added before readable ones, so the result always starts with the
        /// default. A default entry is taken even if it is not readable.
        /// </summary>
        public ExtensionsSet GetReadable(bool Combined = true)
        {
            ExtensionSet Combination;
            var Extensions = new ExtensionsSet();
            foreach (var ExtensionSet in this)
            {
                if (ExtensionSet.IsDefault)
                    Extensions.Add((Filesystem.ExtensionSet)Creator.Clone(ExtensionSet));
            }

            foreach (var ExtensionSet in this)
            {
                if (ExtensionSet.IsReadable && !ExtensionSet.IsDefault)
                    Extensions.Add((Filesystem.ExtensionSet)Creator.Clone(ExtensionSet));
            }

            if (Combined)
            {
                // With Combined set, a leading entry gathers the extensions of every selected
                // entry, e.g. "png" and "jpg" entries give one entry holding both.
                Combination = new ExtensionSet();
                Combination.IsDefault = true;
                Combination.IsReadable = true;
                Combination.Filtertext = "Readable formats";
                foreach (var Extension in Extensions)
                    Combination.ExtensionNoJoker.AddRange(Extension.ExtensionNoJoker);

                Extensions.Insert(0, Combination);
            }

            // Both the cloned default and the combination may be flagged, so all flags are cleared
            // and only index 0 is set again.
            foreach (var extension_set in Extensions)
                extension_set.IsDefault = false;

            if (Extensions.Count > 0)
                Extensions[0].IsDefault = true;

            return Extensions;
        }

        /// <summary>
        /// Same ordering and default reset as GetReadable, filtered on IsWriteable and with no
        /// combined entry.
        /// </summary>
        public ExtensionsSet GetWriteable()
        {
            var Extensions = new ExtensionsSet();
            foreach (var ExtensionSet in this)
            {
                if (ExtensionSet.IsDefault)
                    Extensions.Add((Filesystem.ExtensionSet)Creator.Clone(ExtensionSet));
            }

            foreach (var ExtensionSet in this)
            {
                if (ExtensionSet.IsWriteable && !ExtensionSet.IsDefault)
                    Extensions.Add((Filesystem.ExtensionSet)Creator.Clone(ExtensionSet));
            }

            foreach (var extension_set in Extensions)
                extension_set.IsDefault = false;

            if (Extensions.Count > 0)
                Extensions[0].IsDefault = true;

            return Extensions;
        }

        public string CompatibleFilter
        {
            get
            {
                // Joins each entry's own filter with "|" only between entries, giving no leading
                // or trailing separator.
                var Text = new Text();
                foreach (var ExtensionSet in this)
                {
                    if (Text.Length > 0)
                        Text.AppendChar('|');

                    Text.Append(ExtensionSet.CompatibleFilter);
                }

                return Text.ToString();
            }
            set
            {
                Clear();
                var StringParts = new Text(value).Split('|', false, true, 0, '\0');
                ExtensionSet Extension;
                int f;
                // Parts come in pairs, description then pattern, so the loop steps by 2. The first
                // pair becomes the default, and every entry is marked readable and writeable.
                for (f = 0; f < StringParts.Count; f += 2)
                {
                    Extension = new ExtensionSet();
                    Extension.IsDefault = f == 0;
                    Extension.IsWriteable = true;
                    Extension.IsReadable = true;
                    // Only the text before the first "(" is kept, so "Images (*.png)" keeps
                    // "Images ".
                    Extension.Filtertext = (string)StringParts[f].Split('(', false, true, Text.Order.First);
                    // The pattern lists its extensions separated by ";". Of each, only the text
                    // after the last "." is kept, so "*.png" stores "png".
                    foreach (var Pattern in StringParts[f + 1].Split(';', false, true))
                        Extension.ExtensionNoJoker.Add((string)Pattern.Split('.', false, true, Text.Order.Last));
                    Add(Extension);
                }
            }
        }
    }
}
