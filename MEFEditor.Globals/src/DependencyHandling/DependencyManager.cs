/*
 * Hands out dependency objects keyed by their target and fires their handlers once when that
 * target changes, is restructured or is removed. CreateDependency picks one of four static
 * catalogs by dependency type and returns the existing entry for the same target instead of a new
 * one. Add attaches a handler to dependencies, and each notification method looks the target up in
 * its catalog, drops the entry and fires it, after which the dependency is invalid and refuses
 * further handlers. Removal also clears the target from the other catalogs before firing removal
 * dependencies.
 */
using MEFEditor.ExtensionPoints;
using MEFEditor.Globals.ChangesHandling;
using MEFEditor.Globals.Tools;
using System;
using System.Collections.Generic;

namespace MEFEditor.Globals.DependencyHandling
{
	internal static class DependencyManager
	{
		#region types
		class DependencyCatalog
		{
			MultiDictionary<object, KeyValuePair<Dependency, Action>> _ownerToHandlers = new MultiDictionary<object, KeyValuePair<Dependency, Action>>();
			/// <summary>
			/// Keyed by the dependency's target, so Get and Remove take the target object, not the
			/// dependency.
			/// </summary>
			WrappedHashCatalog<Dependency> _depObjs = new WrappedHashCatalog<Dependency>();

			public void Add(Dependency dependency)
			{
				_depObjs.Add(dependency.DependencyTarget, dependency);
			}
			public Dependency Get(object targetObject)
			{
				Dependency dep;
				// Callers read a null result as no dependency for that target.
				_depObjs.TryGetValue(targetObject, out dep);
				return dep;
			}
			public void Remove(object target)
			{
				_depObjs.Remove(target);
			}

			public void RemoveHandlers(object owner)
			{
				var list = _ownerToHandlers.Get(owner);
				if (list == null)
					return;
				foreach (var pair in list)
				{
					pair.Key.Remove(pair.Value);
				}
			}

			public void Register(object owner, Dependency dependency, Action handler)
			{
				if (owner is EnvDTE.CodeElement)
					throw new NotSupportedException("CodeElement is not supported owner");
				dependency.AddHandler(handler);
			}

		}
		class Dependency : IDependency
		{
			public readonly DependencyType DependencyType;
			public readonly object DependencyTarget;

			public bool IsValid { get; private set; }

			#region vars
			HashSet<Action> _handlers = new HashSet<Action>();
			string _description;
			#endregion //vars
			/// <summary>
			/// A null target is rejected because the target is the catalog key.
			/// </summary>
			public Dependency(string description, DependencyType dependencyType, object dependencyTarget)
			{
				if (dependencyTarget == null)
					throw new ArgumentNullException("dependencyTarget");

				IsValid = true;
				
				DependencyType = dependencyType;
				DependencyTarget = dependencyTarget;

				_description = description;

				// ElementDependency, RemoveDependency and Local are not in this list, so they
				// never start watching here.
				switch (dependencyType)
				{
					case DependencyType.BodyDependency:
					case DependencyType.ChangeDependency:
					case DependencyType.ElementBody:
					case DependencyType.ElementChange:
					case DependencyType.ElementHierarchy:
					case DependencyType.Life:
						// Dependencies on code elements ask the event manager to watch that element.
						if(dependencyTarget is EnvDTE.CodeElement)
							ElementEventManager.WatchChanges(dependencyTarget as EnvDTE.CodeElement);
						break;
				}
			}

			public void Fire()
			{
				// Fire is one-shot: it deactivates first, so a second Fire or a handler calling
				// AddHandler on this dependency throws NotSupportedException.
				if(!IsValid)
					throw new NotSupportedException("Cant fire dependency object multiple times");
				Deactivate();
				Log.Message("Firing {0}", ToString());
				foreach (var handler in _handlers)
					handler();
			}

			public void AddHandler(Action handler)
			{
				if (!IsValid)
					throw new NotSupportedException("Cant add handler to inactive dependency");
				if (handler == null)
					throw new ArgumentNullException("handler");
				// A set, so adding an equal delegate twice still runs it once per Fire.
				_handlers.Add(handler);
			}

			public void Deactivate()
			{
				IsValid = false;
			}
			internal void Remove(Action action)
			{
				_handlers.Remove(action);
			}
			public override string ToString()
			{
				return string.Format("Dependency({0}): {1}", DependencyType, _description);
			}
		}

