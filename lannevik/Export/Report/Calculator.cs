/*
 * Evaluates report formula text to a float or a bool through static methods that share one
 * FormulaParser. Literal shortcuts are checked first. Placeholders are then filled from
 * OperatingData.common_data before the parser sees the text, so OperatingData.Init must already
 * have created that static CommonData.
 */
using System;
using System.Linq;
using lannevik.Transform;
using System.Drawing.Printing;
using lannevik.Text;
using lannevik.PCFW.MathParser;
using lannevik.Compiler;
using lannevik.Export.Report.TextParser;
using lannevik.IO;
using lannevik.Basic;

using fp    = lannevik.PCFW.MathParser.FormulaParser    ;
using lannevik.Export.Report.ReportGenerator;

namespace lannevik.Export.Report
{
public class Calculator
{
    private static FormulaParser    fp          = new FormulaParser();
    private static Interpret        interpreter = new Interpret();

    public static float Calculate(String FunctionText)
    {
        // These are exact, case-sensitive matches: an empty text counts as 1, while "True" falls
        // through to the later steps.
        if (Edit.IsEmpty(FunctionText) || FunctionText == "1" || FunctionText=="true" )
            return 1;
        if (FunctionText == "0" || FunctionText=="false" )
            return 0;

        // Text with none of these characters is read as a plain number, e.g. "12.5"; "-3" contains
        // '-' and so goes to the parser.
        if (Matches.MatchesNone(FunctionText, "=!+-*/"))
            return FunctionText.StringToFloat();
        float tmp_return;
        String formula =  OperatingData.common_data.Parse(FunctionText);
        tmp_return = (float) fp.Parse(formula , 0);

        return tmp_return;
    }

    public static bool Bool(String FunctionText)
    {
        if (Edit.IsEmpty(FunctionText) || FunctionText == "1" || FunctionText=="true" )
            return true;
        if (FunctionText == "0" || FunctionText=="false" )
            return false;

        float tmp_return;
        String formula  = OperatingData.common_data.Parse(FunctionText);

        // Text with a double quote is a text comparison. It is handed over placeholder-filled,
        // like the formula.
        if (FunctionText.Contains('"'))
            return TextFunction.Parse(formula);

        // Bool has no plain-number shortcut, so "2" also reaches the parser and is true only when
        // the parsed value is non-zero.
        tmp_return = (float) fp.Parse(formula , 0);

        return (tmp_return != 0);

    }
}
}
