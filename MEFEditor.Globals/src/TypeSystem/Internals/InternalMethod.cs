/*
 * Wraps a method definition of an internal type as an IMethod, taking its parameters, invoke info,
 * composition-point arguments and namespaces from the definition. Comparison and ToString defer to
 * the method info.
 */
using System;
using MEFEditor.Globals.TypeSystem.Internals;
using MEFEditor.Globals.TypeSystem.Primitives;
using MEFEditor.ExtensionPoints;
namespace MEFEditor.Globals.TypeSystem.Internals
{
   internal class InternalMethod : IMethod, IComparable<IMethod>
   {
		private InternalMethodInfo _methodInfo;

		internal readonly IArgumentInfo[] CompPointArgs;

		public InternalMethod(InternalType type, IMethodDefinition definition, InternalMethodInfo methodInfo, TypeSystemInfo typeInfo)
		{
			_methodInfo = methodInfo;
			// Parameters are built before the null checks, so definition.Parameters is read even
			// for a definition that is then rejected.
			ParametersInfo = new InternalParametersInfo(definition.Parameters, typeInfo);
			InvokeInfo = definition.InvokeInfo;
			// A null InvokeInfo means an abstract declaration, which cannot become an IMethod.
			if (InvokeInfo == null)
				throw new NullReferenceException("definition.InvokeInfo cannot be null. Possible mistaken meaning of InvokeInfo==null, IMethod cannot be created for abstract method declaration");
			if (MethodInfo == null)
				throw new NullReferenceException("methodInfo cannot be null");
			ContainingType = type;
			CompPointArgs = definition.CompositionPointArguments;
			// Missing namespaces become an empty array, so AvailableNamespaces is never null.
			if (definition.AvailableNamespaces == null)
				AvailableNamespaces = new string[] {};
			else
				AvailableNamespaces = definition.AvailableNamespaces;
		}


		public IMethodInfo MethodInfo { get { return _methodInfo; } }

		public IInvokeInfo InvokeInfo { get; private set; }

		public int CompareTo(IMethod other)
		{
			return _methodInfo.CompareTo(other.MethodInfo);
		}

		public IType ContainingType { get; private set; }


		public override string ToString()
		{
			return _methodInfo.ToString();
		}

		public IParametersInfo ParametersInfo { get; private set; }

		public string[] AvailableNamespaces { get; private set; }
	}
}
