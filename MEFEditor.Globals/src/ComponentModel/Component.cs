/*
 * Represents an InternalType as a component of its assembly. It builds one CompositionPointHandler
 * for each composition point in the type's ComponentInfo, in the same order. The handlers are
 * created once, in the constructor.
 */
using System;
using System.Collections.Generic;

using MEFEditor.Globals.TypeSystem.Internals;
using MEFEditor.ExtensionPoints;
using MEFEditor.Globals.ObjectModel.Executing;
using MEFEditor.Globals.ObjectModel;
using MEFEditor.Globals.TypeSystem;

namespace MEFEditor.Globals.ComponentModel
{
    class Component : IComponent
    {
        #region IComponent
        /// <summary>
        /// Explicit implementation, so IComponent callers see the InternalType as a plain IType.
        /// </summary>
        IType IComponent.Type { get { return this.Type; } }

        public readonly CompositionPointHandler[] Handlers;

        private InternalType _type;
        public InternalType Type
        {
            get { return _type; }
            private set { _type = value; }
        }

        private IInternalAssembly _assembly;
        public IInternalAssembly Assembly
        {
            get { return _assembly; }
            private set { _assembly = value; }
        }

        public Component(InternalType type)
        {
            this.Assembly = type.InternalAssembly;
            this.Type = type;
            // Assembly and Type are assigned first because each handler's constructor reads both
            // to build its absolute name.
            var handlers = new List<CompositionPointHandler>();
            foreach (ICompositionPoint point in type.ComponentInfo.CompositionPoints)
            {
                handlers.Add(new CompositionPointHandler(this, point));
            }
            this.Handlers = handlers.ToArray();
        }
        #endregion //IComponent
    }
}
