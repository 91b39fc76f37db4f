/*
 * Wraps one include/exclude rule used for path matching. IncludeExcludeSetting holds the raw mode,
 * type, compare flag and pattern text. IncludeExcludeItem is built from such a setting and
 * prepares a lowercased Pattern for matching. The item's Result method turns a match outcome into
 * a mode, and its IncludeExcludeSetting property converts the item back into a plain setting.
 */
using lannevik.Types;
using lannevik.x86;
using System;
using System.IO;
using System.Linq;

namespace lannevik.IO
{
    using Text = lannevik.Types.Text;
    public class IncludeExcludeItem : IncludeExcludeSetting
    {
        public Text Pattern;

        public IncludeExcludeItem()
        {
            Mode = IncludeExcludeMode.Include;
            Type = IncludeExcludeType.Path;
        }
        /// <summary>
        /// Any backslash in PathFilename forces FullCompare on. For Path rules, the lowercased
        /// pattern gets a trailing backslash unless it already ends in a wildcard or a separator.
        /// So "C:\Temp" becomes "c:\temp\", while "C:\Temp*" stays "c:\temp*".
        /// </summary>
        public IncludeExcludeItem(IncludeExcludeSetting Setting) : base()
        {
            PathFilename = Setting.PathFilename;
            FullCompare = Setting.FullCompare || PathFilename.Contains("\\");
            Mode = Setting.Mode;
            Type = Setting.Type;
            Pattern = new Text(PathFilename).ToLower();
            if (Type == IncludeExcludeType.Path)
            {
                char end = Pattern[Pattern.Length - 1];
                if (end != '?' && end != '*' && end != '\\')
                    Pattern.AppendChar('\\');
            }
        }

        /// <summary>
        /// A matching rule imposes its own Mode; otherwise the caller's default passes through
        /// unchanged.
        /// </summary>
        public IncludeExcludeMode Result(bool Matches, IncludeExcludeMode DefaultIfNoMatch)
        {
            if (Matches)
                return Mode;
            return DefaultIfNoMatch;
        }
        public IncludeExcludeSetting IncludeExcludeSetting
        {
            get
            {
                // FullCompare is carried back as held by this item, which already includes the
                // backslash test.
                return new IncludeExcludeSetting(Mode, Type) { PathFilename = PathFilename, FullCompare = FullCompare };
            }
        }
    }

    public class IncludeExcludeSetting
    {
        public IncludeExcludeMode Mode;
        public IncludeExcludeType Type;
        public bool FullCompare;
        public string PathFilename;
        public IncludeExcludeSetting()
        {
            Mode = IncludeExcludeMode.Include;
            Type = IncludeExcludeType.Path;
        }
        public IncludeExcludeSetting(IncludeExcludeMode Mode, IncludeExcludeType Type) : base()
        {
            this.Mode = Mode;
            this.Type = Type;
        }

        public IncludeExcludeSetting(IncludeExcludeMode Mode, IncludeExcludeType Type, bool FullCompare, string PathFilename) : base()
        {
            this.Mode = Mode;
            this.Type = Type;
            this.FullCompare = FullCompare;
            this.PathFilename = PathFilename;
        }
    }

 }
