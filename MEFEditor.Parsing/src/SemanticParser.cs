/*
 * Turns a method's syntax tree into a linked chain of code instructions, each top-level line
 * becoming a call, assignment, declaration, return or constructor call, and wraps it with the
 * method's parameters and locals. ParseMethod resets the per-method state kept in fields, then
 * resolves each line through getStatement, which recurses into value providers, dotted-name
 * chains, argument lists and type lookups on the context. Failures go through throwException,
 * which only logs a message and sets IsException; ParseMethod turns the first unresolved line into
 * a ParsingException. Remove providers are assigned to nodes on the way down, each derived from
 * the provider of the node above it.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.Linq;
using System.Text;

using EnvDTE80;

using MEFEditor.ExtensionPoints;
using MEFEditor.Parsing.CodeInstructions;
using MEFEditor.Parsing.MethodSearching;

namespace MEFEditor.Parsing
{
    /// <summary>
    /// ParseMethod keeps its working state in these fields and resets them at the start of each
    /// call, so one instance parses one method at a time.
    /// </summary>
    [Export(typeof(IParser))]
    class SemanticParser : IParser
    {
        /// <summary>
        /// Parameters of the method being parsed, keyed by name, with their zero-based positions;
        /// filled by setArguments.
        /// </summary>
        private Dictionary<string, ICodeArgument> _arguments = new Dictionary<string,ICodeArgument>();
        /// <summary>
        /// Locals declared so far, keyed by name; getDeclaration rejects a second declaration of a
        /// name anywhere in the method.
        /// </summary>
        private Dictionary<string, VariableInfo> _variables = new Dictionary<string, VariableInfo>();

        /// <summary>
        /// Taken from the function's IsShared; passed into every CodeThis and used as the static
        /// flag when looking up getters on the context type.
        /// </summary>
        private bool _isStaticMethod = false;
        private IContext _context;
        private IParsingServices _services;

        /// <summary>
        /// Returns null without any error when the instructions are not a syntax tree, the body is
        /// empty or the source element is not a CodeFunction2; otherwise every line must resolve or
        /// a ParsingException is thrown.
        /// </summary>
        public IInvokeInfo ParseMethod(IParsingServices services, IInvokeInfo invokeInfo)
        {
            // Reset before the early returns, so a null result never carries the flag over from a
            // previous call.
            IsException = false;
            ISynaxTree syntaxTree = invokeInfo.Instructions as ISynaxTree;
            if (syntaxTree == null || syntaxTree.Node == null)
                return null;

            ISeqAST sequence = syntaxTree.Node.Subsequence;
            if (sequence == null) // Empty function
                return null;

            CodeFunction2 funcElement = syntaxTree.SourceElement as CodeFunction2;
            if (funcElement == null)
                return null;

            _isStaticMethod = funcElement.IsShared;

            _services = services;
            _context = services.Context;
            // Cleared here because the fields outlive each call; setArguments runs after _context
            // is set, since it looks up parameter types through it.
            _arguments.Clear();
            _variables.Clear();

            setArguments(funcElement);

            List<CodeInstruction> instructions = new List<CodeInstruction>();
            foreach (INodeAST node in sequence.Lines)
            {
                switch (node.NodeType)
                {
                    case NodeTypes.Sequence:
                        throw new NotImplementedException();
                }
                // Cleared so the check below sees only a message logged while resolving this line.
                _message = null;
                ICodeStatement statement = getStatement(node);
                // One statement that cannot be resolved abandons the whole method. The reason is
                // logged and IsException set; the run reports it at the statement.
                if (statement == null)
                {
                    // A null statement with no logged message still gets a generic one, so the
                    // exception always carries text and a position.
                    if (_message == null)
                        throwException("Unrecognized statement", node);
                    throw new ParsingException(_message, node.StartingToken.Position);
                }
                addInstruction(instructions, new CodeInstruction(statement));
            }

            // Only the head is passed on; the rest are reached through Next. A sequence with no
            // lines gives a method whose first instruction is null.
            ICodeInstruction firstInstruction = instructions.Count > 0 ? instructions[0] : null;
            ICodeMethod method = new CodeMethod(_arguments.Values, _variables.Values, firstInstruction);
            return new SemanticInvokeInfo(method);
        }

        /// <summary>
        /// The previous last instruction's Next is pointed at the new one, so the list forms a
        /// singly linked chain in source order.
        /// </summary>
        private void addInstruction(List<CodeInstruction> instructions, CodeInstruction instruction)
        {
            if (instructions.Count != 0)
                instructions[instructions.Count - 1].Next = instruction;

            instructions.Add(instruction);
        }

        /// <summary>
        /// Dispatches a top-level line by node type; every branch logs and returns null on failure.
        /// The line's remove provider is created with no parent, before any child node derives one
        /// from it.
        /// </summary>
        private ICodeStatement getStatement(INodeAST node)
        {
            node.RemoveProvider = RemoveProvider.GetRemove(null, node, true);
            switch (node.NodeType)
            {
                case NodeTypes.Call:
                    // A bare call such as f(x) is made on the implicit receiver CodeThis.
                    return getCall(new CodeThis(_context.ContextType, _isStaticMethod, node), node);
                case NodeTypes.Name:
                    INodeAST lastNode;
                    // A dotted chain such as a.b.f(x): traverseHierarchy resolves everything
                    // before the last node, which is then called on the result.
                    ICodeValueProvider provider = traverseHierarchy(node, out lastNode);
                    if (provider == null)
                        break;
                    return getCall(provider, lastNode);

                // Only the operator '=' with exactly two operands is accepted as a statement.
                case NodeTypes.Operator: // Operator has to be '='
                    if (node.Value != "=")
                    {
                        throwException("unrecognized statement", node);
                        return null;
                    }
                    if (node.Operands.Length != 2)
                    {
                        throwException("wrong arity in assign", node);
                        return null;
                    }

                    INodeAST[] operands = node.Operands;
                    // Both operands derive their remove providers from the assignment's, and both
                    // are set before either side is resolved.
                    operands[0].RemoveProvider = RemoveProvider.GetRemove(node.RemoveProvider, operands[0], false);
                    operands[1].RemoveProvider = RemoveProvider.GetRemove(node.RemoveProvider, operands[1], false);
                    // The right side is resolved first, so its value can serve as the type hint
                    // for a var declaration on the left.
                    ICodeValueProvider assignedValue = getValueProvider(operands[1]);
                    if (assignedValue == null)
                        return null;
                    return makeAssign(operands[0], assignedValue, node);

                case NodeTypes.Declaration:
                    // A declaration without an initializer has no type hint, so var falls through
                    // to an ordinary type lookup of that name.
                    return getDeclaration(node, null);

                case NodeTypes.PrefixOperator:
                    if (node.Value == "return")
                        return getReturn(node);
                    // The as-cast yields null when the resolved value is not also a statement,
                    // which ParseMethod then reports.
                    return resolvePrefixOperator(node) as ICodeStatement;

            }
            throwException("Unrecognized statement", node);
            return null;
        }

        /// <summary>
        /// The target is a declaration, a local variable named alone, or else a property setter
        /// called on the object before the last name.
        /// </summary>
        private ICodeStatement makeAssign(INodeAST lValueNode, ICodeValueProvider assignedValue, INodeAST assignNode)
        {
            if (assignedValue == null)
                return null;

            ICodeLValue lValue = null;

            switch (lValueNode.NodeType)
            {
                case NodeTypes.Declaration:
                    // The assigned value doubles as the type hint for var.
                    lValue = getDeclaration(lValueNode, assignedValue);
                    break;
                default:
                    INodeAST secondLast;
                    ICodeValueProvider provider = traverseHierarchy(lValueNode, out secondLast);
                    // traverseHierarchy leaves secondLast null when the chain cannot be resolved;
                    // the assignment then fails with the message below.
                    if (secondLast != null)
                    {
                        // A lone name is matched against locals and parameters by name. If it is
                        // neither, or it follows a receiver (this.name), the assignment becomes a
                        // setter call.
                        if (secondLast == lValueNode)
                            lValue = getLocalValue(secondLast) as ICodeLValue;
                        if (lValue == null)
                        {
                            // As a statement, the setter call spans the whole assignment.
                            var setter = getSetterCall(provider, secondLast, assignedValue);
                            if (setter != null)
                            {
                                setter.Start = NodeTools.NodeStart(assignNode);
                                setter.End = NodeTools.NodeEnding(assignNode);
                            }
                            return setter;
                        }
                    }
                    break;
            }


            if (lValue == null)
            {
                throwException("Cannot make assign", lValueNode.Parent);
                return null;
            }

            return new CodeAssign(lValue, assignedValue, assignNode);
        }

        /// <summary>
        /// Expects two operands, the type first. var takes the hinted value's type; const has the
        /// real type as its single operand. The new variable is registered in _variables so later
        /// lines can refer to it.
        /// </summary>
        private CodeDeclaration getDeclaration(INodeAST node, ICodeValueProvider typeHint)
        {
            if (node.Operands.Length != 2)
            {
                throwException("Wrong declaration", node);
                return null;
            }
            INodeAST typeNode = node.Operands[0];
            IType type;
            bool isConst = false;

            if (typeNode.Value == "var" && typeHint != null)
                type = typeHint.ReturnedType;
            else
            {
                if (typeNode.Value == "const")
                {
                    // Example: const int x has const as the type node with int beneath it, so the
                    // lookup uses int and the declaration is marked constant.
                    typeNode = typeNode.Operands[0];
                    isConst = true;
                }
                type = getType(typeNode);
            }

            if (type == null)
            {
                throwException("unrecognized type in declaration", typeNode);
                return null;
            }

            CodeDeclaration codeDeclaration = new CodeDeclaration(type, isConst, node, _services.Context);
            VariableInfo variableInfo = codeDeclaration.InternalVariableInfo;

            // A repeated name is rejected even when the line would otherwise parse.
            if (_variables.ContainsKey(variableInfo.Name))
            {
                throwException("duplicate variable name " + variableInfo.Name, typeNode);
                return null;
            }

            _variables.Add(variableInfo.Name, variableInfo);
            return codeDeclaration;
        }

        /// <summary>
        /// Builds the argument list first, since its types form the search pattern, then asks the
        /// context for a matching method on the receiver's returned type. Returns null if any
        /// argument fails to resolve.
        /// </summary>
        private CodeCall getCall(ICodeValueProvider calledObject, INodeAST node)
        {
            ArgumentNodesContainer container = getArguments(node);

            if (container == null)
                return null;

            // The pattern is static exactly when the receiver is a type rather than an instance.
            container.Pattern.IsStatic = calledObject.IsType;
            IMethodInfo method = _context.GetMethod(calledObject.ReturnedType, container.Pattern);

            if (method == null)
            {
                throwException("method wasnt found", node);
                return null;
            }

            CodeCall call = CodeCall.GetCall(calledObject, method, _context, node, container.Arguments);
            if (call == null)
                throwException("Cannot make call", node);

            return call;
        }

        /// <summary>
        /// Finds the setter by property name, then checks the value against the setter's first
        /// parameter type by implicit conversion before building the call with the value as its
        /// only argument.
        /// </summary>
        private CodeCall getSetterCall(ICodeValueProvider calledObject, INodeAST node, ICodeValueProvider argument)
        {
            IMethodInfo setter = getSetter(calledObject.ReturnedType, node, calledObject.IsType, true);
            if (setter == null)
            {
                throwException("property doesnt have setter");
                return null;
            }
            string propertyType = setter.ParametersInfo.Parameters[0].Type;
            if (_context.ImplicitConversion(argument.ReturnedType, propertyType) == false)
            {
                throwException("type mismatch", node);
                return null;
            }
            return CodeCall.GetCall(calledObject, setter, _context, node, new ICodeValueProvider[] { argument });
        }

        /// <summary>
        /// A missing getter returns null with nothing logged, because getGetter is called quietly;
        /// ParseMethod's generic message then applies.
        /// </summary>
        private ICodeValueProvider getGetterCall(ICodeValueProvider calledObject, INodeAST node)
        {
            IMethodInfo getter = getGetter(calledObject.ReturnedType, node, calledObject.IsType, true);
            if (getter == null)
                return null;

            return CodeCall.GetCall(calledObject, getter, _context, node, null);
        }

        /// <summary>
        /// PropertySearchingPattern matches either the plain name or get_ plus the name. With quiet
        /// set to true, a miss is returned as null and nothing is logged.
        /// </summary>
        private IMethodInfo getGetter(IType calledType, INodeAST node, bool isStatic, bool quiet = true)
        {
            PropertySearchingPattern pattern = PropertySearchingPattern.GetterPattern(node.Value, isStatic);
            IMethodInfo method = _context.GetMethod(calledType, pattern);
            if (quiet == false && method == null)
                throwException("cannot find getter for property", node);
            return method;
        }

        private IMethodInfo getSetter(IType calledType, INodeAST node, bool isStatic, bool quiet = true)
        {
            PropertySearchingPattern pattern = PropertySearchingPattern.SetterPattern(node.Value, isStatic);
            IMethodInfo method = _context.GetMethod(calledType, pattern);
            if (quiet == false && method == null)
                throwException("cannot find setter for property", node);
            return method;
        }

        /// <summary>
        /// Resolves a dotted chain up to, but not including, its last node. Example: a.b.c.f() has
        /// getCallable resolve a (or a longer type name such as a.b); each following name is read
        /// through its getter and each call invoked, every result becoming the next receiver, and
        /// lastNode is set to f. A node with no operands is its own last node, with this as the
        /// receiver.
        /// </summary>
        private ICodeValueProvider traverseHierarchy(INodeAST node, out INodeAST lastNode)
        {
            lastNode = null;
            if (node.Operands.Length == 0)
            {
                lastNode = node;
                return new CodeThis(_context.ContextType, _isStaticMethod, node);
            }

            INodeAST callableNode;
            ICodeValueProvider calledObject = getCallable(node, out callableNode);
            if (calledObject == null)
                return null;

            node = callableNode;
            ICodeValueProvider valueProvider = null;
            // Only single-operand nodes continue the chain; the loop stops at the first node
            // without an operand.
            while (node.Operands.Length == 1)
            {
                switch (node.NodeType)
                {
                    case NodeTypes.Name:
                        valueProvider = getGetterCall(calledObject, node);
                        break;
                    case NodeTypes.Call:
                        valueProvider = getCall(calledObject, node);
                        break;
                    case NodeTypes.Access:
                        throw new NotImplementedException();
                    default:
                        throwException("Syntax error", node);
                        return null;
                }

                // Each resolved step becomes the receiver of the next; an unresolved one ends the
                // chain.
                if (valueProvider == null)
                    return null;
                calledObject = valueProvider;
                INodeAST oldNode = node;
                node = node.Operands[0];
                // The next node's remove provider derives from the one just processed, so removal
                // nests along the chain.
                node.RemoveProvider = RemoveProvider.GetRemove(oldNode.RemoveProvider, node, false);
            }
            // A node with more than one operand cannot end a chain.
            if (node.Operands.Length != 0)
            {
                throwException("Syntax error", node);
                return null;
            }
            lastNode = node;
            return calledObject;
        }

        /// <summary>
        /// Resolves each argument node to a value and adds it to a container whose pattern is named
        /// after the call node. Any unresolved argument makes the whole result null.
        /// </summary>
        private ArgumentNodesContainer getArguments(INodeAST callNode)
        {
            ArgumentNodesContainer container = new ArgumentNodesContainer(callNode.Value);
            INodeAST[] arguments = callNode.Arguments;
            int argsCount = arguments.Length;
            bool first = true;
            RemoveProvider removeProvider;
            for (int i = 0; i < argsCount; i++)
            {
                INodeAST arg = arguments[i];

                // A single argument gets a plain remove. With two or more, the first gets a right
                // remove spanning to its successor and each later one a left remove from its
                // predecessor, so arguments[i + 1] is only read when it exists.
                if (argsCount == 1)
                    removeProvider = RemoveProvider.GetRemove(callNode.RemoveProvider, arg, false);
                else
                {
                    removeProvider = first ? RemoveProvider.GetRightRemove(callNode.RemoveProvider, arg, arguments[i + 1]) :
                        RemoveProvider.GetLeftRemove(callNode.RemoveProvider, arguments[i - 1], arg);
                    first = false;
                }
                arg.RemoveProvider = removeProvider;
                ICodeValueProvider valueProvider = getValueProvider(arg);
                if (valueProvider == null)
                    return null;

                // Values implementing ICodeArgumented mark their argument's remove provider as
                // having a side effect.
                if (valueProvider is ICodeArgumented)
                    removeProvider.HasSideEffect = true;

                container.AddArgument(valueProvider);
            }
            return container;
        }

        /// <summary>
        /// Get the first object in a chain a.b.c.d()
        /// </summary>
        /// <param name="node"></param>
        /// <param name="nextNode"></param>
        /// <returns></returns>
        private ICodeValueProvider getCallable(INodeAST node, out INodeAST nextNode)
        {
            nextNode = node;
            // Not a name with exactly one follower: the chain starts on a local of that name or
            // else on this, and nextNode stays on the node itself so traverseHierarchy processes
            // it.
            if (node.NodeType != NodeTypes.Name || node.Operands.Length != 1)
            {
                ICodeValueProvider localValue = getLocalValue(node);
                if (localValue != null)
                    return localValue;

                return new CodeThis(_context.ContextType, _isStaticMethod, node);
            }


            nextNode = node.Operands[0];
            nextNode.RemoveProvider = RemoveProvider.GetRemove(node.RemoveProvider, nextNode, false);

            // Lookup order for the first name: this, then a local or parameter, then a getter on
            // the context type, then the longest dotted prefix that names a type.
            if (node.Value == "this")
                return new CodeThis(_context.ContextType, _isStaticMethod, node);
            if (node.Value == "base")
                throw new NotImplementedException("should return base type");


            ICodeValueProvider localVal = getLocalValue(node);
            if (localVal != null)
                return localVal;

            IMethodInfo getter = getGetter(_context.ContextType, node, _isStaticMethod, true);
            if (getter != null)
                return CodeCall.GetCall(new CodeThis(_context.ContextType, _isStaticMethod, node), getter, _context, node, null);

            // getType moves nextNode past the type name: in a.b.c with a.b a type, c becomes the
            // next node.
            IType type = getType(node, out nextNode);
            if (type == null)
                return null;

            return new CodeValueProvider(type, node);
        }

        /// <summary>
        /// Find type by iterating cached names. (optimalization for last names)
        /// </summary>
        /// <param name="node"></param>
        /// <param name="nextNode"></param>
        /// <returns></returns>
        private IType getType(INodeAST node, out INodeAST nextNode)
        {
            // Builds every dotted prefix of the chain. Example: a.b.c pushes "a", "a.b", "a.b.c".
            // Popping tries the longest name first, so the most specific type wins.
            // Each prefix is stacked with the node that follows it, which is returned in nextNode.
            Stack<string> nameCache = new Stack<string>();
            Stack<INodeAST> followers = new Stack<INodeAST>();
            nextNode = node;
            while (node != null && node.NodeType == NodeTypes.Name)
            {
                if (nameCache.Count == 0)
                    nameCache.Push(node.Value);
                else
                    nameCache.Push(nameCache.Peek() + '.' + node.Value);

                if (node.Operands.Length == 1)
                {
                    INodeAST preNode = node;
                    node = node.Operands[0];
                    // Remove providers are set along the whole walk, including names that end up
                    // after the matched type.
                    node.RemoveProvider = RemoveProvider.GetRemove(preNode.RemoveProvider, node, false);
                }
                else
                    node = null;
                followers.Push(node);
            }

            // If no prefix matches, null is returned and nextNode is left at the follower of the
            // first name.
            while (nameCache.Count > 0)
            {
                nextNode = followers.Pop();
                IType type = _context.FindType(nameCache.Pop());
                if (type != null)
                    return type;
            }
            return null;
        }

        /// <summary>
        /// Joins the node and its chain of single operands with dots into one name and looks it up
        /// whole, with no prefix fallback, for declared types.
        /// </summary>
        private IType getType(INodeAST node)
        {
            StringBuilder sb = new StringBuilder();
            sb.Append(node.Value);

            while (node.Operands.Length == 1)
            {
                node = node.Operands[0];
                sb.Append('.');
                sb.Append(node.Value);
            }
            return _context.FindType(sb.ToString());
        }
        /// <summary>
        /// Resolves an expression used as a value: names and dotted chains, prefix operators such
        /// as new, typeof(...), and calls on the implicit receiver.
        /// </summary>
        private ICodeValueProvider getValueProvider(INodeAST node)
        {
            switch (node.NodeType)
            {
                case NodeTypes.Name:
                    return resolveHierarchy(node);
                case NodeTypes.PrefixOperator:
                    return resolvePrefixOperator(node);
                case NodeTypes.Call:
                    if (node.Value == "typeof")
                        return resolveTypeOf(node);
                    CodeThis codeThis = new CodeThis(_context.ContextType, _isStaticMethod, node);
                    return getCall(codeThis, node);
                default:
                    throw new NotImplementedException();
            }
        }

        /// <summary>
        /// The single argument must be a type name in full; a leftover nextNode means members
        /// follow the type. The type is then wrapped in an instance that the instance creator
        /// builds as System.Type.
        /// </summary>
        private ICodeValueProvider resolveTypeOf(INodeAST node)
        {
            if (node.Arguments.Length != 1)
            {
                throwException("expected argument in typeof()", node);
                return null;
            }

            INodeAST nextNode;
            IType type = getType(node.Arguments[0], out nextNode);
            if (type == null || nextNode != null)
            {
                throwException("expected type", node);
                return null;
            }

            IInstanceCreator creator = _services.InstanceCreator;
            IInstance instance = creator.CreateInstance("System.Type", type);
            if (instance == null)
            {
                throwException("unrecognized type in typeof()", node.Arguments[0]);
                return null;
            }
            return new CodeValue(instance, node);
        }




        /// <summary>
        /// First tries values the context language recognizes from the node text, then a dotted
        /// chain: a final call is invoked on the resolved receiver, and a final name is read as a
        /// local or through a getter.
        /// </summary>
        private ICodeValueProvider resolveHierarchy(INodeAST node)
        {
            ICodeValue codeValue = getValue(node);
            if (codeValue != null)
                return codeValue;

            INodeAST lastNode = node;
            ICodeValueProvider valProv = traverseHierarchy(node, out lastNode);
            // lastNode stays null when traversal fails, so both checks guard the switch.
            if (valProv == null || lastNode == null)
                return null;

            switch (lastNode.NodeType)
            {
                case NodeTypes.Call:
                    return getCall(valProv, lastNode);
                case NodeTypes.Name:
                    // A lone name that is a local is returned as the variable, before any getter
                    // is tried. A name after a receiver is always read by its getter.
                    ICodeValueProvider codeLocal = lastNode == node ? getLocalValue(lastNode) : null;
                    if (codeLocal != null)
                        return codeLocal;

                    return getGetterCall(valProv, lastNode);
                default: throw new NotImplementedException();
            }
        }

        /// <summary>
        /// Only new with one operand is resolved; its constructor node takes the new node's remove
        /// provider as it is rather than deriving one.
        /// </summary>
        private ICodeValueProvider resolvePrefixOperator(INodeAST node)
        {
            if (node.Value == "new")
            {
                if (node.Operands.Length != 1)
                    return null;

                INodeAST constructorNode = node.Operands[0];
                constructorNode.RemoveProvider = node.RemoveProvider;
                return getConstructorCall(constructorNode);
            }
            throw new NotImplementedException();
        }


        /// <summary>
        /// Collects the dotted type name up to the final call node, then finds that type and
        /// matches a constructor by argument types. Example: new A.B.C(x) gathers A and B as names,
        /// C as the call, and looks up A.B.C.
        /// </summary>
        private ICodeConstructorCall getConstructorCall(INodeAST node)
        {
            if (node == null)
            {
                throwException("Expected constructor");
                return null;
            }
            StringBuilder typeName = new StringBuilder();
            while (node.Operands.Length == 1 && node.NodeType == NodeTypes.Name)
            {
                extendName(typeName, node.Value);
                INodeAST oldNode = node;
                node = node.Operands[0];
                node.RemoveProvider = RemoveProvider.GetRemove(oldNode.RemoveProvider, node, false);
            }
            // The chain must end in a call with no further operand; new A.B alone has no argument
            // list.
            if (node.Operands.Length != 0 || node.NodeType != NodeTypes.Call)
            {
                throwException("Constructor call expected", node);
                return null;
            }
            extendName(typeName, node.Value);

            string nameOfType = typeName.ToString();
            IType type = _context.FindType(nameOfType);
            if (type == null)
            {
                throwException("Cannot find type " + nameOfType, node);
                return null;
            }

            ArgumentNodesContainer container = getArguments(node);
            if (container == null)
                return null;

            // As a constructor pattern, Match skips the name check, and IsStatic left false
            // excludes static constructors.
            container.Pattern.IsConstructor = true;

            IMethodInfo constructor = _context.GetMethod(type, container.Pattern);
            if (constructor == null)
            {
                throwException("Cant find constructor", node);
                return null;
            }

            return new CodeConstructorCall(type, constructor, container.Arguments, node);
        }

        /// <summary>
        /// The returned value, if any, is the only operand.
        /// </summary>
        private ICodeStatement getReturn(INodeAST node)
        {
            ICodeValueProvider value = null;
            // With no operand the return carries a null value.
            if (node.Operands.Length == 1)
            {
                node.Operands[0].RemoveProvider = RemoveProvider.GetRemove(node.RemoveProvider, node.Operands[0], false);
                value = getValueProvider(node.Operands[0]);
                if (value == null)
                    return null;
            }
            return new CodeReturn(value, node);
        }

        private ICodeVariable getLocalVariable(INodeAST node)
        {
            if (_variables.ContainsKey(node.Value) == false)
                return null;

            // Each use gets a new CodeVariable over the shared VariableInfo, bound to this node.
            return new CodeVariable(_variables[node.Value], node);
        }

        private ICodeValueProvider getLocalValue(INodeAST node)
        {
            // this is matched by its text before any local or parameter is looked up.
            if (node.Value == "this")
                return new CodeThis(_context.ContextType, _isStaticMethod, node);

            ICodeVariable variable = getLocalVariable(node);
            if (variable != null)
                return variable;

            // Parameters come after locals.
            ICodeArgument argument;
            if (_arguments.TryGetValue(node.Value, out argument))
                return new CodeArgument((CodeArgument)argument, node);
            return null;

        }

        /// <summary>
        /// Returns null when the context has no language or the language does not recognize the
        /// node's text; otherwise wraps the instance the language produced.
        /// </summary>
        private ICodeValue getValue(INodeAST node)
        {
            IInstance instance;

            if (_context.Language == null)
                return null;

            if (_context.Language.GetValue(node.Value, _services, out instance) == false)
                return null;

            return new CodeValue(instance, node);
        }


        /// <summary>
        /// Registers each parameter by name with its zero-based position and the type found for its
        /// full type name. Any exception while reading the code model is caught and only logged,
        /// keeping the parameters read so far.
        /// </summary>
        private void setArguments(CodeFunction2 function)
        {
            try
            {
                int i = 0;
                foreach (CodeParameter2 argument in function.Parameters)
                {
                    string name = argument.Name;
                    string typeName = argument.Type.AsFullName;
                    IType type = _context.FindType(typeName);
                    if (type == null)
                        throwException("Type {0} wasn't found", typeName);

                    _arguments[argument.Name] = new CodeArgument(name, i, type);
                    i++;
                }
            }
            catch { throwException("Semantic parsing failed on reading functions arguments"); }
        }

        /// <summary>
        /// Adds a dot only when the builder already holds text, so the first name gets no leading
        /// dot.
        /// </summary>
        private void extendName(StringBuilder builder, string name)
        {
            if (builder.Length != 0)
                builder.Append('.');

            builder.Append(name);
        }


        /// <summary>
        /// Message is formated by following args
        /// </summary>
        /// <param name="message"></param>
        /// <param name="args"></param>
        private void throwException(string message, params string[] args)
        {

            // Nothing is thrown here; callers return null after this call and ParseMethod raises
            // the stored message.
            _message = string.Format(message, args);
            MEFEditor.Globals.Log.Error("{0}", _message);
            IsException = true;
        }

        private void throwException(string message, INodeAST node)
        {
            // Example: "method wasnt found" at a node Foo starting at offset 120 becomes "method
            // wasnt found, near 'Foo' at offset 120".
            throwException(message + ", near '{0}' at offset {1}", node.Value, node.StartingToken.Position.Offset.ToString());
        }

        private bool _isException;
        private string _message;

        /// <summary>
        /// Set by every logged error and cleared only at the start of ParseMethod.
        /// </summary>
        public bool IsException
        {
            get { return this._isException; }
            private set { this._isException = value; }
        }
        public IInvokeInfo ParseInline(IParsingServices services, IInvokeInfo invokeInfo)
        {
            throw new NotImplementedException();
        }

        /// <summary>
        /// The single instruction format this parser accepts.
        /// </summary>
        public string[] Languages
        {
            get { return new string[] { "SyntaxTree_v1.0" }; }
        }

    }
}
