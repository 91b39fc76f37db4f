namespace lannevik.Types
{
    /// <summary>
    /// Specifies how similar the current From are to their directions
    /// </summary>
    public enum MatchOrder
    {
        /// <summary>
        /// No MatchOrder is set
        /// </summary>
        None = 0,

        /// <summary>
        /// Matches completely from each To direction
        /// Allows a From all or from some sides ToLeft and/or ToRight to have a fullmatch
        /// Prefers closer matches over further matches
        /// </summary>
        Full,

        /// <summary>
        /// Matches only at the left sides of the from, regardless of ToLeft or ToRight assignments
        /// </summary>
        Left,

        /// <summary>
        /// Matches only at the right sides of the from, regardless of ToLeft or ToRight assignments
        /// </summary>
        Right,

        /// <summary>
        /// Implicit value 4, following Right at 3.
        /// </summary>
        Contains
    }
}
