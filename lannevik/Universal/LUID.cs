/*
 * Computes static identifiers once, on first use of the class: a machine id persisted in the
 * registry, a value from the process id and a clock-derived starting counter.
 */
using System;
using System.Diagnostics;
using Registry = lannevik.Sys.Registry;
using RegistryBranches = lannevik.Sys.RegistryBranches;

namespace lannevik.Universal
{
    public static class LUID
    {
        static ushort GetSystemId()
        {
            string not_exists_but_created = "Software\\lannevik\\System";

            Registry.CreateKey(RegistryBranches.LocalMachine, not_exists_but_created);
            // On first run no USI value exists, so one is derived from time since a fixed
            // reference in 6 ms steps (60000 ticks). The cast to ushort wraps it at 65536, and it
            // is stored as text; a stored value that is not a valid ushort makes Parse throw.
            string s = Registry.GetValue(RegistryBranches.LocalMachine, not_exists_but_created, "USI");
            if (s == null)
            {
                ushort value =  (ushort)((DateTime.Now - new DateTime(2021, 1, 1)).Ticks / 6 / 10 / 1000);
                s = value.ToString();
                Registry.SetValue(RegistryBranches.LocalMachine, not_exists_but_created, "USI", s);
                return value;
            }
            else
                return ushort.Parse(s);
        }

        static ushort system_id = GetSystemId();
        static uint process_id = (uint)(Process.GetCurrentProcess().Id >> 1);
        /// <summary>
        /// The cast applies to Ticks before the divisions, keeping only the low 32 bits of the tick
        /// count, so the result stays below 429497.
        /// </summary>
        static uint counter = (uint)(DateTime.Now - new DateTime(2021,1,1)).Ticks / 10 / 1000;
    }
}
