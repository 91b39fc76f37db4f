/*
 * Wraps one formula text and evaluates it on each read through a per-instance FormulaParser, as a
 * float via Calculate or as a truth value via Bool. Placeholders are filled from
 * OperatingData.common_data at every read, so a formula using %PageNo% follows the current page
 * number.
 */
using System;
using lannevik.Transform;
using System.Drawing.Printing;
using lannevik.Text;
using lannevik.PCFW.MathParser;
using lannevik.Compiler;
using lannevik.Export.Report.ReportGenerator;
using  fp = lannevik.PCFW.MathParser.FormulaParser;

namespace lannevik.Export.Report
{
public class Function
{
    public String FunctionText;
    private FormulaParser fp = new FormulaParser();

    public Function()
    {
        FunctionText = "";
    }
	/// <summary>
	/// The text is trimmed first and then one leading '=' is dropped, so "  =3*2" is stored as
	/// "3*2". The parameterless constructor and direct writes to FunctionText skip both steps.
	/// </summary>
	public Function(String Formula)
	{
		FunctionText = Formula.Trim();
        if (FunctionText.Length > 0 && FunctionText[0] == '=')
            FunctionText = FunctionText.Substring(1);
	}

	public float Calculate
	{
		get
		{
			if (Edit.IsEmpty(FunctionText) || FunctionText == "1" || FunctionText=="true" )
				return 1;
			if (FunctionText == "0" || FunctionText=="false" )
				return 0;

			// A lone number such as "7" skips the parser, while text holding any of these
			// characters, such as "-7", is parsed.
			if (Matches.MatchesNone(FunctionText, "=!+-*/"))
				return FunctionText.StringToFloat();
			float tmp_return;
			String formula = FunctionText;
            formula = ParseCommonData(formula);
            tmp_return = (float) fp.Parse(formula , 0);
			return tmp_return;
		}
	}
    public bool Bool
    {
        get
        {
            if (Edit.IsEmpty(FunctionText) || FunctionText == "1" || FunctionText == "true")
                return true;
            if (FunctionText == "0" || FunctionText == "false")
                return false;

            float tmp_return;
            String formula = FunctionText;
            formula = ParseCommonData(formula);
            // Unlike Calculator.Bool, there is no plain-number shortcut and no separate branch for
            // quoted text comparisons.
            tmp_return = (float)fp.Parse(formula, 0);

            return (tmp_return != 0);
        }
    }

	private String ParseCommonData(String FunctionText)
	{

        return OperatingData.common_data.Parse(FunctionText);
	}
}
}
