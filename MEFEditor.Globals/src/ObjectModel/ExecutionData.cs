/*
 * Collects which instances were explored during a composition point's execution and which of them
 * were seen as children of others, then reports the roots: explored instances with no remaining
 * parent.
 */
using MEFEditor.ExtensionPoints;
using System;
using System.Collections.Generic;
using System.Linq;

namespace MEFEditor.Globals.ObjectModel
{
    internal class ExecutionData : IExecutionData
    {
        #region IExecutionData

        public ICompositionPointInfo CompositionPoint
        {
            get 
            { 
                return _compPointInfo;
            }
        }

        private IInstance[] _exploredInstances;

        public IInstance[] ExploredInstances
        {
            get 
            { 
                // Roots are computed once and cached, and the tracking sets are then dropped, so
                // every ExploreInstance, AddChild and RemoveChild call has to happen before the
                // first read. Example: with A and B explored, AddChild(A, B) gives roots [A]; a
                // later RemoveChild(A, B) leaves B with an empty set, giving [A, B].
                if(_exploredInstances == null)
                {
                    var roots = new List<IInstance>();
                    foreach(var instance in _explored)
                    {
                        if(!_ancestors.ContainsKey(instance) || _ancestors[instance].Count <= 0)
                        {
                            roots.Add(instance);
                        }
                    }
                    _ancestors = null;
                    _explored = null;
                    _exploredInstances = roots.ToArray();
                }
                return _exploredInstances;
            }
        }

        public IInterpretedMethod EntryMethod { get; internal set; }

        #endregion

        private CompositionPointInfo _compPointInfo;

        /// <summary>
        /// key : child; value : possible ancestors
        /// </summary>
        private Dictionary<IInstance, HashSet<IInstance>> _ancestors = 
            new Dictionary<IInstance,HashSet<IInstance>>();

        private HashSet<IInstance> _explored = new HashSet<IInstance>();
        
        public ExecutionData(CompositionPointInfo compositionPointInfo)
        {
            _compPointInfo = compositionPointInfo;
        }

        internal void ExploreInstance(IInstance instance)
        {
            // Exploring the same instance twice throws, so each instance is counted once.
            if(_explored.Contains(instance))
            {
                throw new NotSupportedException("instance shouldnt be explored more times");
            }
            _explored.Add(instance);
        }

        internal void AddChild(IInstance parent, IInstance child)
        {
            // A child can have several recorded parents and counts as a root again only after all
            // of them are removed.
            if(!_ancestors.ContainsKey(child))
            {
                _ancestors[child] = new HashSet<IInstance>();
            }
            _ancestors[child].Add(parent);
        }

        internal void RemoveChild(IInstance parent, IInstance child)
        {
            if(!_ancestors.ContainsKey(child))
            {
                return;
            }
            _ancestors[child].Remove(parent);
        }        
    }
}
