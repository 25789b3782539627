/*
 * Describes a removable span of code: removal and read bounds, a position before its line, an
 * after-remove callback, optional and side-effect flags, and a parent-child tree of providers.
 */
namespace MEFEditor.ExtensionPoints
{
	public interface IRemoveProvider
	{
		IPosition BeforeLinePosition(IEditTransformation transformation);

		IPosition RemStart { get; }

		IPosition RemEnd { get; }

		IPosition ReadStart { get; }

		IPosition ReadEnd { get; }

		AfterRemove AfterRemove { get; }

		bool IsOptional { get; set; }

		bool HasSideEffect { get; set; }

		IRemoveProvider[] Children { get; }

		IRemoveProvider Parent { get; }
	}
}
