using MEFEditor.ExtensionPoints;
using MEFEditor.Globals.DependencyHandling;
using System;
using System.Collections.Generic;
using System.Linq;

namespace MEFEditor.Globals.ObjectModel.Executing
{
	internal class ExecutionData : IExecutionData
	{
		#region vars

		IInstance[] _withoutParentInstances = null;

		private Dictionary<IInstance, HashSet<IInstance>> _ancestors = new Dictionary<IInstance, HashSet<IInstance>>();
		private HashSet<IInstance> _explored = new HashSet<IInstance>();
		#endregion //vars

		/// <summary>
		/// Each instance may be explored only once; a repeat throws.
		/// </summary>
		internal void ExploreInstance(IInstance instance)
		{
			if (_explored.Contains(instance))
				throw new NotSupportedException("instance shouldnt be explored more times");

			_explored.Add(instance);
		}
		internal void AddChild(IInstance parent, IInstance child)
		{
			// A parent is drawn with its children, so it is explored even without a drawing of its own.
			_explored.Add(parent);
			if (!_ancestors.ContainsKey(child))
				_ancestors[child] = new HashSet<IInstance>();

			_ancestors[child].Add(parent);
		}
		internal void RemoveChild(IInstance parent, IInstance child)
		{
			if(!_ancestors.ContainsKey(child))
				return;
			_ancestors[child].Remove(parent);
		}

		public IInstance[] ExploredInstances
		{
			get { return _explored.ToArray(); }
		}

		/// <summary>
		/// Returns explored instances with no recorded parent, i.e. the roots. The first call
		/// caches the result and drops the parent relations, so later child calls will fail.
		/// </summary>
		public IInstance[] WithoutParentInstances
		{
			get
			{
				if (_withoutParentInstances == null)
				{
					List<IInstance> toReturn = new List<IInstance>();
					foreach (var instance in _explored)
					{
						if (_ancestors.ContainsKey(instance) && _ancestors[instance].Count > 0)
						{
						}
						else
							toReturn.Add(instance);
					}
					_ancestors = null;
					_withoutParentInstances = toReturn.ToArray();
				}
				return _withoutParentInstances;
			}
		}

		public IInterpretedMethod EntryMethod { get; internal set; }
		internal void AddDependency(IDependency dep)
		{
			DependencyManager.Add(this, dependencyHandler, dep);
		}
		/// <summary>
		/// Fires invalidation at most once; later notifications are ignored.
		/// </summary>
		private void dependencyHandler()
		{
			if(Invalidated)
				return;
			Invalidated = true;
			OnInvalidate?.Invoke();
		}

		public event Action OnInvalidate;
		public bool Invalidated { get; internal set; }

		public ILogEntry Error { get; internal set; }

		public int CallCount { get; internal set; }

		public int InstanceCount { get; internal set; }
	}
}
