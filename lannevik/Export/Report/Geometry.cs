/*
 * Keeps a rectangle as four formula texts in slots 0 to 3 (Top, Left, Width, Height), so each
 * coordinate can be an expression. The float setters store the number as text and the getters run
 * Function.Calculate, so every read evaluates again. Right and Bottom are derived from those
 * reads.
 */
using System;

namespace lannevik.Export.Report
{
public class Geometry
{
	public Function []  functions = new Function[4];

    public Geometry()
    {
        for (int i = 0; i < 4; i++)
		    functions[i] = new Function("0");
    }

	public Geometry(float Left, float Top, float Width, float Height)
	{
		for (int i = 0; i < 4; i++)
			functions[i] = new Function("0");

		// The array must be filled first because the float setters write into existing Function
		// objects.
		this.Left = Left;
		this.Top = Top;
		this.Width = Width;
		this.Height= Height;
	}
   
	public float Top
	{
		get { return functions[0].Calculate; }
		set { TopFunction = value.ToString(); }
	}
	public String TopFunction
	{
		get { return functions[0].FunctionText; }
		set { functions[0].FunctionText = value; }
	}

	public float Left
	{
		get { return functions[1].Calculate; }
		set { LeftFunction = value.ToString();}
	}
	public String LeftFunction
	{
		get { return functions[1].FunctionText; }
		set { functions[1].FunctionText = value; }
	}

	public float Width
	{
		get { return functions[2].Calculate; }
		set { WidthFunction = value.ToString(); }
	}
	public String WidthFunction
	{
		get { return functions[2].FunctionText; }
		set { functions[2].FunctionText = value; }
	}

	public float Height
	{
		get { return functions[3].Calculate; }
		set { HeightFunction = value.ToString(); }
	}
	public String HeightFunction
	{
		get { return functions[3].FunctionText; }
		set { functions[3].FunctionText = value; }
	}

	public float Right
	{
		// Both operands are evaluated afresh on each read, e.g. Left 10 and Width 25 give 35.
		get { return Left+Width; }
	}
	public float Bottom
	{
		get { return Top + Height; }
	}

}
}
