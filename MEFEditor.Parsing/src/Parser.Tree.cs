using System.Collections.Generic;
using System.Text.RegularExpressions;
using MEFEditor.ExtensionPoints;

namespace MEFEditor.Parsing
{
    /// <summary>
    /// Recursive descent over the scanner's tokens. The statements are the lines of the root block
    /// and have no parent. A chain a.b(x).c runs head first: each element's single operand is the
    /// next one; a call keeps its name as Value and its arguments in Arguments.
    /// </summary>
    public static partial class Parser
    {
        private static readonly Regex _name = new Regex(@"^@?[A-Za-z_]\w*$");
        private static readonly Regex _literal = new Regex(@"^(@?""|'|\d)");
        private static readonly Regex _operator = new Regex(@"^[-+*/%=<>!&|^?~]+$");

        /// <summary>
        /// Lookahead token, null after the last one; _last is the token consumed last.
        /// </summary>
        private static IToken _token, _last;

        /// <summary>
        /// Returns null after a syntax error, which is reported through the scanner.
        /// </summary>
        private static INodeAST getTree()
        {
            Node root = new Node(NodeTypes.Sequence, _scanner.Current);
            _token = _last = null;
            move();
            List<INodeAST> lines = new List<INodeAST>();
            while (_token != null && _token.Value != "}")
            {
                Node statement = getExpression();
                if (statement == null || !expect(";"))
                    return null;
                statement.EndingToken = _last;
                lines.Add(statement);
            }
            root.Subsequence = new Sequence(lines.ToArray());
            return root;
        }

        /// <summary>
        /// Consumes the lookahead token and steps over comments.
        /// </summary>
        private static IToken move()
        {
            _last = _token;
            do
            {
                if (_scanner.End)
                {
                    _token = null;
                    break;
                }
                _scanner.Move();
                _token = _scanner.Current;
            } while (_token.Value.StartsWith("//") || _token.Value.StartsWith("/*"));
            return _last;
        }

        private static bool expect(string value)
        {
            if (_token != null && _token.Value == value)
            {
                move();
                return true;
            }
            return error("'" + value + "' expected");
        }

        private static bool error(string message)
        {
            IToken token = _token ?? _last;
            _scanner.ThrowException(string.Format("{0} near '{1}' at offset {2}", message, token.Value, token.Position.Offset));
            return false;
        }

        /// <summary>
        /// Binary operators are right associative without precedence: a = b + c is a = (b + c).
        /// </summary>
        private static Node getExpression()
        {
            Node left = getUnary();
            if (left == null || _token == null || !_operator.IsMatch(_token.Value))
                return left;
            Node op = new Node(NodeTypes.Operator, move());
            Node right = getExpression();
            if (right == null)
                return null;
            op.StartingToken = left.StartingToken;
            return op.SetOperands(left, right);
        }

        /// <summary>
        /// A prefix operator (also new and return), or a primary that a following name makes the type
        /// of a declaration.
        /// </summary>
        private static Node getUnary()
        {
            if (_token != null && (_token.Value == "new" || _token.Value == "return" || _operator.IsMatch(_token.Value)))
            {
                Node prefix = new Node(NodeTypes.PrefixOperator, move());
                if (prefix.Value == "return" && _token != null && _token.Value == ";")
                    return prefix;
                Node operand = prefix.Value == "new" ? getPrimary() : prefix.Value == "return" ? getExpression() : getUnary();
                return operand == null ? null : prefix.SetOperands(operand);
            }
            Node primary = getPrimary();
            if (primary == null || _token == null || !_name.IsMatch(_token.Value))
                return primary;
            Node name = new Node(NodeTypes.Name, move());
            Node declaration = new Node(NodeTypes.Declaration, primary.StartingToken) { Value = name.Value };
            return declaration.SetOperands(primary, name);
        }

        private static Node getPrimary()
        {
            if (_token != null && _token.Value == "(")
            {
                move();
                Node inner = getExpression();
                return inner != null && expect(")") ? inner : null;
            }
            if (_token == null || !(_name.IsMatch(_token.Value) || _literal.IsMatch(_token.Value)))
            {
                error("expression expected");
                return null;
            }
            Node node = new Node(NodeTypes.Name, move());
            if (node.Value == "const")
            {
                Node type = getPrimary();
                return type == null ? null : node.SetOperands(type);
            }
            if (_token != null && _token.Value == "(")
            {
                node.NodeType = NodeTypes.Call;
                move();
                List<Node> arguments = new List<Node>();
                while (_token != null && _token.Value != ")")
                {
                    if (arguments.Count > 0 && !expect(","))
                        return null;
                    Node argument = getExpression();
                    if (argument == null)
                        return null;
                    arguments.Add(argument);
                }
                if (!expect(")"))
                    return null;
                node.SetArguments(arguments);
                node.EndingToken = _last;
            }
            if (_token != null && _token.Value == ".")
            {
                move();
                if (_token == null || !_name.IsMatch(_token.Value))
                {
                    error("name expected");
                    return null;
                }
                Node next = getPrimary();
                if (next == null)
                    return null;
                node.SetOperands(next);
            }
            return node;
        }
    }
}
