/*
 * An editation that adds a new object of a given type at a stored write position, with arguments
 * supplied by an ArgsCreator. It is always active and appears under the menu entry passed to the
 * constructor.
 */
using MEFEditor.ExtensionPoints;

namespace MEFEditor.Globals.Editations
{
  internal class CreateObjectEditation : IEditation
  {
    private IPosition _writePos;
    private IContext _context;
    private ArgsCreator _creator;
    private IType _createdType;

    public bool IsActive
    {
      get { return true; }
    }

    public CreateObjectEditation(string menuEntry,
                                 IPosition writePos,
                                 IType createdType,
                                 ArgsCreator creator,
                                 IContext context)
    {
      _writePos = writePos;
      _context = context;
      _creator = creator;
      _createdType = createdType;

      MenuEntry = menuEntry;
    }

    public IEditTransformation MakeTransformation(IEditTransformation origTransformation)
    {
      // Only the identity transformation is accepted, compared by reference, so this editation
      // cannot follow another transformation; any other input throws NotSupportedException.
      if (origTransformation != StandardTransformations.Identity)
        throw new System.NotSupportedException("this editation doesnt support non-identical input transformations");

      return StandardTransformations.AddObject(_writePos,
                                               _createdType,
                                               _creator,
                                               _context);
    }

    public string MenuEntry { get; private set; }
  }
}
