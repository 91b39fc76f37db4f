using System;
using System.Collections.Generic;

using lannevik.Types;
using lannevik.Universal;

namespace lannevik.PCFW.MathParser
{
  /// <summary>
  /// Methods for mathematical calculations
  /// </summary>
  public delegate T Fct<T>(T x);
  /// <summary>
  /// The same type T is used for the arguments and the result, so a delegate works in one numeric
  /// type only.
  /// </summary>
  public delegate T Fct2<T>(T x, T y);
  /// <summary>
  /// Takes any number of arguments, including none.
  /// </summary>
  public delegate T FctX<T>(params T[] xs);

  /// <summary>
  /// Non typed interface for parsers function parsers
  /// </summary>
  public interface IParser
  {
    /// <summary>
    /// This gives the value type of the parser, so parsers can be handled without knowing T.
    /// </summary>
    System.Type Type { get; }
    string GetInfo();
  }

  /// <summary>
  /// Typed interface for parsers function parsers
  /// </summary>
  public interface IParser<T> : IParser
  {
    /// <summary>
    /// The function text is read as characters, and x is the value put in for the variable.
    /// </summary>
    T Parse(IEnumerable<char> function, T x);
  }

} // End of namespace lannevik.PCFW.MathParser
