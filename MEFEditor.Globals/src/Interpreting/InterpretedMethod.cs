using System.Collections.Generic;
using MEFEditor.ExtensionPoints;

namespace MEFEditor.Globals.Interpreting
{
	/// <summary>
	/// One interpreted call of a method: where it starts, which lines it spans and the variable
	/// scopes of the instances it holds.
	/// </summary>
	internal class InterpretedMethod : IInterpretedMethod
	{
		private Dictionary<IInstance, List<InstanceScope>> _scopes = new Dictionary<IInstance, List<InstanceScope>>();
		private Dictionary<string, InstanceScope> _openScopes = new Dictionary<string, InstanceScope>();

		public InterpretedMethod(IContext context, IMethod method)
		{
			Context = context;
			// Lines of this method get indexes greater than every line interpreted before.
			OpenIndex = InterpretedLine.LastIndex + 1;
			CloseIndex = int.MaxValue;
		}

		public IContext Context { get; private set; }

		public ILanguageDefinition Language
		{
			get { return Context.Language; }
		}

		public IPosition Start { get; internal set; }

		public int OpenIndex { get; private set; }

		public int CloseIndex { get; private set; }

		public int StackDepth { get; internal set; }

		public IInstanceScope[] GetScopes(IInstance instance)
		{
			List<InstanceScope> scopes;
			if (!_scopes.TryGetValue(instance, out scopes))
				return new IInstanceScope[0];
			return scopes.ToArray();
		}

		/// <summary>
		/// A variable that already holds an instance has its scope ended on the given line first.
		/// </summary>
		internal void BeginScope(IInstance instance, string variableName, InterpretedLine line)
		{
			EndScope(variableName, line);
			var scope = new InstanceScope(instance, variableName, line);
			List<InstanceScope> scopes;
			if (!_scopes.TryGetValue(instance, out scopes))
				_scopes[instance] = scopes = new List<InstanceScope>();
			scopes.Add(scope);
			_openScopes[variableName] = scope;
		}

		internal void EndScope(string variableName, InterpretedLine line)
		{
			InstanceScope scope;
			if (!_openScopes.TryGetValue(variableName, out scope))
				return;
			scope.ScopeEnd = line;
			_openScopes.Remove(variableName);
		}

		/// <summary>
		/// Variables live to the method's end, so open scopes end on a line just after the last
		/// line: code can be written after the last line within them. The method closes after all
		/// lines interpreted so far, including those of nested calls.
		/// </summary>
		internal void EndMethod(InterpretedLine lastLine)
		{
			if (_openScopes.Count > 0)
				lastLine = new InterpretedLine(this, lastLine.LineEnd, lastLine.LineEnd.Shift(1), null);
			foreach (var scope in _openScopes.Values)
				scope.ScopeEnd = lastLine;
			_openScopes.Clear();
			CloseIndex = InterpretedLine.LastIndex;
		}
	}
}
