/*
 * Holds a type together with its component information as a read-only component, both fixed at
 * construction.
 */
using MEFEditor.ExtensionPoints;
using System;

namespace MEFEditor.Globals.ComponentModel
{
    internal class ExternalComponent : IComponent
    {
        public ExternalComponent(IType type, IComponentInfo componentInfo)
        {
            Type = type;
            ComponentInfo = componentInfo;
        }

        public IType Type { get; private set; }

        public IComponentInfo ComponentInfo { get; private set; }        
    }
}
