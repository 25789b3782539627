using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.IO;
using System.Linq;
using EnvDTE;
using EnvDTE80;
using MEFEditor.ExtensionPoints;
using MEFEditor.Globals.ChangesHandling;
using MEFEditor.Globals.ComponentModel;
using MEFEditor.Globals.Drawing;
using MEFEditor.Globals.ObjectModel;
using MEFEditor.Globals.ObjectModel.Executing;
using MEFEditor.Globals.TypeSystem;
using MEFEditor.Globals.TypeSystem.Internals;

namespace MEFEditor.Globals
{
    /// <summary>
    /// Starts the editor: composes the extensions, builds the runtime and loads the solution.
    /// </summary>
    public static class Services
    {
        /// <summary>
        /// Parts of the extensions, filled by MEF.
        /// </summary>
        class Extensions
        {
            [ImportMany]
            public ITypeDefinition[] TypeDefinitions = null;
            [ImportMany]
            public IParser[] Parsers = null;
            [ImportMany]
            public IInterpreter[] Interpreters = null;
            [ImportMany]
            public ILanguageDefinition[] Languages = null;
            [ImportMany]
            public IDrawingDefinition[] DrawingDefinitions = null;
        }

        static CompositionBatch _exported = new CompositionBatch();
        static CompositionContainer _container;
        static Extensions _extensions = new Extensions();
        static Dictionary<UsrProject, Component[]> _projectComponents = new Dictionary<UsrProject, Component[]>();
        static SolutionEvents _solutionEvents;
        static _dispSolutionEvents_OpenedEventHandler _solutionOpened;

        static Services()
        {
            Runtime = new Runtime();
        }

        /// <summary>
        /// Assembly with the type definitions of the extensions.
        /// </summary>
        internal static Runtime Runtime { get; private set; }

        /// <summary>
        /// Why the editor stopped working, or null.
        /// </summary>
        public static ILogEntry TerminationError { get; private set; }

        /// <summary>
        /// Hands a part to the composition made by Start, so it has to be called before Start.
        /// </summary>
        public static void Export(object part)
        {
            _exported.AddPart(part);
        }

        /// <summary>
        /// Composes the exported parts with the parts of the assemblies in extensionsFolder (which may
        /// be missing) and registers them.
        /// </summary>
        public static void Start(string extensionsFolder)
        {
            try
            {
                var catalog = new AggregateCatalog();
                if (Directory.Exists(extensionsFolder))
                    catalog.Catalogs.Add(new DirectoryCatalog(extensionsFolder));
                _container = new CompositionContainer(catalog);
                _exported.AddPart(_extensions);
                _container.Compose(_exported);

                foreach (var definition in _extensions.TypeDefinitions)
                    Runtime.AddDefinition(definition);
                foreach (var parser in _extensions.Parsers)
                    ObjectModelManager.RegisterParser(parser);
                foreach (var interpreter in _extensions.Interpreters)
                    ObjectModelManager.RegisterInterpreter(interpreter);
                foreach (var language in _extensions.Languages)
                    ObjectModelManager.RegisterLanguage(language);
                foreach (var drawing in _extensions.DrawingDefinitions)
                    DrawingDefinitionsProvider.AddDefinition(drawing);

                if (!Runtime.CheckNonGenericTypes())
                    terminate("Some type definitions of the runtime cannot be loaded", null);
            }
            catch (Exception ex)
            {
                terminate("Extensions cannot be started", ex);
            }
        }

        /// <summary>
        /// Loads every project of the solution and follows the solutions opened and closed later;
        /// it can be called again with the same or another DTE.
        /// </summary>
        public static void SetDTE(DTE2 dte)
        {
            try
            {
                SourceCodeEnvironment.SetDTE(dte);
                ElementEventManager.SetDTE(dte);
                if (_solutionEvents != null)
                {
                    _solutionEvents.Opened -= _solutionOpened;
                    _solutionEvents.AfterClosing -= solutionClosed;
                }
                // The events object is kept, so that its handlers stay registered.
                _solutionEvents = dte.Events.SolutionEvents;
                _solutionOpened = () => loadSolution(dte);
                _solutionEvents.Opened += _solutionOpened;
                _solutionEvents.AfterClosing += solutionClosed;
            }
            catch (Exception ex)
            {
                terminate("Solution cannot be loaded", ex);
                return;
            }
            loadSolution(dte);
        }

        static void loadSolution(DTE2 dte)
        {
            try
            {
                VSEventManager.Proceeding(true);
                var assemblies = new List<UsrProject>();
                foreach (Project project in dte.Solution.Projects)
                    assemblies.Add(AssemblyLoader.LoadAssembly(project));
                VSEventManager.Proceeding(false);
                foreach (var assembly in assemblies)
                {
                    if (!_projectComponents.ContainsKey(assembly))
                    {
                        _projectComponents[assembly] = new Component[0];
                        assembly.ComponentsChange += () => componentsChange(assembly);
                    }
                    componentsChange(assembly);
                }
                VSEventManager.SolutionLoaded(true);
            }
            catch (Exception ex)
            {
                terminate("Solution cannot be loaded", ex);
            }
        }

        /// <summary>
        /// The closed solution's components and composition points leave the ComponentProvider.
        /// </summary>
        static void solutionClosed()
        {
            foreach (InternalType type in ComponentProvider.Components ?? new IType[0])
                ComponentProvider.UnregisterComponent(type);
            ComponentProvider.CompositionPointsChange(_projectComponents.Values.SelectMany(c => c).SelectMany(c => c.Handlers).ToArray());
            _projectComponents.Clear();
            VSEventManager.SolutionLoaded(false);
        }

        /// <summary>
        /// Calls Flush on every language definition; the workspace is locked meanwhile.
        /// </summary>
        public static void FlushLanguages()
        {
            VSEventManager.Lock(true);
            try
            {
                foreach (var language in _extensions.Languages ?? new ILanguageDefinition[0])
                    language.Flush();
            }
            finally
            {
                VSEventManager.Lock(false);
            }
        }

        /// <summary>
        /// Components of the project and of its references go to the ComponentProvider, and the
        /// project's components and composition points replace the ones registered before.
        /// </summary>
        static void componentsChange(UsrProject project)
        {
            var old = _projectComponents[project];
            _projectComponents[project] = project.Components;
            foreach (var component in old)
                ComponentProvider.UnregisterComponent(component.Type);
            var components = (project.References ?? new IAssembly[0]).SelectMany(r => r.Components).Concat(project.Components.Select(c => c.Type));
            foreach (InternalType type in components)
                ComponentProvider.RegisterComponent(type);

            // Points present before and now are toggled twice, so they stay.
            var affected = old.Concat(project.Components).SelectMany(c => c.Handlers);
            ComponentProvider.CompositionPointsChange(affected);
        }

        static void terminate(string message, Exception ex)
        {
            TerminationError = new ErrorEntry(message, ex == null ? null : ex.ToString(), null);
            Log.Error("{0}: {1}", message, ex == null ? "" : ex.Message);
            VSEventManager.Flush();
        }
    }
}
