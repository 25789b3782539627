/*
 * Wraps a Visual Studio project as an assembly that the editor can search for types and
 * components. The constructor loads the project's references through AssemblyLoader and creates a
 * TypesManager bound to this assembly. It also registers a dependency on the project and reports
 * the project, plus the code elements of every item with a file code model, to CodeModelManager.
 * Type and raw-name lookups ask the runtime first, then this project's TypesManager, then each
 * reference in turn. Components live in a dictionary keyed by raw name, and every change rebuilds
 * the Components array and raises ComponentsChange.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EnvDTE;
using MEFEditor.ExtensionPoints;
using MEFEditor.Globals.ComponentModel;
using MEFEditor.Globals.DependencyHandling;
using MEFEditor.Globals.TypeSystem;
using MEFEditor.Globals.TypeSystem.Internals;
using VSLangProj;

namespace MEFEditor.Globals {
    internal class UsrProject : IInternalAssembly, IAssembly {
        /// <summary>
        /// Set only by loadReferences. It stays null when the project exposes no VSProject object,
        /// and then lookups skip references entirely.
        /// </summary>
        private IInternalAssembly[] _references;
        /// <summary>
        /// Keyed by raw name. The public Components array is a snapshot rebuilt from these values
        /// by refreshComponents.
        /// </summary>
        private readonly Dictionary<string, Component> _components = new Dictionary<string, Component>();

        public UsrProject(Project project) {
            Name = project.Name;
            Log.Message("Loading project assembly {0}", Name);
            // Runs after Name is assigned because its warnings include the project name.
            loadReferences(project);
            TypesManager = new TypesManager(this, true);
            TypesManager.TypeInvalidate += onTypeInvalidate;
            Dependencies = new IDependency[] {
                DependencyManager.CreateDependency("Project invalidator", DependencyType.Local, project)
            };
            // Starts empty so Components and its IAssembly projection are usable before any ticket
            // arrives.
            Components = new Component[0];

            CodeModelManager.OnAdd(project, this);

            // ReSharper disable once ConditionIsAlwaysTrueOrFalse
            if(project.ProjectItems == null) {
                // ReSharper disable once HeuristicUnreachableCode
                return;
            }

            foreach(ProjectItem item in project.ProjectItems) {
                FileCodeModel codeModel = item.FileCodeModel;
                // ReSharper disable once ConditionIsAlwaysTrueOrFalse
                if(codeModel == null) {
                    // ReSharper disable once HeuristicUnreachableCode
                    continue;
                }
                foreach(CodeElement element in codeModel.CodeElements) {
                    CodeModelManager.OnAdd(element);
                }
            }
        }

        private void loadReferences(Project project) {
            VSProject vsProject = project.Object as VSProject;
            if(vsProject == null) {
                Log.Warning("Cannot load references in {0} because of missing VSProject info", this.Name);
                return;
            }

            List<IInternalAssembly> newReferences = new List<IInternalAssembly>();
            foreach(Reference reference in vsProject.References) {
                IInternalAssembly assembly = AssemblyLoader.LoadAssembly(reference);
                if(assembly == null) {
                    Log.Warning("Cannot load reference {0} in {1}", reference.Name, Name);
                }
                else {
                    newReferences.Add(assembly);
                }
            }
            // Both fields share one array. References that fail to load are logged and left out,
            // so it can be shorter than vsProject.References.
            References = _references = newReferences.ToArray();
        }

        public string Name { get; private set; }
        public IAssembly[] References { get; private set; }

        public TypesManager TypesManager { get; private set; }

        /// <summary>
        /// Lookup order is runtime, then TypesManager, then references in order. Each loop pass
        /// returns an already found type before asking the next reference, so the first non-null
        /// result wins. With references A and B, a hit in A is returned on the next pass without
        /// asking B, while a hit only in B is returned by the final statement.
        /// </summary>
        public InternalType FindTypeInternal(string fullName) {
            InternalType type = Services.Runtime.FindTypeInternal(fullName);
            if(type == null) {
                type = TypesManager.FindType(fullName);
            }
            if(_references != null) {
                foreach(IInternalAssembly reference in _references) {
                    if(type != null) {
                        return type;
                    }
                    type = reference.FindTypeInternal(fullName);
                }
            }
            return type;
        }

        public IType FindType(string fullName) {
            return FindTypeInternal(fullName);
        }

        /// <summary>
        /// The ticket is stored first because noticedTypeChange looks the type up in TypesManager
        /// when isComponent is true.
        /// </summary>
        internal void SetTicket(TypeTicket ticket, bool isComponent) {
            TypesManager.SetTicket(ticket);
            this.noticedTypeChange(ticket.Rawname, isComponent);
        }

        internal void InvalidateTicket(string rawname) {
            // Passing false drops any component entry for rawname before TypesManager invalidates
            // the ticket.
            this.noticedTypeChange(rawname, false);
            TypesManager.InvalidateTicket(rawname);
        }

        /// <summary>
        /// When adding, the type must carry ComponentInfo or NotSupportedException is thrown, and
        /// an existing entry is replaced. Otherwise only an existing entry is removed; unknown
        /// names cause no refresh or event.
        /// </summary>
        private void noticedTypeChange(string rawname, bool addToComponents) {
            if(addToComponents) {
                InternalType type = TypesManager.FindType(rawname);
                if(type.ComponentInfo == null) {
                    throw new NotSupportedException("this type cannot be add as an component");
                }
                _components[rawname] = new Component(type);
                this.refreshComponents();
            }
            else if(_components.ContainsKey(rawname)) {
                _components.Remove(rawname);
                this.refreshComponents();
            }
        }

        private void refreshComponents() {
            // ToArray builds a new array, so snapshots handed out earlier are not altered.
            Components = _components.Values.ToArray();
            if(ComponentsChange != null) {
                ComponentsChange();
            }
        }

        public event Action ComponentsChange;
        
        public Component[] Components { get; private set; }

        IType[] IAssembly.Components {
            get { return Components.Select(c => (IType)c.Type).ToArray(); }
        }

        /// <summary>
        /// Unlike FindType, consults only this project's TypesManager, not the runtime or
        /// references.
        /// </summary>
        public IType NonRecursiveFindType(string fullname) {
            return TypesManager.FindType(fullname);
        }

        public string NonRecursiveGetRawname(string signature) {
            return TypesManager.GetRawname(signature);
        }
        public IDependency[] Dependencies { get; private set; }

        /// <summary>
        /// Same resolution order and first-non-null rule as FindTypeInternal.
        /// </summary>
        public string GetRawname(string signature) {
            string rawname = Services.Runtime.GetRawname(signature);
            if(rawname == null) {
                rawname = TypesManager.GetRawname(signature);
            }
            if(_references != null) {
                foreach(IInternalAssembly reference in _references) {
                    if(rawname != null) {
                        return rawname;
                    }
                    rawname = reference.GetRawname(signature);
                }
            }
            return rawname;
        }

        /// <summary>
        /// Handler for TypesManager.TypeInvalidate. Only tracked components react: a type that
        /// still resolves gets a fresh Component, a missing one is removed, and listeners are
        /// notified either way.
        /// </summary>
        private void onTypeInvalidate(string fullname) {
            if(!_components.ContainsKey(fullname)) {
                // not a problem
                return;
            }
            InternalType type = TypesManager.FindType(fullname);
            if(type != null) {
                _components[fullname] = new Component(type);
            }
            else {
                _components.Remove(fullname);
            }
            this.refreshComponents();
        }
    }
}
