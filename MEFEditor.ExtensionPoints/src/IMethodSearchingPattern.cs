/*
 * Bundles what selects a method: its signature, constructor and static flags, and argument and
 * return types.
 */
namespace MEFEditor.ExtensionPoints
{
	/// <summary>
	/// Criteria passed to IContext.GetMethod.
	/// </summary>
	public interface IMethodSearchingPattern
	{

		string Signature { get; }

		bool IsConstructor { get; }

		bool IsStatic { get; }

		IType[] ArgumentTypes { get; }

		string ReturnType { get; }

		/// <summary>
		/// Tests one candidate method's info against this pattern.
		/// </summary>
		bool Match(IMethodInfo info);
	}
}
