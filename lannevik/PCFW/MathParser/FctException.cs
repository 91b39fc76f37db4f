/*
 * Parser error exception; the two-argument form appends ": " and parameter.ToString(), so a null
 * parameter throws NullReferenceException instead.
 */
using System;

namespace lannevik.PCFW.MathParser
{
    /// <summary>
    /// Represents Parser Errors
    /// </summary>
    public class FctException : Exception
    {
        public FctException(string sMessage) : base(sMessage)
        {
        }

        public FctException(string sMessage, object parameter)
            : base(sMessage + ": " + parameter.ToString())
        {
        }
    }
}
