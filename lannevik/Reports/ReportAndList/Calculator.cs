/*
 * Evaluates report formula text to a float or a bool, with one FormulaParser shared by all calls
 * through a static field. Fixed literals are answered directly; other text first gets its page and
 * date placeholders filled from ReportGenerator.OperatingData.common_data, then goes to the
 * parser.
 */
using lannevik.PCFW.MathParser;
using lannevik.StringExtensions;
using lannevik.Types;
using System.Linq;

namespace lannevik.Reports.ReportAndList
{
  public class Calculator
  {
    private static FormulaParser fp = new FormulaParser();
    private static Compiler.Scripting interpreter = new Compiler.Scripting();

    public static float Calculate(string FunctionText)
    {
      // Empty text counts as true, so a blank condition yields 1.
      if (FunctionText.IsEmpty() || FunctionText == "1" || FunctionText == "true")
        return 1;

      if (FunctionText == "0" || FunctionText == "false")
        return 0;

      if (FunctionText.Contains("=!+-*/"))
        return Transform.TransformString.StringToFloat(FunctionText);

      string Text = ReportGenerator.OperatingData.common_data.Parse(FunctionText);

      return (float)fp.Parse(Text, 0);
    }

    public static bool Bool(string FunctionText)
    {
      if (FunctionText.IsEmpty() || FunctionText == "1" || FunctionText == "true")
        return true;

      if (FunctionText == "0" || FunctionText == "false")
        return false;

      string Text = ReportGenerator.OperatingData.common_data.Parse(FunctionText);

      // A double quote in the original text sends the substituted text to the text parser;
      // otherwise any nonzero result is true.
      if (FunctionText.Contains('\"'))
        return TextParser.TextFunction.Parse(Text);

      return ((float)fp.Parse(Text, 0) != 0);
    }
  }
}
