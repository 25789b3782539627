/*
 * Adds nothing to ObjectDef and inherits all its members as they are.
 */
using MEFEditor.Globals;

namespace MEFEditor.ObjectModel
{
    class ListDef : ObjectDef
    {
    }
}