		#endregion //types
		#region catalogs

		/// <summary>
		/// One catalog per kind of notification; getCatalog maps each supported DependencyType onto
		/// one of them.
		/// </summary>
		static DependencyCatalog _bodyChangeDeps = new DependencyCatalog();
		static DependencyCatalog _changeDeps = new DependencyCatalog();
		static DependencyCatalog _structureDeps = new DependencyCatalog();
		static DependencyCatalog _removeDeps = new DependencyCatalog();

		static Dictionary<object, List<Dependency>> _registredDependencies = new Dictionary<object, List<Dependency>>();

		/// <summary>
		/// Element and hierarchy dependencies share the structure catalog; life and local ones end
		/// on removal.
		/// </summary>
		private static DependencyCatalog getCatalog(DependencyType type)
		{
			switch (type)
			{
				case DependencyType.RemoveDependency:
				case DependencyType.Life:
				case DependencyType.Local:
					return _removeDeps;
				case DependencyType.ChangeDependency:
				case DependencyType.ElementChange:
					return _changeDeps;
				case DependencyType.BodyDependency:
				case DependencyType.ElementBody:
					return _bodyChangeDeps;

				case DependencyType.ElementDependency:
				case DependencyType.ElementHierarchy:
					return _structureDeps;
				default:
					throw new NotSupportedException("given dependency type is not supported");
			}
		}
		#endregion //catalogs

		#region CreateDependency

		/// <summary>
		/// Creates the dependency
		/// </summary>
		/// <param name="description"></param>
		/// <param name="type"></param>
		/// <param name="dependencyObj"></param>
		/// <returns></returns>
		public static IDependency CreateDependency(string description, DependencyType type, object dependencyObj)
		{
			var catalog = getCatalog(type);
			// Reuse example: ElementDependency and ElementHierarchy share the structure catalog,
			// so a second call for the same target returns the first object with its type and
			// description; a fired dependency was already removed, so a fresh valid one is made.
			var dep = catalog.Get(dependencyObj);
			if (dep != null)
				return dep;

			dep = new Dependency(description, type, dependencyObj);
			catalog.Add(dep);
			return dep;
		}
		#endregion //CreateDependency
		#region register

		/// <summary>
		/// Registers given handler for dependency.
		/// </summary>
		/// <param name="owner"></param>
		/// <param name="handler"></param>
		public static void Add(object owner, Action handler, params IDependency[] dependency)
		{
			// A null array returns at once; otherwise every item must be a Dependency from
			// CreateDependency, and owner and handler are checked even when the array is empty.
			if (dependency == null)
				return;
			var deps = new List<Dependency>();
			foreach (var dep in dependency)
			{
				var oDep = dep as Dependency;
				if(oDep == null)
					throw new NotSupportedException("Given dependency has unsupported type");
				deps.Add(oDep);
			}

			if (owner == null)
				throw new ArgumentNullException("owner");
			if (handler == null)
				throw new ArgumentNullException("handler");

			if (deps.Count == 0)
				return;
			foreach (var dep in deps)
			{
				dep.AddHandler(handler);
			}
		}
		#endregion //register
		#region tools
		private static void checkDep(DependencyCatalog catalog, object target)
		{
			var dep = catalog.Get(target);
			if (dep == null)
				return;
			// Removed before firing, so a handler that asks CreateDependency for the same target
			// gets a new valid dependency instead of the spent one.
			catalog.Remove(target);
			dep.Fire();
		}
		#endregion //tools
		#region notifications

		internal static void OnBodyChange(object obj)
		{
			checkDep(_bodyChangeDeps, obj);
		}
		internal static void OnChange(object obj)
		{
			checkDep(_changeDeps, obj);
		}
		internal static void OnRemove(object obj)
		{
			// Body, change and structure entries for the removed target are dropped without
			// firing; only removal-catalog dependencies (RemoveDependency, Life, Local) run their
			// handlers.
			_bodyChangeDeps.Remove(obj);
			_changeDeps.Remove(obj);
			_structureDeps.Remove(obj);

			checkDep(_removeDeps, obj);

		}
		internal static void OnStructure(object obj)
		{
			checkDep(_structureDeps, obj);
		}

		#endregion //notifications
	}
}
