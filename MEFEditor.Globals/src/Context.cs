/*
 * Resolves type names for an interpreted method by trying the names visible from it, and records
 * in the shared CrossCallData a dependency on each name it tries. The constructor seeds the search
 * list with the current type's full name and each of its outer names, then the method's available
 * namespaces; AddAvailableNamespace can extend it later. FindType joins the name parts with dots,
 * tries them under each list entry in order and then alone, and GetFriendlyTypeName strips the
 * longest listed prefix back off.
 */
using EnvDTE;
using EnvDTE80;
using MEFEditor.ExtensionPoints;
using MEFEditor.Globals.ObjectModel;
using MEFEditor.Globals.ObjectModel.Executing;
using MEFEditor.Globals.TypeSystem;
using MEFEditor.Globals.TypeSystem.Internals;
using System;
using System.Collections.Generic;
using System.Linq;

namespace MEFEditor.Globals
{
	internal class Context : IContext
	{
		InternalType _currentType = null;
		CrossCallData _ccData;

		List<string> _namespaces = new List<string>();
		List<string> _declaredVariables = new List<string>();

		#region constructors
		public Context(IMethod method, CrossCallData ccData)
		{
			Language = ObjectModelManager.GetLanguageDefinition(method.InvokeInfo.Language);
			_ccData = ccData;
			_currentType = method.ContainingType as InternalType;
			CalledMethodImplementation = method;

			// The current type is the first recorded dependency, before any name is looked up.
			addDependency(_currentType.FullName);
			string currType = _currentType.FullName;
			// Walks outward, e.g. A.B.Outer<T>.Inner adds itself, A.B.Outer<T>, A.B and A,
			// stopping when getOuterName gives null.
			while (currType != null)
			{
				_namespaces.Add(currType);
				currType = getOuterName(currType);
			}

			foreach (var ns in method.AvailableNamespaces)
				_namespaces.Add(ns);
		}
		#endregion //constructors

		#region tools
		/// <summary>
		/// Scans from the end counting angle brackets so dots inside generic arguments are skipped,
		/// e.g. "N.List&lt;S.Int&gt;" gives "N"; a name without a top-level dot gives null and an
		/// unmatched '&lt;' throws FormatException.
		/// </summary>
		string getOuterName(string fullName)
		{
			int level = 0;
			for (int i = fullName.Length - 1; i >= 0; i--)
			{
				switch (fullName[i])
				{
					case '>':
						++level;
						break;
					case '<':
						if (level == 0)
							throw new FormatException("wrong fullName format");
						--level;
						break;
					case '.':
						if (level == 0)
							return fullName.Substring(0, i);
						break;
					case '=':
						break;
				}
			}
			return null;
		}

		/// <summary>
		/// Gets the internal types
		/// </summary>
		bool getType(string fullName, out IType type)
		{
			// Types are found only through the current type's assembly; a miss still records a
			// dependency on the tried name, and a hit records one unless the type belongs to the
			// runtime assembly.
			type = _currentType.InternalAssembly.FindType(fullName);
			if (type == null)
			{
				addDependency(fullName);
				return false;
			}
			else
			{
				if (type.Assembly != Services.Runtime)
					addDependency(fullName);
				return true;
			}
		}
		void addDependency(string fullname)
		{
			addDependency(DependencyHandling.DependencyManager.CreateDependency("Context refreshing on " + fullname, DependencyType.ElementDependency, fullname));
		}
		void addDependency(IDependency dep)
		{
			_ccData.AddDependency(dep);
		}
		#endregion //tools

		#region methods
		public IMethodInfo GetMethod(IType baseType, IMethodSearchingPattern pattern)
		{
			// baseType must be an InternalType; any other IType leaves iType null and the call
			// below throws.
			InternalType iType = baseType as InternalType;
			return iType.GetMethod(pattern);
		}

		public IType CurrentType
		{
			get { return _currentType; }
		}

		public IType ContextType
		{
			get { return CurrentType; }
		}

		public IMethod CalledMethodImplementation { get; private set; }

		public IMethodInfo CalledMethodDeclaration
		{
			get { return CalledMethodImplementation.MethodInfo; }
		}

		/// <summary>
		/// Instructions the interpreter runs: the method's invoke info after parsing.
		/// </summary>
		public IInvokeInfo InterpretedInstructions { get; internal set; }

		public string[] DeclaredVariables
		{
			// ToArray hands out a new array, so callers can't change the list; AddDeclaredVariable
			// is the only way to add to it.
			get { return _declaredVariables.ToArray(); }
		}

		internal void AddDeclaredVariable(string variable)
		{
			_declaredVariables.Add(variable);
		}

		public bool ImplicitConversion(IType type, string targetType)
		{
			return type.Is(targetType);
		}

		public string LastError { get; private set; }
		#endregion //methods

		#region IContext Members

		public ILanguageDefinition Language { get; private set; }

		public void AddAvailableNamespace(string fullName, IDependency namespaceDependency)
		{
			_namespaces.Add(fullName);
			addDependency(namespaceDependency);
		}

		public IType FindType(string typeName)
		{
			return FindType(new string[] { typeName });
		}

		public IType FindType(params string[] typeName)
		{
			if (typeName.Length == 0)
				throw new NotSupportedException("empty typeName is not supported");
			// FindType("A", "B") therefore searches for A.B under each namespace.
			string fullName = String.Join(".", typeName);

			// Cleared first so LastError describes only the latest lookup.
			LastError = null;
			IType type;
			// Namespaces are tried nearest first (the current type, its outer names, then the
			// method's namespaces) and the first hit wins; the prefix reassignment below has no
			// effect on later iterations.
			foreach (var ns in _namespaces)
			{
				var prefix = ns;
				// Each miss leaves a dependency on the tried name, e.g. List searched with
				// namespaces A.B then A records A.B.List and A.List until one resolves.
				if (getType(prefix + "." + fullName, out type))
					return type;
				prefix = getOuterName(prefix);
			}
			// Once every namespace fails, the joined name is tried as a full name.
			if (getType(fullName, out type))
				return type;

			LastError = "Unrecognized type name: '" + fullName + "'";
			return null;
		}

		public string GetFriendlyTypeName(IType type)
		{
			// An alias takes precedence over any namespace stripping.
			if (type.Alias != null)
				return type.Alias;

			var fullName = type.FullName;
			// Strips the longest namespace that is a prefix plus its dot, e.g. "A.B" and "A.B.C"
			// give "C".
			var prefix = _namespaces.Where(n => fullName.StartsWith(n + ".")).OrderBy(n => n.Length).LastOrDefault();
			return prefix == null ? fullName : fullName.Substring(prefix.Length + 1);
		}
		#endregion

	}
}
