/*
 * Evaluates double-valued formulas by filling the generic FctParser<double> with fixed tables of
 * named functions, operators and constants. The constructor hands the three static tables to the
 * base class fields and sets the highest operator priority. The private static methods are the
 * implementations those tables point to, next to System.Math methods. Comparison and logical
 * operators encode truth as 1 and 0, matching the true and false constants. Functions take one
 * argument (Fct), two (Fct2) or any number (FctX).
 */
using System;
using System.Linq;

namespace lannevik.PCFW.MathParser
{
    public class FormulaParser : FctParser<double>
    {
        /// <summary>
        /// Static field initializers run before this instance constructor, so the three tables are
        /// already built when they are assigned here.
        /// </summary>
        public FormulaParser()
        {
            // copy parser features from internal
            // fixed size arrays to variable sized arrays
            functions = Functions;
            operators = Operators;
            constants = Constants;

            // Matches the highest priority used in the Operators table, which is 3 for '^', '#'
            // and ':'.
            MaxOpPriority = 3;
        }

        // this parser understands the following functions:
        private static double Log(double x)
        {
            // Natural logarithm, exposed as "ln"; "log" is mapped to Math.Log10 instead, so ln(1)
            // and log(1) are both 0 but ln(10) is about 2.303.
            return Math.Log(x);
        }

        private static double Sign(double x)
        {
            // Math.Sign yields -1, 0 or 1 as an int, widened to double here; a NaN argument makes
            // Math.Sign throw ArithmeticException.
            return Math.Sign(x);
        }

        private static double Sum(params double[] xs)
        {
            // With no arguments the result stays 0; sum(1, 2, 3) adds up to 6.
            double dResult = 0;
            foreach (double d in xs)
                dResult += d;

            return dResult;
        }

        private static double Add(double x, double y) { return x + y; }
        private static double Sub(double x, double y) { return x - y; }
        private static double Mul(double x, double y) { return x * y; }
        /// <summary>
        /// IEEE division: 1/0 gives positive infinity and 0/0 gives NaN, no exception is thrown.
        /// </summary>
        private static double Div(double x, double y) { return x / y; }
        /// <summary>
        /// Floored modulo whose result takes the sign of y: -7 % 3 gives a = -2.33, a - floor(a) =
        /// 0.67, times 3 = 2 (C#'s own % would give -1). A y of 0 yields NaN.
        /// </summary>
        private static double Mod(double x, double y) { double a = (x / y); return (a - Math.Floor(a)) * y; }
        /// <summary>
        /// x # y is x raised to 1/y, so 8 # 3 is about 2; a negative x with a non-integer exponent
        /// gives NaN from Math.Pow.
        /// </summary>
        private static double Root(double x, double y) { return Math.Pow(x, (1 / y)); }
        /// <summary>
        /// y is truncated to int, so 2.9 rounds to 2 digits; Math.Round throws
        /// ArgumentOutOfRangeException for digits below 0 or above 15 and rounds midpoints to even
        /// by default.
        /// </summary>
        private static double Round(double x, double y) { return Math.Round(x, (int)y); }
        private static double And(double x, double y)
        {
            // Any nonzero value, NaN included since NaN != 0 holds, counts as true; the result is
            // always 1 or 0.
            bool x1 = x != 0, y1 = y != 0;
            if ((x1) && (y1))
                return 1;
            return 0;
        }
        private static double Or(double x, double y)
        {
            // Same truth rule as And: 0 || 2 gives 1, 0 || 0 gives 0.
            bool x1 = x != 0, y1 = y != 0;
            if ((x1) || (y1))
                return 1;
            return 0;
        }
        /// <summary>
        /// Exact comparison without tolerance, so 0.1 + 0.2 == 0.3 evaluates to 0.
        /// </summary>
        private static double Equal(double x, double y) { if (x == y) return 1; return 0; }
        private static double Unequal(double x, double y) { if (x != y) return 1; return 0; }
        private static double Less(double x, double y) { if (x < y) return 1; return 0; }
        private static double LessOrEqual(double x, double y) { if (x <= y) return 1; return 0; }
        private static double Great(double x, double y) { if (x > y) return 1; return 0; }
        private static double GreatOrEqual(double x, double y) { if (x >= y) return 1; return 0; }

