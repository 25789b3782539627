using System.Collections.Generic;
using MEFEditor.ExtensionPoints;
using MEFEditor.Globals.ComponentModel;
using MEFEditor.Globals.TypeSystem.Internals;

namespace MEFEditor.Globals.Editations
{
    /// <summary>
    /// Editations of the workspace menu: each writes the creation of an object at the start of the
    /// drawn method.
    /// </summary>
    public static class StaticEditations
    {
        /// <summary>
        /// Types that registered static editations while loading, by full name.
        /// </summary>
        static Dictionary<string, InternalType> _types = new Dictionary<string, InternalType>();

        internal static void Register(InternalType type)
        {
            _types[type.FullName] = type;
        }

        public static IEnumerable<IEditation> GetMainMenuEditations(IInterpretedMethod method)
        {
            foreach (var type in _types.Values)
                foreach (var editation in type.StaticEditations)
                    yield return new CreateObjectEditation(editation.Key, method.Start, type, editation.Value, method.Context);
        }

        public static IEnumerable<IEditation> GetAddComponentEditations(IInterpretedMethod method)
        {
            foreach (var type in ComponentProvider.Components ?? new IType[0])
                yield return new CreateObjectEditation(type.FullName, method.Start, type, null, method.Context);
        }
    }
}
