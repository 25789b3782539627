/*
 * One import: its contract, type info and setter method, plus flags for prerequisite, default
 * allowance and many values.
 */
namespace MEFEditor.ExtensionPoints
{
	public interface IImport
	{

		string Contract { get; }

		IImportTypeInfo ImportTypeInfo { get; }

		IMethodInfo Setter { get; }

		bool IsPrerequisity { get; }

		bool AllowDefault { get; }

		bool AllowMany { get; }
	}
}
