/*
 * Interprets one call of a parsed method body. Statements run in order, and each value node is
 * evaluated recursively. The analyzing is told the current line, the instance each node yields and
 * which instance each variable or parameter name holds. Arguments are copied into an array that
 * assignments to parameters overwrite, and locals live in a dictionary keyed by name. Calls and
 * constructions get call editations for the current line, so the callee can edit its call site.
 * Errors without a position are rethrown as InterpretingException at the failing statement.
 */
using System;
using System.Collections.Generic;

using MEFEditor.ExtensionPoints;
using MEFEditor.Globals.ObjectModel;

namespace MEFEditor.Interpreting
{
    /// <summary>
    /// One interpreted call of a semantic method: its arguments and its locals. Every statement
    /// and value is reported to the analyzing, so that editations find where each instance lives.
    /// </summary>
    class InstructionsRun
    {
        readonly IExecInfo _execInfo;
        readonly IAnalyzing _analyzing;
        readonly IInstanceCreator _creator;
        /// <summary>
        /// A copy of the call's argument instances: assigning to a parameter replaces a slot in
        /// this array, not in the call info's arguments.
        /// </summary>
        readonly IInstance[] _arguments;
        /// <summary>
        /// Only assigned variables appear here; a bare declaration adds none, so reading it raises
        /// "Use of unassigned variable".
        /// </summary>
        readonly Dictionary<string, IInstance> _locals = new Dictionary<string, IInstance>();

        public InstructionsRun(IExecInfo execInfo)
        {
            _execInfo = execInfo;
            _analyzing = execInfo.Analyzing;
            _creator = execInfo.InstanceCreator;

            var arguments = execInfo.CallInfo.Arguments;
            _arguments = new IInstance[arguments.Length];
            for (int i = 0; i < arguments.Length; i++)
                _arguments[i] = arguments[i].Instance;
        }

        /// <summary>
        /// Runs the statements in order and returns the returned value, or Void. An error is
        /// raised as an InterpretingException at the statement where it happened.
        /// </summary>
        public IInstance Run(ICodeMethod method)
        {
            for (var instruction = method.FirstInstruction; instruction != null; instruction = instruction.Next)
            {
                var statement = instruction.Statement;
                // The line is set before evaluation, so CurrentLine, which calls and call
                // editations use, points at this statement.
                _analyzing.SetLine(statement.Start, statement.End);
                try
                {
                    var returnStatement = statement as ICodeReturn;
                    if (returnStatement != null)
                        return returnStatement.ReturnValue == null ? _creator.Void : evaluate(returnStatement.ReturnValue);

                    // Any other statement is evaluated for its effects and its value dropped.
                    evaluate((ICodeValueProvider)statement);
                }
                catch (Exception ex) when (errorPosition(ex) == null)
                {
                    // The filter lets errors that already carry a position pass unchanged, so an
                    // error from a nested call points where it happened rather than at this
                    // caller's statement.
                    throw new InterpretingException(ex.Message, statement.Start);
                }
            }
            // Running off the end without a return gives Void.
            return _creator.Void;
        }

        /// <summary>
        /// Errors that already know their position (from a nested call) keep it.
        /// </summary>
        static IPosition errorPosition(Exception ex)
        {
            var interpreting = ex as InterpretingException;
            if (interpreting != null)
                return interpreting.ErrorPosition;
            var parsing = ex as ParsingException;
            return parsing == null ? null : parsing.ErrorPosition;
        }

        #region Evaluation

        IInstance evaluate(ICodeValueProvider node)
        {
            IInstance result;
            switch (node.Kind)
            {
                case NodeKind.argument:
                    // Read from the local copy, so an earlier assignment to the parameter is seen.
                    result = _arguments[((ICodeArgument)node).ArgPos];
                    break;
                case NodeKind.staticClass:
                    // A static class yields the type's shared instance and returns at once, so no
                    // affected instance is reported for it.
                    return _creator.GetSharedInstance(node.ReturnedType);
                case NodeKind.thisObj:
                    // this used as a type also yields the shared instance of that type.
                    if (node.IsType)
                        return _creator.GetSharedInstance(node.ReturnedType);
                    result = _execInfo.This;
                    break;
                case NodeKind.value:
                    result = ((ICodeValue)node).Instance;
                    break;
                case NodeKind.variable:
                    result = readVariable((ICodeVariable)node);
                    break;
                case NodeKind.declaration:
                    declare((ICodeDeclaration)node);
                    // A declaration without an initializer only records the name and yields Void.
                    return _creator.Void;
                case NodeKind.assign:
                    // The assigned value was reported by its own node.
                    return assign((ICodeAssign)node);
                case NodeKind.fCall:
                    result = call((ICodeCall)node);
                    break;
                case NodeKind.cCall:
                    result = construct((ICodeConstructorCall)node);
                    break;
                default:
                    throw new NotSupportedException("Unknown instruction " + node.Kind);
            }

            // Null and Void are not reported, and neither is any node without a remover, since
            // there is no source span to tie the instance to.
            if (result != _creator.Null && result != _creator.Void && node.RemoveProvider != null)
                _analyzing.AffectedInstance(result, node.RemoveProvider);
            return result;
        }

