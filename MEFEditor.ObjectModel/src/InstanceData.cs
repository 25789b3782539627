/*
 * Looks up named references in a dictionary the caller passes in, held without copying, and
 * returns null for any name it lacks.
 */
using System.Collections.Generic;
using MEFEditor.Globals;

namespace MEFEditor.ObjectModel
{
    public class InstanceData
    {
        private Dictionary<string, IReference> _locals;

        public InstanceData(Dictionary<string, IReference> localProperties)
        {
            _locals = localProperties;
        }

        public IReference GetProperty(string name)
        {
            if (_locals.ContainsKey(name))
                return _locals[name];

            return null;
        }
    }
}
