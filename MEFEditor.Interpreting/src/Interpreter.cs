/*
 * Evaluates syntax nodes within an IFuncCall, producing instances, references or definitions.
 * EvalInstance handles variable declarations, names and member access, and calls; EvalDefinition
 * resolves names that stand for definitions; EvalEvaluable tries the first and falls back to the
 * second. Along the way each node gets a RemovingReference tied to the values it produced, with
 * child links so that removing an outer node also covers nested ones. Errors are reported through
 * call.ThrowException and signalled to the caller by a null result.
 */
using System;
using System.Linq;
using MEFEditor.Globals;

namespace MEFEditor.Interpreting
{
    public static class Interpreter
    {
        /// <summary>
        /// Literals win over names, so a node whose text is 42 or a quoted string never reaches
        /// variable or property lookup.
        /// </summary>
        private static IInstance resolveValue(IFuncCall call, INodeAST node)
        {
            IInstance retValue = InstanceFactory.GetValue(node);
            if (retValue != null)
                return retValue;
            return resolveName(call, node);
        }

        private static IReference resolveName(IFuncCall call, INodeAST node)
        {
            // A local variable of the call shadows a property of the same name on this; the
            // property is tried only when the local lookup gives null.
            return call.GetLocalReference(node.Value) ?? call.This.EvalProperty(node.Value);
        }

        /// <summary>
        /// Expects two operands, the type first and the variable name second, e.g. type int and
        /// name x for a declaration of x; the declaration node becomes the reference's first
        /// removing reference.
        /// </summary>
        private static IReference declareReference(IFuncCall call, INodeAST node)
        {
            if (node.Operands.Length != 2)
            {
                call.ThrowException("Wrong arity on variable declaration element");
                return null;
            }
            Reference retValue = new Reference(node.Operands[1].Value, node.Operands[0].Value);
            call.DeclareLocalReferencce(node.Operands[1].Value, retValue);
            retValue.AddRemovingReference(new RemovingReference(node));
            if (call.Stop)
                return null;
            return retValue;
        }

        /// <summary>
        /// Dispatches on node type; a call may yield null without an error, whereas a hierarchy
        /// node that yields no value raises "Value wasn't found".
        /// </summary>
        public static IInstance EvalInstance(IFuncCall call, INodeAST node)
        {
            if (call.Stop)
                return call.ReturnValue;
            switch (node.NodeType)
            {
                case NodeTypes.VarDecl: //Variable declaration
                    return declareReference(call, node);
                case NodeTypes.Hierarchy: //Hierarchy
                {
                    IInstance retValue = null;
                    RemovingReference myRemRef = new RemovingReference(node);
                    switch (node.Operands.Length)
                    {
                        case 0: //Identificator
                        {
                            retValue = resolveValue(call, node);
                            break;
                        }
                        case 1: //Binary hierarchy operator
                        {
                            IEvaluable operand1 = EvalEvaluable(call, node.Operands[0]);
                            if (operand1 == null)
                            {
                                call.ThrowException("Cannot call property on null");
                                return null;
                            }
                            // For a.b, the node for b becomes a child of the last removing
                            // reference of a's value; when the operand is a definition, a new
                            // reference on the operand node serves as the parent instead.
                            if (operand1 is IInstance)
                                (operand1 as IInstance).LastRemovingReference.AddChild(myRemRef);
                            else
                                new RemovingReference(node.Operands[0]).AddChild(myRemRef);
                            retValue = operand1.EvalProperty(node.Value);
                            break;
                        }
                        default:
                        {
                            call.ThrowException("Wrong arity on hierarchy node");
                            return null;
                        }
                    }
                    if (retValue == null)
                    {
                        call.ThrowException("Value wasn't found");
                        return null;
                    }
                    retValue.AddRemovingReference(myRemRef);
                    return retValue;
                }
                case NodeTypes.Call: //Call
                {
                    if (node.Operands.Length > 1)
                    {
                        call.ThrowException("Wrong arity on call");
                        return null;
                    }
                    // With an operand, the target may be an instance or a definition, e.g. a type
                    // name whose method is called.
                    IEvaluable context = null;
                    if (node.Operands.Length == 0) // it is call like [methodName(param1,param2...)]
                        context = call.This;
                    else
                        context = Interpreter.EvalEvaluable(call, node.Operands[0]);
                    if (context == null)
                    {
                        call.ThrowException("Cannot call on null");
                        return null;
                    }
                    // The call node is registered on the target instance, made the parent of every
                    // argument's reference, and attached to the returned value, so the call text
                    // is tied to all three.
                    RemovingReference callRemRef = new RemovingReference(node);
                    if (context is IInstance) (context as IInstance).AddRemovingReference(callRemRef);
                    IArguments args = evalArguments(call, node, callRemRef);
                    if (call.Stop)
                        return null;
                    IInstance retValue = context.EvalMethod(node.Value, args);
                    if (retValue != null)
                        retValue.AddRemovingReference(callRemRef);
                    return retValue;
                }
                default: { throw new NotImplementedException(); }
            }

        }

        /// <summary>
        /// With no operand the name is looked up as a child of this's definition; with one operand
        /// it is looked up as a child of the operand's definition, so A.B resolves A first and then
        /// B inside it.
        /// </summary>
        public static IDefinition EvalDefinition(IFuncCall call, INodeAST node)
        {
            if (call.Stop)
                return null;
            switch (node.NodeType)
            {
                case NodeTypes.Call:
                case NodeTypes.Hierarchy:
                {
                    switch (node.Operands.Length)
                    {
                        case 0:
                            return getLocalDefinition(call, node);
                        case 1:
                        {
                            IDefinition context = EvalDefinition(call, node.Operands[0]);
                            if (context == null)
                            {
                                call.ThrowException("Cannot take subdefiniton from null");
                                return null;
                            }
                            return context.GetDefinition(node.Value);
                        }
                        default:
                        {
                            call.ThrowException("Wrong arity on Definition");
                            return null;
                        }
                    }
                }
                case NodeTypes.ElementAccess:
                {
                    throw new NotImplementedException("Obalit definici pole");
                }
                default:
                {
                    throw new NotImplementedException();
                }
            }
        }

        /// <summary>
        /// Instance evaluation goes first; when it yields null, any Stop it left behind is cleared,
        /// because EvalDefinition returns null straight away on Stop.
        /// </summary>
        public static IEvaluable EvalEvaluable(IFuncCall call, INodeAST node)
        {
            IInstance retI = EvalInstance(call, node);
            IEvaluable retv = retI;
            if (retI != null)
                return retv;
            if (call.Stop)
                call.clearStop();
            retv = EvalDefinition(call, node);
            return retv;
        }

        private static IDefinition getLocalDefinition(IFuncCall call, INodeAST node)
        {
            return call.This.Definition.GetDefinition(node.Value);
        }
    
        /// <summary>
        /// Argument removal references go under the call's, so deleting the call deletes its
        /// arguments. Each argument is paired with its own node. An argument that fails to evaluate
        /// raises an exception and no arguments are returned.
        /// </summary>
        private static ArgumentsObject evalArguments(IFuncCall call, INodeAST node, RemovingReference remRef)
        {
            ArgumentsObject retValue = new ArgumentsObject();
            foreach (INodeAST argAST in node.Arguments)
            {
                IInstance argument = EvalInstance(call, argAST);
                if (argument == null)
                {
                    call.ThrowException("Cannot evaluate argument: " + argAST.Value);
                    return null;
                }
                remRef.AddChild(argument.LastRemovingReference);
                retValue.Add(argument, argAST);
            }
            return retValue;
        }
    }
}
