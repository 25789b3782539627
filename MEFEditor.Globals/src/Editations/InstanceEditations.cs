/*
 * Collects, for one interpreted instance, the edits the editor can offer on it. These are child
 * instances with their remove providers, accepters keyed by type name for dropped instances,
 * explicit editations, and an implicit Remove editation built from remove providers. Child changes
 * are mirrored into the execution data of the owning instance. GetEditations freezes the list on
 * its first call and appends the remove editation at that point. The last modification is the
 * maximum of this instance's own edit and, recursively, those of all children under a given
 * transformation.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MEFEditor.ExtensionPoints;
using MEFEditor.Globals.ObjectModel;
using MEFEditor.Globals.ObjectModel.Executing;

namespace MEFEditor.Globals.Editations
{
    internal class InstanceEditations : IEditations
    {
        /// <summary>
        /// A value may be null; ExcludeChild then returns null for that child.
        /// </summary>
        Dictionary<IInstance, IRemoveProvider> _children = new Dictionary<IInstance, IRemoveProvider>();
        Dictionary<string, IInstanceAccepter> _typeAccepters = new Dictionary<string, IInstanceAccepter>();
        List<IEditation> _editations = new List<IEditation>();
        IEditation[] _editArray = null;
        InstanceRemoveEditation _remEdit = null;
        IInterpretedLine _lastEdit = null;

        CrossCallData _ccData;
        Instance _thisObj;


        public InstanceEditations(Instance thisObj, CrossCallData ccData)
        {
            _ccData = ccData;
            _thisObj = thisObj;
        }



        public void AddChild(IInstance instance, IRemoveProvider removeProvider)
        {
            // Indexer assignment means re-adding a child replaces its provider instead of
            // throwing.
            _children[instance] = removeProvider;
            _ccData.ExecutionData.AddChild(_thisObj, instance);
        }

        public void RemoveChild(IInstance instance)
        {
            _children.Remove(instance);
            _ccData.ExecutionData.RemoveChild(_thisObj, instance);
        }

        public void AddInstanceAccepter(string acceptedType, IInstanceAccepter accepter)
        {
            // Dictionary.Add throws when an accepter is already registered for the same type name.
            _typeAccepters.Add(acceptedType, accepter);
        }

        public void RemoveAccepter(string acceptedType)
        {
            _typeAccepters.Remove(acceptedType);
        }

        public void LimitEditations(IInterpretedLine borderLine)
        {
            throw new NotImplementedException();
        }

        public void AddRemoveProvider(IRemoveProvider removeProvider, IInterpretedLine affectedLine)
        {
            // The remove editation is scoped to the method of the first affected line.
            // InstanceRemoveEditation later drops providers whose lines belong to other methods.
            if (_remEdit == null)
                _remEdit = new InstanceRemoveEditation(affectedLine.ContainingMethod);
            _remEdit.AddRemovingProvider(removeProvider, affectedLine);
        }

        public void DisallowRemove()
        {
            // Before any remove provider, an empty editation is made inactive, so later providers
            // are ignored.
            if (_remEdit == null)
                _remEdit = new InstanceRemoveEditation(null);
            _remEdit.Deactivate();
        }

        public IEditTransformation ExcludeChild(IInstance instance, IEditTransformation transformation)
        {
            IRemoveProvider prov;
            if (_children.TryGetValue(instance, out prov))
                if (prov != null)
                    return StandardEditations.Remove(prov, transformation).RemoveTransformation;
            return null;
        }

        public IEditTransformation Accept(IInstance dragedInst, IEditTransformation transformation)
        {
            IInstanceAccepter acc = null;
            // Walks from the creation type up through its base types, so the most derived type
            // with an accepter wins. For example, if accepters exist for both a type and its base,
            // the type's own accepter is used.
            for (IType t = dragedInst.CreationType; t != null; t = t.BaseType)
            {
                if (_typeAccepters.TryGetValue(t.FullName, out acc))
                    return acc.Accept(dragedInst, transformation);
            }
            return null;
        }

        public void LimitEditations(IInterpretedLine upBorder, IInterpretedLine bottomBorder)
        {
            throw new NotImplementedException();
        }


        public void AddEditation(IEditation editation)
        {
            _editations.Add(editation);
        }

        public IEditation[] GetEditations()
        {
            // After the first call, _editations is null, so every AddEditation must happen before
            // GetEditations is first called.
            if (_editArray == null)
            {
                //pridavam implicitni mazani
                if (_remEdit != null)
                    _editations.Add(_remEdit);

                _editArray = _editations.ToArray();

                //uvolneni nepotrebneho
                _editations = null;
            }
            return _editArray;
        }



        public void SetLastModification(IInterpretedLine line)
        {
            _lastEdit = line;
        }

        public IInterpretedLine GetLastModification(IEditTransformation transform)
        {
            // Starts from this instance's own last edit, which may be null, and folds in each
            // child's result with StandardEditations.GetMax under the same transformation.
            IInterpretedLine max = _lastEdit;
            foreach (var child in _children.Keys)
            {
                IInterpretedLine chMax = child.Editations.GetLastModification(transform);
                max = StandardEditations.GetMax(chMax, max, transform);
            }
            return max;
        }

        public void SetCreationPosition(IPosition position)
        {
            CreationPosition = position;
        }

        public IPosition CreationPosition
        {
            get;private set;
        }
    }
}
