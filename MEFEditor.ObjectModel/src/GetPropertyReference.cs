/*
 * Wraps an instance in a reference named ".property" with type ".PropertyType", storing it through
 * Set.
 */
using MEFEditor.Globals;
using System.ComponentModel.Composition;

namespace MEFEditor.ObjectModel
{
    class GetPropertyReference : Reference
    {
        public GetPropertyReference(IInstance instance)
            : base(".property", ".PropertyType")
        {
            Set(instance);
        }
    }
}
