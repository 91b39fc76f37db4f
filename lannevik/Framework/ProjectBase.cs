/*
 * Plain holder of a version number, set through the constructor.
 */
using lannevik.Types;
using System;

namespace lannevik.Framework
{
    public class ProjectBase
    {
        public int Version;

        public ProjectBase(int Version)
        {
            this.Version = Version;
        }
    }
}
