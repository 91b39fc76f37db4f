/*
 * Wraps a list of IdentInfoPair; the constructor keeps the given list reference, so changes
 * through either reference are seen by both.
 */
namespace lannevik.Structure
{
    using System.Collections.Generic;

    public class IdentInfoHolder
    {
        public List<IdentInfoPair> HoldedPairs;

        public IdentInfoHolder() { }

        public IdentInfoHolder(List<IdentInfoPair> PairList)
        {
            this.HoldedPairs = PairList;
        }
    }
}
