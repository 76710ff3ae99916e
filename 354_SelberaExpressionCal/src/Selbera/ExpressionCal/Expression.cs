/*
 * Turns a formula string into a tree of nodes once, in the constructor, with a recursive-descent
 * parser, and evaluates that tree against Parameters each time Evaluate is called. Display keys
 * are replaced in the formula before parsing and in every parameter name before evaluation, so
 * both sides match on the replaced names. A syntax error never escapes the constructor: its
 * message goes into Error, the tree stays null and Evaluate throws instead. Nodes pass values as
 * object: a double from arithmetic or a bool from comparisons and logic. They convert between the
 * two wherever an operator needs the other kind.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Selbera.ExpressionCal
{
    /// <summary>
    /// A formula such as "0.15+0.002*Abs(t)", parsed once and evaluated against named parameters.
    /// It knows numbers, parameters, + - * / %, unary minus, comparisons (&lt; &lt;= &gt; &gt;= == != =),
    /// &amp;&amp; || !, parentheses and the functions Abs, Sqrt, Pow, Exp, Log (natural, or to a
    /// base), Log10, Ln, Sin, Cos, Tan, Floor, Ceiling, Round, Sign, Max, Min and if(condition, a, b).
    /// </summary>
    public class Expression
    {
        /// <summary>
        /// Replacements run in this dictionary's enumeration order, each on the result of the one
        /// before, so text produced by one key can still be matched by a later key.
        /// </summary>
        private readonly Dictionary<string, string> _DisplayKeys;
        /// <summary>
        /// Stays null when parsing failed; Evaluate checks HasErrors first, so the tree is never
        /// used then.
        /// </summary>
        private readonly Node _Root;

        public Expression(string expression)
            : this(expression, null)
        {
        }

        /// <summary>
        /// <paramref name="displayKeys"/> maps characters shown in the formula to the text they
        /// stand for in names, e.g. "Δ" to "Delta": "Δt" in the formula and a parameter "Δt" then
        /// both mean the name "Deltat".
        /// </summary>
        public Expression(string expression, Dictionary<string, string> displayKeys)
        {
            _DisplayKeys = displayKeys ?? new Dictionary<string, string>();
            Parameters = new Dictionary<string, object>();
            try
            {
                // A null formula is parsed as empty text, which fails with "Unexpected end of the
                // expression." and so sets Error.
                Parser parser = new Parser(ReplaceDisplayKeys(expression ?? string.Empty));
                _Root = parser.ParseAll();
            }
            catch (FormatException ex)
            {
                // Only FormatException is turned into Error, and it is the exception the parser
                // throws for its own syntax errors.
                Error = ex.Message;
            }
        }

        /// <summary>
        /// The parameter values by name; a name the formula uses must be here when it is evaluated.
        /// </summary>
        public Dictionary<string, object> Parameters { get; set; }

        /// <summary>
        /// The syntax error of the formula; null when it parsed.
        /// </summary>
        public string Error { get; private set; }

        public bool HasErrors()
        {
            return Error != null;
        }

        /// <summary>
        /// The value of the formula: a double, or a bool for a comparison. Throws when the formula
        /// has errors or uses a parameter or function it does not know.
        /// </summary>
        public object Evaluate()
        {
            if (HasErrors())
            {
                throw new InvalidOperationException(Error);
            }
            // Built fresh on each call, so Parameters can change between evaluations. Lookups are
            // ordinal, so names are case-sensitive. When two parameters map to the same name after
            // replacement, such as "Δt" and "Deltat" with a key "Δ" to "Delta", the one enumerated
            // later wins.
            Dictionary<string, object> values = new Dictionary<string, object>(StringComparer.Ordinal);
            foreach (KeyValuePair<string, object> parameter in Parameters)
            {
                values[ReplaceDisplayKeys(parameter.Key)] = parameter.Value;
            }
            return _Root.Evaluate(values);
        }

        private string ReplaceDisplayKeys(string text)
        {
            foreach (KeyValuePair<string, string> key in _DisplayKeys)
            {
                text = text.Replace(key.Key, key.Value);
            }
            return text;
        }

        private abstract class Node
        {
            public abstract object Evaluate(Dictionary<string, object> values);

            /// <summary>
            /// Comparison results take part in arithmetic as 1 or 0: with t = 3, "(t&gt;0)*5" gives
            /// 1*5 = 5.
            /// </summary>
            protected static double ToDouble(object value)
            {
                if (value is bool)
                {
                    return (bool)value ? 1 : 0;
                }
                return Convert.ToDouble(value, CultureInfo.InvariantCulture);
            }

            protected static bool ToBool(object value)
            {
                if (value is bool)
                {
                    return (bool)value;
                }
                // A number is true when it is not zero, so NaN counts as true.
                return ToDouble(value) != 0;
            }
        }

        private class Constant : Node
        {
            private readonly object _Value;

            public Constant(object value)
            {
                _Value = value;
            }

            public override object Evaluate(Dictionary<string, object> values)
            {
                return _Value;
            }
        }

        private class Parameter : Node
        {
            private readonly string _Name;

            public Parameter(string name)
            {
                _Name = name;
            }

            public override object Evaluate(Dictionary<string, object> values)
            {
                object value;
                if (!values.TryGetValue(_Name, out value))
                {
                    throw new ArgumentException("Parameter was not defined: " + _Name);
                }
                return value;
            }
        }

        private class Unary : Node
        {
            private readonly string _Operator;
            private readonly Node _Operand;

            public Unary(string op, Node operand)
            {
                _Operator = op;
                _Operand = operand;
            }

            public override object Evaluate(Dictionary<string, object> values)
            {
                object value = _Operand.Evaluate(values);
                if (_Operator == "!")
                {
                    return !ToBool(value);
                }
                // Every operator other than "!" negates; the parser only builds "-" and "!".
                return -ToDouble(value);
            }
        }

        private class Binary : Node
        {
            private readonly string _Operator;
            private readonly Node _Left;
            private readonly Node _Right;

            public Binary(string op, Node left, Node right)
            {
                _Operator = op;
                _Left = left;
                _Right = right;
            }

            public override object Evaluate(Dictionary<string, object> values)
            {
                // && and || short-circuit, so the right side is not evaluated when the left side
                // decides the result: "false && y > 1" gives false even when y is not a parameter.
                if (_Operator == "&&")
                {
                    return ToBool(_Left.Evaluate(values)) && ToBool(_Right.Evaluate(values));
                }
                if (_Operator == "||")
                {
                    return ToBool(_Left.Evaluate(values)) || ToBool(_Right.Evaluate(values));
                }
                // All other operators evaluate both sides first. Division follows double
                // arithmetic, so 1/0 gives infinity and 0/0 gives NaN instead of throwing.
                double a = ToDouble(_Left.Evaluate(values));
                double b = ToDouble(_Right.Evaluate(values));
                switch (_Operator)
                {
                    case "+": return a + b;
                    case "-": return a - b;
                    case "*": return a * b;
                    case "/": return a / b;
                    case "%": return a % b;
                    case "<": return a < b;
                    case "<=": return a <= b;
                    case ">": return a > b;
                    case ">=": return a >= b;
                    case "==":
                    // Both spellings test exact double equality, so "0.1+0.2 == 0.3" is false.
                    case "=": return a == b;
                    // Reached only by "!=", the one remaining operator the parser builds.
                    default: return a != b;
                }
            }
        }

        private class Function : Node
        {
            private readonly string _Name;
            private readonly List<Node> _Arguments;

            public Function(string name, List<Node> arguments)
            {
                _Name = name;
                _Arguments = arguments;
            }

            public override object Evaluate(Dictionary<string, object> values)
            {
                // if is handled before the arguments are computed, so only the chosen branch is
                // evaluated, and it returns that branch's value as is, bool or double. An if with
                // any other number of arguments falls through and fails as an unknown function.
                if (_Name.Equals("if", StringComparison.OrdinalIgnoreCase) && _Arguments.Count == 3)
                {
                    return ToBool(_Arguments[0].Evaluate(values)) ? _Arguments[1].Evaluate(values) : _Arguments[2].Evaluate(values);
                }
                List<double> a = new List<double>();
                foreach (Node argument in _Arguments)
                {
                    a.Add(ToDouble(argument.Evaluate(values)));
                }
                // Functions are matched by lower-cased name and argument count. "ABS(-2)" finds
                // "abs/1" and gives 2, while "Max(1,2,3)" builds "max/3" and throws. An unknown
                // name is found only here, at evaluation, never by the parser.
                switch (_Name.ToLowerInvariant() + "/" + a.Count)
                {
                    case "abs/1": return Math.Abs(a[0]);
                    case "sqrt/1": return Math.Sqrt(a[0]);
                    case "pow/2": return Math.Pow(a[0], a[1]);
                    case "exp/1": return Math.Exp(a[0]);
                    case "ln/1":
                    case "log/1": return Math.Log(a[0]);
                    // Log(8, 2) is the logarithm of 8 to base 2, giving 3.
                    case "log/2": return Math.Log(a[0], a[1]);
                    case "log10/1": return Math.Log10(a[0]);
                    case "sin/1": return Math.Sin(a[0]);
                    case "cos/1": return Math.Cos(a[0]);
                    case "tan/1": return Math.Tan(a[0]);
                    case "floor/1": return Math.Floor(a[0]);
                    case "ceiling/1": return Math.Ceiling(a[0]);
                    // Math.Round rounds a midpoint to the even neighbour: Round(2.5) gives 2 and
                    // Round(3.5) gives 4.
                    case "round/1": return Math.Round(a[0]);
                    // The digit count is truncated to int: Round(1.2345, 2.9) rounds to 2 digits,
                    // giving 1.23. Math.Round throws for digit counts outside 0 to 15.
                    case "round/2": return Math.Round(a[0], (int)a[1]);
                    // Math.Sign gives an int; the cast keeps every numeric result a double.
                    case "sign/1": return (double)Math.Sign(a[0]);
                    case "max/2": return Math.Max(a[0], a[1]);
                    case "min/2": return Math.Min(a[0], a[1]);
                    default: throw new ArgumentException("Function not found: " + _Name);
                }
            }
        }

        /// <summary>
        /// Recursive descent over the text: or, and, comparison, sum, product, unary, primary.
        /// </summary>
        private class Parser
        {
            private readonly string _Text;
            /// <summary>
            /// Index of the next unread character; it only moves forward and never passes the end
            /// of _Text.
            /// </summary>
            private int _Position;

            public Parser(string text)
            {
                _Text = text;
            }

            /// <summary>
            /// The whole text must be consumed. For "1 2" the parse stops after 1, blanks are
            /// skipped to position 2, and the error reads "Unexpected '2' at position 2."
            /// </summary>
            public Node ParseAll()
            {
                Node node = ParseOr();
                SkipBlanks();
                if (_Position < _Text.Length)
                {
                    throw new FormatException(string.Format("Unexpected '{0}' at position {1}.", _Text[_Position], _Position));
                }
                return node;
            }

            private Node ParseOr()
            {
                Node node = ParseAnd();
                while (Take("||"))
                {
                    node = new Binary("||", node, ParseAnd());
                }
                return node;
            }

            private Node ParseAnd()
            {
                Node node = ParseComparison();
                while (Take("&&"))
                {
                    node = new Binary("&&", node, ParseComparison());
                }
                return node;
            }

            private Node ParseComparison()
            {
                Node node = ParseSum();
                // Two-character operators are tried before their one-character prefixes, so "<="
                // is not read as "<" followed by "=". Only one comparison is taken per level, so
                // "a<b<c" leaves "<c" unread and ParseAll reports it.
                foreach (string op in new[] { "<=", ">=", "==", "!=", "<", ">", "=" })
                {
                    if (Take(op))
                    {
                        return new Binary(op, node, ParseSum());
                    }
                }
                return node;
            }

            /// <summary>
            /// Operators group left to right: "8-3-2" builds (8-3)-2 = 3, not 8-(3-2) = 7.
            /// </summary>
            private Node ParseSum()
            {
                Node node = ParseProduct();
                while (true)
                {
                    if (Take("+")) node = new Binary("+", node, ParseProduct());
                    else if (Take("-")) node = new Binary("-", node, ParseProduct());
                    else return node;
                }
            }

            private Node ParseProduct()
            {
                Node node = ParseUnary();
                while (true)
                {
                    if (Take("*")) node = new Binary("*", node, ParseUnary());
                    else if (Take("/")) node = new Binary("/", node, ParseUnary());
                    else if (Take("%")) node = new Binary("%", node, ParseUnary());
                    else return node;
                }
            }

            private Node ParseUnary()
            {
                // Signs bind tighter than * and / and can nest: "-2*3" is (-2)*3 and "--3" is 3.
                if (Take("-")) return new Unary("-", ParseUnary());
                if (Take("+")) return ParseUnary();
                // "!" is taken only when it is not followed by "=", which leaves "!=" to
                // ParseComparison. It binds tighter than comparisons, so "!a == b" compares (!a),
                // as 1 or 0, with b.
                if (Peek("!") && !Peek("!=") && Take("!")) return new Unary("!", ParseUnary());
                return ParsePrimary();
            }

            private Node ParsePrimary()
            {
                SkipBlanks();
                if (Take("("))
                {
                    Node inner = ParseOr();
                    Expect(")");
                    return inner;
                }
                int start = _Position;
                // Digits and dots are read greedily and checked only by TryParse, so ".5" gives
                // 0.5 while "1.2.3" fails as an invalid number.
                if (_Position < _Text.Length && (char.IsDigit(_Text[_Position]) || _Text[_Position] == '.'))
                {
                    while (_Position < _Text.Length && (char.IsDigit(_Text[_Position]) || _Text[_Position] == '.'))
                        _Position++;
                    // An exponent is taken only when digits follow "e", optionally after a sign.
                    // "1.5e3" gives 1500, while in "2e+" the position goes back to the "e" and the
                    // number is 2.
                    if (_Position < _Text.Length && (_Text[_Position] == 'e' || _Text[_Position] == 'E'))
                    {
                        int mark = _Position++;
                        if (_Position < _Text.Length && (_Text[_Position] == '+' || _Text[_Position] == '-')) _Position++;
                        if (_Position < _Text.Length && char.IsDigit(_Text[_Position]))
                            while (_Position < _Text.Length && char.IsDigit(_Text[_Position])) _Position++;
                        else
                            _Position = mark;
                    }
                    double number;
                    // The invariant culture makes '.' the decimal separator whatever the machine's
                    // locale.
                    if (!double.TryParse(_Text.Substring(start, _Position - start), NumberStyles.Float, CultureInfo.InvariantCulture, out number))
                    {
                        throw new FormatException(string.Format("Invalid number at position {0}.", start));
                    }
                    return new Constant(number);
                }
                // Names start with a letter, an underscore or '['. A bracketed name runs verbatim
                // to the next ']', so "[flow rate]" is the parameter "flow rate", with spaces and
                // operator characters kept.
                if (_Position < _Text.Length && (char.IsLetter(_Text[_Position]) || _Text[_Position] == '_' || _Text[_Position] == '['))
                {
                    string name;
                    if (_Text[_Position] == '[')
                    {
                        int end = _Text.IndexOf(']', _Position);
                        if (end < 0) throw new FormatException(string.Format("Missing ']' after position {0}.", _Position));
                        name = _Text.Substring(_Position + 1, end - _Position - 1);
                        _Position = end + 1;
                    }
                    else
                    {
                        while (_Position < _Text.Length && (char.IsLetterOrDigit(_Text[_Position]) || _Text[_Position] == '_'))
                            _Position++;
                        name = _Text.Substring(start, _Position - start);
                    }
                    // true and false are matched case-insensitively, bracketed or not, before any
                    // function or parameter check.
                    if (name.Equals("true", StringComparison.OrdinalIgnoreCase)) return new Constant(true);
                    if (name.Equals("false", StringComparison.OrdinalIgnoreCase)) return new Constant(false);
                    // A name followed by '(' is a function call, even with blanks between them.
                    // Arguments are full expressions parsed from ParseOr, so comparisons and &&
                    // may appear inside.
                    if (Take("("))
                    {
                        List<Node> arguments = new List<Node>();
                        if (!Take(")"))
                        {
                            do
                            {
                                arguments.Add(ParseOr());
                            }
                            while (Take(","));
                            Expect(")");
                        }
                        return new Function(name, arguments);
                    }
                    return new Parameter(name);
                }
                // Positions in messages are 0-based indices into the text after display-key
                // replacement. They shift from the caller's text when a replacement changes
                // length, for example by 5 characters for each "Δ" replaced by "Delta".
                throw new FormatException(_Position < _Text.Length
                    ? string.Format("Unexpected '{0}' at position {1}.", _Text[_Position], _Position)
                    : "Unexpected end of the expression.");
            }

            private void SkipBlanks()
            {
                while (_Position < _Text.Length && char.IsWhiteSpace(_Text[_Position]))
                    _Position++;
            }

            private bool Peek(string token)
            {
                SkipBlanks();
                // Every token may be preceded by blanks. Near the end only the remaining
                // characters are compared, so a token longer than what is left never matches.
                return string.CompareOrdinal(_Text, _Position, token, 0, token.Length) == 0;
            }

            private bool Take(string token)
            {
                if (!Peek(token)) return false;
                _Position += token.Length;
                return true;
            }

            private void Expect(string token)
            {
                if (!Take(token))
                {
                    // The FormatException reaches the Expression constructor, which stores its
                    // message in Error.
                    throw new FormatException(string.Format("'{0}' expected at position {1}.", token, _Position));
                }
            }
        }
    }
}
