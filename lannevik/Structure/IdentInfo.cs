/*
 * Describes one named field: an id, a name, a default mapping label, help text, a column type that
 * defaults to string, and a size with a sub-size.
 */
namespace lannevik.Structure
{
    using System;

    public class IdentInfo
    {
        public int Id;
        public string Name;
        public string DefaultMapping;
        public int SubSize = 0;
        public string HelpText;
        public Type ColumnType = typeof(string);
        public int Size = 1;

        /// <summary>
        /// Keeps the initializer values: Size 1, SubSize 0, ColumnType string, and null strings.
        /// </summary>
        public IdentInfo() { }

        /// <summary>
        /// Copies Size into SubSize, so new IdentInfo(0, "X", "Y", "", 3) gets Size 3 and SubSize
        /// 3, while ColumnType stays string.
        /// </summary>
        public IdentInfo(int Id, string Name, string DefaultMapping, string HelpText, int Size = 1)
        {
            this.Id = Id;
            this.Name = Name;
            this.DefaultMapping = DefaultMapping;
            this.HelpText = HelpText;
            this.Size = Size;
            this.SubSize = Size;
        }

        /// <summary>
        /// Takes every value explicitly, including a SubSize independent of Size and the column
        /// type.
        /// </summary>
        public IdentInfo(int Id, string Name, string DefaultMapping, string HelpText, int Size, int SubSize, Type Type)
        {
            this.Id = Id;
            this.Name = Name;
            this.DefaultMapping = DefaultMapping;
            this.HelpText = HelpText;
            this.ColumnType = Type;
            this.Size = Size;
            this.SubSize = SubSize;
        }
    }
}
