/*
 * View of an assembly with its name, references, components and dependencies; lookup of types and
 * of raw names each comes in a plain form and a non-recursive form.
 */
namespace MEFEditor.ExtensionPoints
{
	public interface IAssembly
	{

		string Name { get; }

		IType FindType(string fullName);

		IType NonRecursiveFindType(string fullname);

		string GetRawname(string signature);

		string NonRecursiveGetRawname(string signature);

		IAssembly[] References { get; }

		IType[] Components { get; }

		IDependency[] Dependencies { get; }
	}
}
