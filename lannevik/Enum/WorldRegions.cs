/*
 * Region choices numbered 0 to 3, with SystemDefault as the zero default.
 */
using System;

namespace lannevik.Enum
{
    public enum WorldRegions
    {
        SystemDefault = 0,
        German = 1,
        US = 2,
        Europe = 3
    }
}
