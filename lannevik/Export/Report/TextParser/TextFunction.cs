/*
 * Evaluates a single-operator comparison written as text, such as "a<b", to a bool.
 */
using System;

using lannevik.Export.Report;

namespace lannevik.Export.Report.TextParser {
    public static class TextFunction {
        /// <summary>
        /// String parse function
        /// </summary>
        /// <param name="Text">to processing test_sting</param>
        /// <returns></returns>
        public static bool Parse(this string Text) {
            // Stays 0 unless one of the cases below matches, so if sopera is none of the four
            // operators, Parse returns false.
            int result = 0;

            string vala, valb, sopera;

            vala = lannevik.Text.Edit.SplitOnce(Text, new string[] { "==", "!=", "<", ">" }, true, out valb, out sopera);
            // The comparison is string-based, not numeric: for "10<9", "10".CompareTo("9") is
            // negative, because '1' sorts before '9', so the result is true.
            switch(sopera) {
                case "==":
                    if(vala.CompareTo(valb) == 0) { result = 1; }
                    break;
                case "!=":
                    if(vala.CompareTo(valb) != 0) { result = 1; }
                    break;
                case "<":
                    if(vala.CompareTo(valb) < 0) { result = 1; }
                    break;
                case ">":
                    if(vala.CompareTo(valb) > 0) { result = 1; }
                    break;
            }

            if(result != 1) {
                return false;
            }
            return true;
        }
    }
}
