/*
 * Captures the process command line once and reports whether an exact argument string appears
 * anywhere in it.
 */
using System;
using System.Linq;

namespace lannevik.Basic
{
    public class CmdLine
    {
        string[] args;

        public CmdLine()
        {
            args = Environment.GetCommandLineArgs();
        }

        public bool CheckOption(string Name)
        {
            return args.Contains(Name);
        }
    }
}
