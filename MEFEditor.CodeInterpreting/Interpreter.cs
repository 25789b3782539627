/*
 * Evaluates syntax tree nodes within a function call context, recursing on node type to produce
 * instances, references or type definitions. Each failure is reported through call.ThrowException
 * and followed by returning null, and call.Stop is checked before and during evaluation to abandon
 * work or hand back a stored return value. Every node evaluated by evalInstance gets its own
 * RemovingReference, which is linked to the references of its operands and arguments and attached
 * to the resulting instance. When a node cannot be read as an instance, evalEvaluable clears a
 * non-return stop and retries it as a type definition through evalDefinition.
 */
namespace MEFEditor.CodeInterpreting {
    using MEFEditor.Globals;
    using MEFEditor.ObjectModel;
    using System;
    using System.Diagnostics;

    public static class Interpreter {
        /// <summary>
        /// True only when the instance's definition is a ClassDef; instances of any other
        /// definition kind are not components.
        /// </summary>
        public static bool IsComponent(IInstance instance) {
            return instance.Definition is ClassDef;
        }
        
        /// <summary>
        /// Resolves a leaf name in a fixed order: the keyword "this", then a literal value from
        /// InstanceFactory.GetValue, and only then a local or a property of this.
        /// </summary>
        private static IInstance resolveValue(IFuncCall call, INodeAST node) {
            if (node.Value == "this") {
                return call.This;
            }
            IInstance valueInstance = InstanceFactory.GetValue(node);
            if (valueInstance != null)
                return valueInstance;
            return resolveName(call, node);
        }

        private static IReference resolveName(IFuncCall call, INodeAST node) {
            // Locals shadow properties of this, because the property lookup happens only when
            // GetLocalReference returns null.
            IReference reference = call.GetLocalReference(node.Value);
            return reference ?? call.This.EvalProperty(node.Value);            
        }
        
        /// <summary>
        /// A declaration carries exactly two operands; operand 1 names the local and is passed
        /// first to Reference, and operand 0 is passed second.
        /// </summary>
        private static IReference declareReference(IFuncCall call, INodeAST node) {
            if (node.Operands.Length != 2) {
                call.ThrowException("Wrong arity on variable declaration element");
                return null;
            }
            var reference = new Reference(node.Operands[1].Value, node.Operands[0].Value);
            call.DeclareLocalReferencce(node.Operands[1].Value, reference);
            // If declaring the local stopped the call, null is returned instead of the reference.
            return call.Stop ? null : reference;
        }

        /// <summary>
        /// Wraps evalInstance with timing that is written to the trace listeners; the result is
        /// returned unchanged.
        /// </summary>
        public static IInstance EvalInstance(IFuncCall call, INodeAST node) {
            Stopwatch watch = new Stopwatch();
            watch.Start();
            IInstance instance = evalInstance(call, node);
            watch.Stop();
            Trace.WriteLine("Interpreting time: " + watch.Elapsed);
            return instance;
        }

