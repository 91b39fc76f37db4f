/*
 * Keeps a static current-options instance: the first object constructed becomes Me, and SetActive
 * later makes any other instance current.
 */
using System;

namespace lannevik.Framework
{
    public class ApplicationOptions
    {
        public int Version;
        public static ApplicationOptions Me;

        public ApplicationOptions(int Version)
        {
            if (Me == null)
                Me = this;

            this.Version = Version;
        }

        public object SetActive()
        {
            Me = this;
            return this;
        }
    }
}
