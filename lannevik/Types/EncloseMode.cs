namespace lannevik.Types
{
    public enum EncloseMode
    {
        /// <summary>
        /// Values are explicit, so reordering members keeps their numbers stable.
        /// </summary>
        All = 0

        ,Compact = 1

        ,
        /// <summary>
        /// Assume minimum enclosing, enclose when necessary
        /// </summary>
        Minimal = 2

        ,

        /// <summary>
        /// No Enclosiong
        /// </summary>
        None = 3
    }
}