        private static IInstance evalInstance(IFuncCall call, INodeAST node) {
            if (node == null)
                call.ThrowException("Cannote evaluate null");
            // Once the call is stopped, for example by an earlier return, the node is not
            // evaluated and the stored return value is handed back.
            if (call.Stop)
                return call.ReturnValue;

            IInstance result = null;
            // Operand and argument references are added as children of this one, and it is
            // attached to the result at the end.
            RemovingReference removingReference = new RemovingReference(call, node);
            switch (node.NodeType) {
                case NodeTypes.Unary:
                    if (node.Operands.Length != 1) {
                        // The only unary node allowed to have the wrong operand count is "return";
                        // a bare return with no operand stores a VoidInst as the return value.
                        if (node.Value == "return") {
                            call.SetReturnValue(new VoidInst());
                            return call.ReturnValue;
                        }
                        call.ThrowException("Wrong arity on unary operator");
                        return null;
                    }
                    // The operand of "new" must be a Call node; its name and operands give the
                    // type through evalDefinition, and its arguments become the constructor
                    // arguments.
                    if (node.Value == "new") {
                        if (node.Operands[0].NodeType != NodeTypes.Call) {
                            call.ThrowException("'new' operator has to be applied on constructor");
                            return null;
                        }
                        IDefinition definition = evalDefinition(call, node.Operands[0]);
                        if (definition == null) {
                            call.ThrowException("wrong constructor call");
                            return null;
                        }
                        ArgumentsObject args = evalArguments(call, node.Operands[0], removingReference);
                        if (call.Stop)
                            return null;
                        result = definition.Construct(args);
                        // The handler captures the variable result, so it removes whichever
                        // instance was constructed once this node's reference raises OnRemove.
                        removingReference.OnRemove += delegate { RemovingHandler.RemoveInstance(result); };
                        if (result == null) {
                            call.ThrowException("cannot construct object");
                            return null;
                        }
                    }
                    else {
                        // Every other unary operator evaluates its operand first and then
                        // delegates the operator to that instance.
                        IInstance child = evalInstance(call, node.Operands[0]);
                        if (child == null) {
                            call.ThrowException("Cannot apply unary operator on null");
                            return null;
                        }
                        result = child.EvalUnOperator(node.Value, true);
                    }
                    break;

                case NodeTypes.Binary:
                    if (node.Operands.Length != 2) {
                        call.ThrowException("Wrong arity on binary operator");
                        return null;
                    }                    
                    // Left is evaluated before right, and both are evaluated before the null
                    // check, so effects of the right operand happen even when the left yields
                    // null.
                    IInstance left = evalInstance(call, node.Operands[0]);
                    IInstance right = evalInstance(call, node.Operands[1]);
                    if (left == null || right == null) {
                        call.ThrowException("Cannot apply binary operator on null");
                        return null;
                    }
                    removingReference.AddChild(left.LastRemovingReference);
                    removingReference.AddChild(right.LastRemovingReference);
                    result = left.EvalBinOperator(node.Value, right);
                    break;

                case NodeTypes.Subsequence:
                    // Only "{" blocks run their lines; any other subsequence is skipped. Stop is
                    // checked before each line, so a return inside the block ends it with the
                    // return value.
                    if (node.Value == "{") {
                        foreach (var line in node.Subsequence.Lines)
                        {
                            if (call.Stop)
                                return call.ReturnValue;
                            evalEvaluable(call, line);
                        }
                    }
                    // A subsequence returns directly, so its VoidInst gets no removing reference.
                    return new VoidInst();
                    
                case NodeTypes.Declaration:
                    // The new Reference itself becomes the value of the declaration node.
                    result = declareReference(call, node);
                    break;

                case NodeTypes.Hierarchy:
                    // With zero operands the node is a plain name; with one it is member access,
                    // so for a.b the operand is a and Value is "b".
                    switch (node.Operands.Length) {
                        case 0:
                            result = resolveValue(call, node);
                            break;
                        case 1:
                            IEvaluable operand = evalEvaluable(call, node.Operands[0]);
                            if (operand == null) {
                                call.ThrowException("Cannot call property on null");
                                return null;
                            }
                            // Here the link runs the other way: this node's reference becomes a
                            // child of the operand's. When the operand is a definition, a fresh
                            // reference for the operand node serves as the parent.
                            if (operand is IInstance)
                                (operand as IInstance).LastRemovingReference.AddChild(removingReference);
                            else
                                new RemovingReference(call, node.Operands[0]).AddChild(removingReference);
                            result = operand.EvalProperty(node.Value);
                            break;
                        default:
                            call.ThrowException("Wrong arity on hierarchy node");
                            return null;
                    }
                    // Break instead of return, so the method falls through and returns null after
                    // reporting the error.
                    if (result == null) {
                        call.ThrowException("Value wasn't found");
                        break;
                    }
                    break;

                case NodeTypes.Call:
                    if (node.Operands.Length > 1) {
                        call.ThrowException("Wrong arity on call");
                        return null;
                    }
                    // With no operand the method is called on this; a single operand may yield
                    // either an instance or a definition as receiver.
                    IEvaluable receiver = node.Operands.Length == 0 ? call.This : evalEvaluable(call, node.Operands[0]);
                    if (receiver == null) {
                        call.ThrowException("Cannot call on null");
                        return null;
                    }
                    if (receiver is IInstance)
                        (receiver as IInstance).AddRemovingReference(removingReference);

                    // The single argument of typeof is resolved as a type definition, not
                    // evaluated as an instance.
                    if (node.Value == "typeof") {
                        if (node.Arguments.Length != 1) {
                            call.ThrowException("Wrong arguments count in typeof");
                            return null;
                        }
                        IDefinition definition = evalDefinition(call, node.Arguments[0]);
                        result = InstanceFactory.GetTypeOf(definition);
                    }
                    else {
                        ArgumentsObject args = evalArguments(call, node, removingReference);
                        // If an argument failed, evalArguments has already reported it, and no
                        // method is invoked.
                        if (call.Stop)
                            return null;
                        result = receiver.EvalMethod(node.Value, args);
                    }
                    break;
            }
            if (result != null)
                result.AddRemovingReference(removingReference);
            return result;
        }

