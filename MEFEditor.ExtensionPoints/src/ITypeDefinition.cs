/*
 * Type definition used for loading: raw name, alias, base type names, static flag, methods,
 * members, self exports and dependencies, plus routine preloading through a connector and direct
 * loading of untyped data after a CanLoadFrom check on that data.
 */
using System;

namespace MEFEditor.ExtensionPoints
{
	public interface ITypeDefinition
	{

		IDependency[] Dependencies { get; }

		string RawName { get; }

		string Alias { get; }

		bool PreloadRoutines(ITypeLoadingConnector connector, IAssembly assembly);

		IMethodDefinition[] MethodDefinitions { get; }

		IMemberDefinition[] Members { get; }

		string[] BaseTypes { get; }

		bool IsStatic { get; }

		IExpDefinition[] SelfExports { get; }

		void DirectLoad(IExecInfo info, Object data);

		bool CanLoadFrom(Object data);
	}
}
