/*
 * Adds a numeric ID to a method definition, for lookup by number.
 */
using MEFEditor.ExtensionPoints;

namespace MEFEditor.Globals
{
    internal interface ITraceableMethodDefinition : IMethodDefinition
    {
        int ID{get;}
    }
}