        /// <summary>
        /// Resolves a node to a type definition; for A.B the operand A is resolved recursively and
        /// B is then looked up inside it.
        /// </summary>
        private static IDefinition evalDefinition(IFuncCall call, INodeAST node) {
            if (node == null)
                call.ThrowException("Cannote evaluate null");
            if (call.Stop)
                return null;

            switch (node.NodeType) {
                case NodeTypes.Call:
                case NodeTypes.Hierarchy:
                    switch (node.Operands.Length) {
                        case 0:
                            return getDefinition(call, node);
                        case 1:
                            IDefinition clsDef = evalDefinition(call, node.Operands[0]);
                            if (clsDef == null) {
                                call.ThrowException("Cannot take subdefiniton from null");
                                return null;
                            }
                            return clsDef.GetDefinition(node.Value);
                        default:
                            call.ThrowException("Wrong arity on Definition");
                            return null;
                    }
                        
                case NodeTypes.Array:
                    throw new NotImplementedException("Obalit definici pole");
            }
            // Node types not handled above yield no definition.
            return null;
        }

        /// <summary>
        /// Tries the node as an instance first; a stop caused by a return value is propagated as
        /// null, while any other stop is cleared so that a name which is not a value, such as a
        /// type name used as a receiver, can be resolved as a definition.
        /// </summary>
        private static IEvaluable evalEvaluable(IFuncCall call, INodeAST node) {
            IInstance instance = evalInstance(call, node);
            if (instance != null)
                return instance;
            if (call.Stop) {
                if (call.HasReturnValue)
                    return null;
                call.ClearStop();
            }
            return evalDefinition(call, node);
        }

        private static IDefinition getDefinition(IFuncCall call, INodeAST node) {
            // Definitions reachable from this's own definition take precedence over external ones
            // from InstanceFactory.
            IDefinition result = call.This.Definition.GetDefinition(node.Value);
            return result ?? InstanceFactory.GetExternalDefinition(node.Value);
        }

        /// <summary>
        /// Evaluates arguments in order and stops at the first one that fails, returning the partly
        /// filled object so callers must check call.Stop. The removing reference of each argument
        /// becomes a child of remRef, which is also stored as the ReturnRemovingReference.
        /// </summary>
        private static ArgumentsObject evalArguments(IFuncCall call, INodeAST node, RemovingReference remRef) {
            ArgumentsObject arguments = new ArgumentsObject();
            arguments.Call = call;
            arguments.ReturnRemovingReference = remRef;
            foreach (var arg in node.Arguments) {
                IInstance argInstance = evalInstance(call, arg);
                if (argInstance == null) {
                    call.ThrowException("Cannot evaluate argument: " + arg.Value);
                    return arguments;
                }
                remRef.AddChild(argInstance.LastRemovingReference);
                arguments.Add(argInstance, arg);
            }
            return arguments;
        }
    }
}
