/*
 * Evaluates a text formula by recursive descent straight to a value of T, without building a tree.
 * Binary works through the operator priorities from 1 up to MaxOpPriority, and each level parses
 * its operands one level higher. Past the top level, Operand reads a number, a bracket, a unary
 * operator, a function call, a constant or x. All helpers share the text and a position passed by
 * ref and advance it past what they consume. Subclasses fill functions, operators and constants
 * and set MaxOpPriority before parsing.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace lannevik.PCFW.MathParser
{
    /// <summary>
    /// Parses and evaluates a formula over T in one pass. Sub classes fill the functions,
    /// operators and constants; "x" stands for the value handed to Parse. Binary operators
    /// of one priority are left associative, a higher priority binds tighter; a unary operator
    /// takes the operand of the highest priority (so -2^2 is -4). Numbers use '.' as decimal point,
    /// function arguments are separated by ','.
    /// </summary>
    public class FctParser<T> : IParser<T>
    {
        public enum OpType { Unary, Binary }

        public class Function
        {
            public string Name;
            public FctCaller<T> Caller;

            public Function(string Name, Fct<T> Fct) { this.Name = Name; Caller = new FctCaller1<T>(Fct); }
            public Function(string Name, Fct2<T> Fct) { this.Name = Name; Caller = new FctCaller2<T>(Fct); }
            public Function(string Name, FctX<T> Fct) { this.Name = Name; Caller = new FctCallerX<T>(Fct); }
        }

        public class Operator
        {
            public string Name;
            public Fct2<T> Fct;
            public OpType Type;
            public int Priority;

            public Operator(char Name, Fct2<T> Fct, OpType Type, int Priority) : this(Name.ToString(), Fct, Type, Priority) { }
            public Operator(string Name, Fct2<T> Fct, OpType Type, int Priority)
            {
                this.Name = Name;
                this.Fct = Fct;
                this.Type = Type;
                this.Priority = Priority;
            }
        }

        public class Constant
        {
            public string Name;
            public T Value;

            public Constant(string Name, T Value) { this.Name = Name; this.Value = Value; }
        }

        protected Function[] functions = new Function[0];
        protected Operator[] operators = new Operator[0];
        protected Constant[] constants = new Constant[0];
        /// <summary>
        /// Highest binary priority in use. A binary operator at priority 0, or above this value, is
        /// never matched, and with the default of 0 no binary operator is parsed at all.
        /// </summary>
        protected int MaxOpPriority;

        public System.Type Type
        {
            get { return typeof(T); }
        }

        public string GetInfo()
        {
            // Distinct drops the repeat of a name that is both a unary and a binary operator.
            return "Functions: " + string.Join(", ", functions.Select(f => f.Name))
                + "\r\nOperators: " + string.Join(" ", operators.Select(o => o.Name).Distinct())
                + "\r\nConstants: " + string.Join(", ", constants.Select(c => c.Name)) + ", x";
        }

        /// <summary>
        /// Throws FctException on an unknown name, a wrong character, a missing bracket or a wrong
        /// number of arguments.
        /// </summary>
        public T Parse(IEnumerable<char> function, T x)
        {
            string text = new string(function.ToArray());
            int pos = 0;
            T result = Binary(text, ref pos, 1, x);
            SkipBlanks(text, ref pos);
            // For "1 2", the top level stops after 1 because no operator follows, and the leftover
            // "2" is reported.
            if (pos < text.Length)
                throw new FctException("Unexpected character", text.Substring(pos));
            return result;
        }

        private T Binary(string text, ref int pos, int priority, T x)
        {
            if (priority > MaxOpPriority)
                return Operand(text, ref pos, x);

            // Worked example with + at priority 1 and * at 2, for "1+2*3": level 2 reads 1 and
            // finds no *, level 1 takes +, and its right side at level 2 evaluates 2*3 = 6, so the
            // result is 7.
            T left = Binary(text, ref pos, priority + 1, x);
            Operator op;
            // This loop makes a chain of same-priority operators left associative: "8-3-2" gives
            // (8-3)-2 = 3.
            while ((op = MatchOperator(text, ref pos, OpType.Binary, priority)) != null)
                left = op.Fct(left, Binary(text, ref pos, priority + 1, x));
            return left;
        }

        private T Operand(string text, ref int pos, T x)
        {
            SkipBlanks(text, ref pos);
            if (pos >= text.Length)
                throw new FctException("Operand expected at end of formula");

            Operator op = MatchOperator(text, ref pos, OpType.Unary, -1);
            if (op != null)
                return op.Fct(default(T), Binary(text, ref pos, MaxOpPriority, x));

            char c = text[pos];
            if (c == '(')
            {
                pos++;
                T inner = Binary(text, ref pos, 1, x);
                Expect(text, ref pos, ')');
                return inner;
            }
            if (char.IsDigit(c) || c == '.')
            {
                int start = pos;
                // Digits and dots are taken greedily, so "1.2.3" is read as one token that
                // TryParse rejects; a sign or exponent is never part of a number.
                while (pos < text.Length && (char.IsDigit(text[pos]) || text[pos] == '.'))
                    pos++;
                double number;
                if (!double.TryParse(text.Substring(start, pos - start), NumberStyles.AllowDecimalPoint, CultureInfo.InvariantCulture, out number))
                    throw new FctException("Invalid number", text.Substring(start, pos - start));
                // The double goes through Convert.ChangeType, so T must be a type that a double
                // converts to, such as double or decimal.
                return (T)Convert.ChangeType(number, typeof(T), CultureInfo.InvariantCulture);
            }
            if (char.IsLetter(c) || c == '_')
            {
                int start = pos;
                while (pos < text.Length && (char.IsLetterOrDigit(text[pos]) || text[pos] == '_'))
                    pos++;
                string name = text.Substring(start, pos - start);
                SkipBlanks(text, ref pos);
                // Blanks between a name and '(' are allowed, so "f (x)" is a call; a name without
                // brackets is looked up among the constants first and only then compared with x.
                if (pos < text.Length && text[pos] == '(')
                    return CallFunction(name, text, ref pos, x);
                foreach (Constant constant in constants)
                    if (constant.Name == name)
                        return constant.Value;
                if (name == "x")
                    return x;
                throw new FctException("Unknown name", name);
            }
            throw new FctException("Unexpected character", text.Substring(pos));
        }

        private T CallFunction(string name, string text, ref int pos, T x)
        {
            // When names repeat, the first function with that name is used.
            Function fct = functions.FirstOrDefault(f => f.Name == name);
            if (fct == null)
                throw new FctException("Unknown function", name);

            pos++;
            List<T> args = new List<T>();
            SkipBlanks(text, ref pos);
            // Empty brackets give a call with no arguments.
            if (pos < text.Length && text[pos] == ')')
                pos++;
            else
            {
                args.Add(Binary(text, ref pos, 1, x));
                SkipBlanks(text, ref pos);
                while (pos < text.Length && text[pos] == ',')
                {
                    pos++;
                    args.Add(Binary(text, ref pos, 1, x));
                    SkipBlanks(text, ref pos);
                }
                Expect(text, ref pos, ')');
            }
            // A negative ParamCount accepts any number of arguments; otherwise the count must
            // match, so two arguments to a one-parameter function throw.
            if (fct.Caller.ParamCount >= 0 && fct.Caller.ParamCount != args.Count)
                throw new FctException("Wrong number of arguments for " + name, args.Count);
            return fct.Caller.Call(args.ToArray());
        }

        /// <summary>
        /// The longest operator of the type (and priority, unless -1) that starts at pos.
        /// </summary>
        private Operator MatchOperator(string text, ref int pos, OpType type, int priority)
        {
            SkipBlanks(text, ref pos);
            // Every operator name is compared at this one spot, and pos moves only when an
            // operator is returned, so a null result consumes nothing but blanks.
            int at = pos;
            Operator found = null;
            foreach (Operator op in operators)
                if (op.Type == type && string.CompareOrdinal(text, at, op.Name, 0, op.Name.Length) == 0
                    && (found == null || op.Name.Length > found.Name.Length))
                    found = op;
            // A shorter operator inside a longer one ("<" of "<=") belongs to the longer one.
            if (found == null || (priority >= 0 && found.Priority != priority)
                || operators.Any(op => op.Name.Length > found.Name.Length && string.CompareOrdinal(text, at, op.Name, 0, op.Name.Length) == 0))
                return null;
            // Reached only when the longest match has the requested priority, or any priority for
            // -1; otherwise null lets the Binary level of that priority match it on its own turn.
            pos += found.Name.Length;
            return found;
        }

        private static void Expect(string text, ref int pos, char c)
        {
            SkipBlanks(text, ref pos);
            // Throws with the character that was expected, e.g. ')' for "(1+2".
            if (pos >= text.Length || text[pos] != c)
                throw new FctException("Expected", c);
            pos++;
        }

        private static void SkipBlanks(string text, ref int pos)
        {
            while (pos < text.Length && char.IsWhiteSpace(text[pos]))
                pos++;
        }
    }
}
