/*
 * Holds a postal address as five searchable string fields and renders street, postal code and city
 * as one line, either through the tolerant Text property or through ToString with the Text helper.
 */
using System;
using lannevik.Universal;

using lannevik.Types;

namespace lannevik.Structure
{
   public class Address
    {
        [SearchFieldAttrib(true)] public string CountryCode = null;
        [SearchFieldAttrib(true)] public string PostalCode = null;
        [SearchFieldAttrib(true)] public string City = null;
        [SearchFieldAttrib(true)] public string Street = null;
        [SearchFieldAttrib(true)] public string Additional = null;

        /// <summary>
        /// Builds the line piece by piece. A null field makes Trim throw, the catch swallows it,
        /// and the text built so far is returned. For example, Street "Main St" with a null
        /// PostalCode gives "Main St, ".
        /// </summary>
        public string Text 
        {
            get
            {
                string sRet = "";
                try
                {
                    sRet += Street.Trim();
                    sRet += ", ";
                    sRet += PostalCode.Trim();
                    sRet += " ";
                    sRet += City.Trim();
                }
                catch (Exception)
                { }
                return sRet;
            }
        }
        public override string ToString()
        {
            using (lannevik.Types.Text T = new lannevik.Types.Text())
            {
                T.Concat(", ", Street.Trim(), PostalCode.Trim(), City.Trim());
                return T.ToString();
            }
        }
    }
}