        IInstance call(ICodeCall node)
        {
            // The receiver is evaluated before the arguments, and both come before the null check,
            // so argument side effects happen even when the call then fails on null.
            var receiver = evaluate(node.CalledObject);
            var callInfo = createCallInfo(node);
            if (receiver == _creator.Null)
                throw new InterpretingException("Cannot call " + node.MethodInfo.Signature + " on null", node.Start);
            // A call may change its receiver, so code that uses the receiver is written after it.
            receiver.Editations.SetLastModification(_analyzing.CurrentLine);

            // Natives return nothing for void methods and for unset fields.
            return receiver.CallMethod(node.MethodInfo, callInfo) ?? _creator.Null;
        }

        IInstance construct(ICodeConstructorCall node)
        {
            var callInfo = createCallInfo(node);
            var instance = _creator.ConstructInstance(node.ConstructedType, node.MethodInfo, callInfo);
            // The creation position is the constructor call's start, and the last modification is
            // the current statement.
            instance.Editations.SetCreationPosition(node.Start);
            instance.Editations.SetLastModification(_analyzing.CurrentLine);
            return instance;
        }

        /// <summary>
        /// Arguments are evaluated left to right, after the receiver.
        /// </summary>
        ICallInfo createCallInfo(ICodeArgumented node)
        {
            var values = node.Arguments;
            var arguments = new IArgumentInfo[values.Length];
            for (int i = 0; i < values.Length; i++)
                arguments[i] = new ArgumentInfo(evaluate(values[i]));

            // The call editations are built for the current line, so a callee that accepts an
            // instance writes it into this call's argument list.
            return new CallInfo(arguments, CodeCallEditations.Create(node, _analyzing.CurrentLine), _execInfo.Context);
        }

        #endregion

        #region Variables

        void declare(ICodeDeclaration declaration)
        {
            // The name goes to the exec info but not into the locals, so the variable stays
            // unassigned until an assignment.
            _execInfo.AddDeclaredVariable(declaration.VariableInfo.Name);
        }

        IInstance readVariable(ICodeVariable variable)
        {
            IInstance value;
            if (!_locals.TryGetValue(variable.VariableInfo.Name, out value))
                throw new InterpretingException("Use of unassigned variable " + variable.VariableInfo.Name, variable.Start);
            return value;
        }

        IInstance assign(ICodeAssign node)
        {
            // The value is evaluated before the target is handled, so in x = f(x) the call f sees
            // x's old instance.
            var value = evaluate(node.ValueProvider);
            var target = node.LValue;
            switch (target.Kind)
            {
                case NodeKind.declaration:
                    var declaration = (ICodeDeclaration)target;
                    declare(declaration);
                    setVariable(declaration.VariableInfo.Name, value);
                    break;
                case NodeKind.variable:
                    setVariable(((ICodeVariable)target).VariableInfo.Name, value);
                    break;
                case NodeKind.argument:
                    var argument = (ICodeArgument)target;
                    // Writing a parameter changes only this run's array; setScope then moves the
                    // parameter name to the new instance.
                    _arguments[argument.ArgPos] = value;
                    setScope(argument.Name, value);
                    break;
                default:
                    throw new NotSupportedException("Cannot assign to " + target.Kind);
            }
            return value;
        }

        void setVariable(string name, IInstance value)
        {
            // Reassignment replaces the previous value under the same name.
            _locals[name] = value;
            setScope(name, value);
        }

        /// <summary>
        /// The variable loses its previous instance and takes the new one, unless that is null.
        /// </summary>
        void setScope(string name, IInstance value)
        {
            // The old scope ends in every case, so assigning null leaves the name bound to no
            // instance.
            _analyzing.EndScope(name);
            if (value != _creator.Null && value != _creator.Void)
                _analyzing.BeginScope(value, name);
        }

        #endregion
    }
}
