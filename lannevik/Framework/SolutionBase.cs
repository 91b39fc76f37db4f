/*
 * Plain holder of a version number, set through the constructor.
 */
using lannevik.Types;
using System;

namespace lannevik.Framework
{
    public class SolutionBase
    {
        public int Version;

        public SolutionBase(int Version)
        {
            this.Version = Version;
        }
    }
}
