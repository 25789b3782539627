/*
 * Records the lines between which a named variable holds an instance, and maps those lines through
 * an edit transformation on request. The instance, name and start are checked for null when
 * constructed, while the end is filled in later through the internal setter.
 */
using System;
using MEFEditor.ExtensionPoints;

namespace MEFEditor.Globals.Interpreting
{
	internal class InstanceScope : IInstanceScope
	{
		private IInterpretedLine _scopeEnd;
		public InstanceScope(IInstance instance, string variableName, IInterpretedLine scopeStart)
		{
			if (scopeStart == null)
				throw new ArgumentNullException("scopeStart cannot be null");
			if (variableName == null)
				throw new ArgumentNullException("variable cannot be null");
			if (instance == null)
				throw new ArgumentNullException("instance cannot be null");
			VariableName = variableName;
			ScopeStart = scopeStart;
			Instance = instance;
		}

		public string VariableName { get; private set; }

		public IInstance Instance { get; private set; }

		public IInterpretedLine ScopeStart { get; internal set; }

		/// <summary>
		/// Stays null until the scope is closed, and once set it cannot be reset to null.
		/// </summary>
		public IInterpretedLine ScopeEnd
		{
			get
			{
				return _scopeEnd;
			}
			internal set
			{
				if (value == null)
					throw new ArgumentNullException("ScopeEnd cannot be null");
				_scopeEnd = value;
			}
		}

		public IInterpretedLine GetStart(IEditTransformation transformation)
		{
			return transformation.Map(ScopeStart);
		}

		/// <summary>
		/// Before ScopeEnd has been set, this passes null to Map.
		/// </summary>
		public IInterpretedLine GetEnd(IEditTransformation transformation)
		{
			return transformation.Map(_scopeEnd);
		}
	}
}
