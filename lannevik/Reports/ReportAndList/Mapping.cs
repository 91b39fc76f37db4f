/*
 * Gives each distinct variable name a consecutive index in the order it is added and looks it up,
 * returning -1 for unknown names.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace lannevik.Reports.ReportAndList
{
    public class Mapping
    {
        public Dictionary<string, int> mapping;

        public Mapping()
        {
            mapping = new Dictionary<string, int>();
        }

        public bool Add(string VarName)
        {
            try
            {
                // The index is the count before insertion (first name 0, next 1); a duplicate name
                // makes Dictionary.Add throw, so Add returns false.
                mapping.Add(VarName, mapping.Count);
            }
            catch (Exception e)
            {
                return false;
            }
            return true;
        }
        public int GetIndex(string VarName)
        {
            int index = -1;
            if (mapping.Keys.Contains(VarName))
            {
                index = mapping[VarName];
            }
            return index;
        }
    }
}
