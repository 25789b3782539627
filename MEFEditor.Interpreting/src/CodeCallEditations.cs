using MEFEditor.ExtensionPoints;
using MEFEditor.Globals.ObjectModel;

namespace MEFEditor.Interpreting
{
    /// <summary>
    /// Builds the editations of the arguments of one interpreted call, over the call's semantic
    /// node and the line where it ran.
    /// </summary>
    static class CodeCallEditations
    {
        public static ICallEditations Create(ICodeArgumented call, IInterpretedLine line)
        {
            var removers = new IRemoveProvider[call.Arguments.Length];
            var writers = new IWriter[removers.Length];
            for (int i = 0; i < removers.Length; i++)
            {
                removers[i] = argumentRemover(call, i);
                if (removers[i] != null)
                    writers[i] = new ArgumentWriter(removers[i]);
            }
            return new CallEditations(new ArgumentAccepter(call, line), removers, writers, call.RemoveProvider);
        }

        /// <summary>
        /// A chained argument (a.b()) carries the remover of its last node; the argument's own
        /// remover is the one under the call's.
        /// </summary>
        static IRemoveProvider argumentRemover(ICodeArgumented call, int index)
        {
            var remover = call.Arguments[index].RemoveProvider;
            while (remover != null && remover.Parent != null && remover.Parent != call.RemoveProvider)
                remover = remover.Parent;
            return remover;
        }

        #region Private

        /// <summary>
        /// Writes the accepted instance's variable, as it is named where the call ran.
        /// </summary>
        class ArgumentAccepter : IInstanceAccepter
        {
            readonly ICodeArgumented _call;
            readonly IInterpretedLine _line;

            public ArgumentAccepter(ICodeArgumented call, IInterpretedLine line)
            {
                _call = call;
                _line = line;
            }

            public IEditTransformation Accept(IInstance instance, IEditTransformation origTransformation)
            {
                var scope = StandardEditations.GetLineInScope(instance, _line, origTransformation);
                if (scope == null)
                    return null;

                var position = scope.Transformation.Map(_call.NextArgument);
                var kind = _call.Arguments.Length == 0 ? ArgumentKind.alone : ArgumentKind.right;
                var argument = position.Language.AddArgument(scope.Scope.VariableName, kind);
                return StandardTransformations.Write(position, scope.Transformation, argument);
            }
        }

        /// <summary>
        /// Replaces the argument's text.
        /// </summary>
        class ArgumentWriter : IWriter
        {
            readonly IRemoveProvider _remover;

            public ArgumentWriter(IRemoveProvider remover)
            {
                _remover = remover;
            }

            public ILanguageDefinition Language
            {
                get { return _remover.ReadStart.Language; }
            }

            public IEditTransformation Write(object data, IEditTransformation origTransformation)
            {
                var start = origTransformation.Map(_remover.ReadStart);
                var end = origTransformation.Map(_remover.ReadEnd);
                var removed = StandardTransformations.Remove(start, end, origTransformation);
                return StandardTransformations.Write(start, removed, data);
            }
        }

        #endregion
    }
}
