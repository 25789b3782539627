/*
 * View of a loaded type: access, full name and alias, assembly, component info, base type chain,
 * methods and constructors, overloads, type tests, metrics and generic arguments.
 */
using System;

namespace MEFEditor.ExtensionPoints
{
	public interface IType
	{

		Access Access { get; }

		string FullName { get; }

		string Alias { get; }
		 
		IAssembly Assembly { get; }

		IComponentInfo ComponentInfo { get; }

		/// <summary>
		/// Null for System.Object.
		/// </summary>
		IType BaseType { get; }

		IMethod GetMethod(IMethodInfo methodInfo);

		IMethodInfo[] Constructors { get; }

		IMethodInfo[] Methods { get; }

		IMethodInfo[] GetOverloads(string signature);

		bool Is(string fullname);

		int Metric(string parentType);

		/// <summary>
		/// Visits base type names with a string predicate and returns a bool.
		/// </summary>
		bool ForEachBaseType(Predicate<string> visitor);

		/// <summary>
		/// Generic arguments can be read either by position or by parameter name.
		/// </summary>
		string Generic(int position);

		string Generic(string name);
	}
}
