using lannevik.StringExtensions;
using System;

namespace lannevik.StringExtensions
{
  public static partial class Edit
 {
  /// <summary>
  /// Index of the last uppercase char, -1 if there is none
  /// </summary>
  /// <param name="Value"></param>
  /// <returns></returns>
  public static int LastUppercaseIndex(this string Value)
  {
   if (Value == null || Value.Length == 0)
    return -1;

   int Result = Value.Length - 1;

   // Scans from the end. With no uppercase char the loop leaves Result at -1.
   while (Result >= 0)
   {
    if (Char.IsUpper(Value[Result]))
     break;
    Result--;
   }
   return Result;
  }
 }
}
