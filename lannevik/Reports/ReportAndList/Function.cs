/*
 * Wraps one formula string and evaluates it as a float or a bool, each instance owning its own
 * FormulaParser; placeholders are substituted from the shared report data just before parsing.
 */
using lannevik.PCFW.MathParser;
using lannevik.StringExtensions;
using lannevik.Types;
using System;

namespace lannevik.Reports.ReportAndList
{
  public class Function
  {
    public string FunctionText;
    private FormulaParser fp = new FormulaParser();

    public Function()
    {
      FunctionText = "";
    }
    /// <summary>
    /// Formula must not be null; one leading '=' is removed after trimming, so "=12.5" is stored as
    /// "12.5".
    /// </summary>
    public Function(string Formula)
    {
      FunctionText = Formula.Trim();
      if (FunctionText.Length > 0 && FunctionText[0] == '=')
        FunctionText = FunctionText.Substring(1);
    }
    public float Calculate
    {
      get
      {
        if (FunctionText.IsEmpty() || FunctionText == "1" || FunctionText == "true")
          return 1;

        if (FunctionText == "0" || FunctionText == "false")
          return 0;

        // Text without any of = ! + - * / is read as a plain number, e.g. "12.5" gives 12.5;
        // "2*%PageNo%" with PageNo 3 becomes "2*3" and parses to 6.
        if (!new lannevik.Types.Text(FunctionText).ContainsOneChar(false, new char[] { '=', '!', '+', '-', '*', '/' }))
          return Transform.TransformString.StringToFloat(FunctionText);

        string Text = FunctionText;
        Text = ParseCommonData(Text);

        return (float)(fp.Parse(Text, 0));
      }
    }

    public bool Bool
    {
      get
      {
        if (FunctionText.IsEmpty() || FunctionText == "1" || FunctionText == "true")
          return true;

        if (FunctionText == "0" || FunctionText == "false")
          return false;

        string Text = FunctionText;
        Text = ParseCommonData(Text);

        return ((float)(fp.Parse(Text, 0)) != 0);
      }
    }

    private string ParseCommonData(string FunctionText)
    {
      return Reports.ReportAndList.ReportGenerator.OperatingData.common_data.Parse(FunctionText);
    }
  }
}
