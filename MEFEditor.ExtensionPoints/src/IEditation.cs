/*
 * Edit with a menu entry and an active flag; it wraps a given transformation into a new one.
 */
namespace MEFEditor.ExtensionPoints
{
	public interface IEditation
	{

		bool IsActive { get; }

		IEditTransformation MakeTransformation(IEditTransformation origTransformation);

		string MenuEntry { get; }

	}
}
