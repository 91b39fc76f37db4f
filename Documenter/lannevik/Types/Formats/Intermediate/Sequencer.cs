/*
 * Looks up a parameter's value in a list of parameter strings that begin with the parameter name.
 */
using System;
using System.Collections.Generic;
using lannevik;
using lannevik.StringExtensions;
namespace lannevik.Types.Formats.Intermediate
{
    public class Sequencer
    {

        public Sequencer()
        {
        }

        /// <summary>
        /// This methods returns a parameters value as string.
        /// </summary>
        public static string GetPatameterValue(string Parameter, List<string> ParameterList)
        {
            string PatameterValue = "";

            foreach (string TempItem in ParameterList)
            {
                // The first entry starting with the name wins, so "Width" also matches an entry
                // beginning "WidthMax"; null entries are skipped.
                if ((TempItem != null) && (TempItem.IndexOf(Parameter) == 0))
                {
                    PatameterValue = TempItem;
                    break;
                }
            }
            PatameterValue = PatameterValue.Subtext(Parameter.Length);

            return PatameterValue.Trim(new char[] { ' ' });
        }

    }    // /class    
}
