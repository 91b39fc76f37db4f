/*
 * Evaluates a simple comparison held in a string to true or false by splitting it at one of the
 * operators ==, !=, < or > and comparing the two sides as text.
 */
using System;

using lannevik.StringExtensions;

namespace lannevik.Reports.ReportAndList.TextParser
{
    public static class TextFunction
    {
        public static Boolean Parse(this String Text)
        {
            int result = 0;
            string part1;
            string part2;
            string op;

            part1 = Text.SplitOnce(new string[] { "==", "!=", "<", ">" }, true, out part2, out op);

            // When op matches none of the four cases, result stays 0 and the method returns false.
            switch (op)
            {
                case "==":
                    {
                        if (part1.CompareTo(part2) == 0)
                        {
                            result = 1;
                        }
                        break;
                    }
                case "!=":
                    {
                        if (part1.CompareTo(part2) != 0)
                        {
                            result = 1;
                        }
                        break;
                    }
                case "<":
                    {
                        // CompareTo orders strings as culture-aware text, not numbers, so parts
                        // "10" and "9" give true for < because "1" sorts before "9".
                        if (part1.CompareTo(part2) < 0)
                        {
                            result = 1;
                        }
                        break;
                    }
                case ">":
                    {
                        if (part1.CompareTo(part2) > 0)
                        {
                            result = 1;
                        }
                        break;
                    }
            }
            if (result == 1)
            {
                return true;
            }

            return false;
        }
    }
}
