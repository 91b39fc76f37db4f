/*
 * Holds a string value and a list of parameter strings, both set only by the constructor.
 */
using System.Collections.Generic;
using System.Windows;

namespace lannevik.Edit
{
   public class Attributes
   {
      private string Value;
      private List<string> Parameters;


      public Attributes(string Val, List<string> Params)
      { Value = Val;
         Parameters = Params;
      }
   }
}