        // static needed, because it's functions must be readonly at construction.
        // Also, this means that classes inheriting from this one can
        // overwrite the parser features but still re-use those from this parser.
        private static FctParser<double>.Function[] Functions =
        {
            // add new functions here
            new FctParser<double>.Function("round", new Fct2<double>(Round)),
            new FctParser<double>.Function("abs", new Fct<double>(Math.Abs)),
            new FctParser<double>.Function("acos", new Fct<double>(Math.Acos)),
            new FctParser<double>.Function("asin", new Fct<double>(Math.Asin)),
            new FctParser<double>.Function("atan", new Fct<double>(Math.Atan)),
            new FctParser<double>.Function("ceil", new Fct<double>(Math.Ceiling)),
            new FctParser<double>.Function("cos", new Fct<double>(Math.Cos)),
            new FctParser<double>.Function("cosh", new Fct<double>(Math.Cosh)),
            new FctParser<double>.Function("exp", new Fct<double>(Math.Exp)),
            new FctParser<double>.Function("floor", new Fct<double>(Math.Floor)),
            new FctParser<double>.Function("ln", new Fct<double>(Log)),
            new FctParser<double>.Function("log", new Fct<double>(Math.Log10)),
            new FctParser<double>.Function("sgn", new Fct<double>(Sign)),
            new FctParser<double>.Function("sin", new Fct<double>(Math.Sin)),
            new FctParser<double>.Function("sinh", new Fct<double>(Math.Sinh)),
            new FctParser<double>.Function("sqrt", new Fct<double>(Math.Sqrt)),
            new FctParser<double>.Function("tan", new Fct<double>(Math.Tan)),
            new FctParser<double>.Function("tanh", new Fct<double>(Math.Tanh)),
            new FctParser<double>.Function("trunc", new Fct<double>(Math.Truncate)),
            new FctParser<double>.Function("max", new Fct2<double>(Math.Max)),
            new FctParser<double>.Function("min", new Fct2<double>(Math.Min)),
            new FctParser<double>.Function("sum", new FctX<double>(Sum))
        };

        /// <summary>
        /// Priorities: '^', '#' and ':' at 3; '*', '/', '%' and all six comparisons at 2; binary
        /// '+', '-', "&amp;&amp;" and "||" at 1. Unary '+' and '-' have priority 0 and reuse the
        /// binary Add and Sub delegates. The ':' operator shares Round with the "round" function,
        /// so 2.345:2 matches round(2.345, 2).
        /// </summary>
        private static FctParser<double>.Operator[] Operators =
        {
            // add other operators here
            // standard unary operator
            new FctParser<double>.Operator('+', Add, FctParser<double>.OpType.Unary, 0),
            new FctParser<double>.Operator('-', Sub, FctParser<double>.OpType.Unary, 0),
            // binary operator, third priority
            new FctParser<double>.Operator('^', Math.Pow, FctParser<double>.OpType.Binary, 3),
            new FctParser<double>.Operator('#', Root, FctParser<double>.OpType.Binary, 3),
            new FctParser<double>.Operator(':', Round, FctParser<double>.OpType.Binary, 3),
            new FctParser<double>.Operator('*', Mul, FctParser<double>.OpType.Binary, 2),
            new FctParser<double>.Operator('/', Div, FctParser<double>.OpType.Binary, 2),
            new FctParser<double>.Operator('%', Mod, FctParser<double>.OpType.Binary, 2),
            new FctParser<double>.Operator('+', Add, FctParser<double>.OpType.Binary, 1),
            new FctParser<double>.Operator('-', Sub, FctParser<double>.OpType.Binary, 1),
            new FctParser<double>.Operator("&&", And, FctParser<double>.OpType.Binary, 1),
            new FctParser<double>.Operator("||", Or, FctParser<double>.OpType.Binary, 1),
            new FctParser<double>.Operator("==", Equal, FctParser<double>.OpType.Binary, 2),
            new FctParser<double>.Operator("!=", Unequal, FctParser<double>.OpType.Binary, 2),
            new FctParser<double>.Operator("<", Less, FctParser<double>.OpType.Binary, 2),
            new FctParser<double>.Operator("<=", LessOrEqual, FctParser<double>.OpType.Binary, 2),
            new FctParser<double>.Operator(">", Great, FctParser<double>.OpType.Binary, 2),
            new FctParser<double>.Operator(">=", GreatOrEqual, FctParser<double>.OpType.Binary, 2)
        };

        // static needed, because it's functions must be readonly at construction.
        // Also, this means that classes inheriting from this one can
        // overwrite the parser features but still re-use those from this parser.
        private static FctParser<double>.Constant[] Constants =
        {
            // add other constants here, names are case sensitive
            new FctParser<double>.Constant("E", Math.E),
            new FctParser<double>.Constant("PI", Math.PI),
            new FctParser<double>.Constant("true", 1.0),
            new FctParser<double>.Constant("false", 0.0)
        };
    }
}
