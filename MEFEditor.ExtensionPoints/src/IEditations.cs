/*
 * Registry of edits for each instance, reached through IInstance.Editations: a creation position,
 * children with their remove providers, instance accepters keyed by type name, remove providers
 * tied to lines, editations, and the last modified line.
 */
namespace MEFEditor.ExtensionPoints
{
	public interface IEditations
	{

		void SetCreationPosition(IPosition position);

		IPosition CreationPosition { get; }

		void AddChild(IInstance child, IRemoveProvider removeProvider);

		void RemoveChild(IInstance child);

		void AddInstanceAccepter(string acceptedType, IInstanceAccepter accepter);

		void RemoveAccepter(string acceptedType);

		void AddRemoveProvider(IRemoveProvider removeProvider, IInterpretedLine currentLine);

		void DisallowRemove();

		void AddEditation(IEditation editation);

		/// <summary>
		/// Accept and ExcludeChild both take the current transformation and return another one, so
		/// several edits can be chained.
		/// </summary>
		IEditTransformation Accept(IInstance acceptedInst, IEditTransformation origTransformation);

		IEditTransformation ExcludeChild(IInstance excludedChild, IEditTransformation origTransformation);

		IEditation[] GetEditations();

		void SetLastModification(IInterpretedLine line);

		IInterpretedLine GetLastModification(IEditTransformation origTransformation);

	}
}
