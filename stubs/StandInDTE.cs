// Stand-in for Visual Studio: the DTE, its solution, projects, references and events, over a folder on disk.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;
using System.Runtime.InteropServices;
using System.Xml.Linq;
using Castle.DynamicProxy;
using EnvDTE;
using EnvDTE80;
using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.CSharp;
using VSLangProj;

namespace MEFEditor.Stubs
{
    /// <summary>
    /// Opens a folder as the solution of a Visual Studio stand-in.
    /// </summary>
    public static class StandInDTE
    {
        /// <summary>
        /// The solution is the folder; each .csproj in it or its subfolders (bin and obj skipped) is
        /// a project whose items are the .cs files beside it.
        /// </summary>
        public static DTE2 Open(string solutionFolder)
        {
            return new Dte(solutionFolder).Proxy;
        }
    }

    /// <summary>
    /// Makes COM-like objects: a proxy carrying EnvDTE interfaces whose calls go to the members of
    /// the same name on a plain object. A member the plain object lacks throws NotImplementedException.
    /// </summary>
    internal static class Com
    {
        private static readonly ProxyGenerator _generator = new ProxyGenerator();
        private static readonly Dictionary<Tuple<Type, MethodInfo>, MethodInfo> _methods = new Dictionary<Tuple<Type, MethodInfo>, MethodInfo>();

        internal static T Make<T>(object impl, params Type[] more)
        {
            return (T)_generator.CreateInterfaceProxyWithoutTarget(typeof(T), more, new Dispatch(impl));
        }

        internal static object Impl(object proxy)
        {
            var accessor = proxy as IProxyTargetAccessor;
            var dispatch = accessor == null ? null : accessor.GetInterceptors().OfType<Dispatch>().FirstOrDefault();
            return dispatch == null ? null : dispatch.Impl;
        }

        private static MethodInfo find(Type type, MethodInfo called)
        {
            var key = Tuple.Create(type, called);
            MethodInfo method;
            lock (_methods)
            {
                if (!_methods.TryGetValue(key, out method))
                    _methods[key] = method = type.GetMethods(BindingFlags.Public | BindingFlags.Instance)
                        .FirstOrDefault(m => m.Name == called.Name && m.GetParameters().Length == called.GetParameters().Length);
            }
            return method;
        }

        private class Dispatch : IInterceptor
        {
            internal readonly object Impl;

            internal Dispatch(object impl)
            {
                Impl = impl;
            }

            public void Intercept(IInvocation invocation)
            {
                var element = Impl as Element;
                if (element != null && element.Deleted)
                    throw new COMException("The code element has been deleted.", unchecked((int)0x80004005));
                var method = find(Impl.GetType(), invocation.Method);
                if (method == null)
                    throw new NotImplementedException(invocation.Method.DeclaringType.Name + "." + invocation.Method.Name + " is not in the stand-in for Visual Studio");
                try
                {
                    invocation.ReturnValue = method.Invoke(Impl, invocation.Arguments);
                }
                catch (TargetInvocationException e)
                {
                    ExceptionDispatchInfo.Capture(e.InnerException).Throw();
                }
            }
        }
    }

    /// <summary>
    /// A plain list behind CodeElements.
    /// </summary>
    internal class Items
    {
        private readonly IList _items;

        internal Items(IList items)
        {
            _items = items;
        }

        public int Count { get { return _items.Count; } }

        public IEnumerator GetEnumerator()
        {
            return _items.GetEnumerator();
        }
    }

    /// <summary>
    /// The DTE; it also answers as the Solution, its Projects, and the events objects.
    /// </summary>
    internal class Dte
    {
        internal readonly DTE2 Proxy;
        internal readonly List<ProjectModel> ProjectModels = new List<ProjectModel>();
        internal FileModel ActiveFile;
        private readonly Dictionary<string, Element> _external = new Dictionary<string, Element>();
        private readonly object _solution, _projects, _events, _solutionEvents, _textEditorEvents, _codeModelEvents, _undoContext;

        internal Dte(string folder)
        {
            Proxy = Com.Make<DTE2>(this);
            _solution = Com.Make<Solution>(this);
            _projects = Com.Make<Projects>(this);
            _events = Com.Make<Events2>(this);
            _solutionEvents = Com.Make<SolutionEvents>(this);
            _textEditorEvents = Com.Make<TextEditorEvents>(this);
            _codeModelEvents = Com.Make<CodeModelEvents>(this);
            _undoContext = Com.Make<UndoContext>(new Undo());
            Open(folder);
        }

        /// <summary>
        /// Closes the open folder's projects, then opens the folder's as the solution.
        /// </summary>
        public void Open(string folder)
        {
            if (ProjectModels.Count > 0)
                Close(false);
            ProjectModels.AddRange(findProjects(Path.GetFullPath(folder)).OrderBy(p => p, StringComparer.Ordinal)
                .Select(p => new ProjectModel(this, p)));
            foreach (var project in ProjectModels)
                project.Load();
            if (Opened != null)
                Opened();
        }

        /// <summary>
        /// saveFirst is ignored and nothing is saved. Visual Studio saves the solution before
        /// closing when it is true.
        /// </summary>
        public void Close(bool saveFirst)
        {
            ProjectModels.Clear();
            ActiveFile = null;
            if (AfterClosing != null)
                AfterClosing();
        }

        private static IEnumerable<string> findProjects(string folder)
        {
            var name = Path.GetFileName(folder).ToLowerInvariant();
            if (name == "bin" || name == "obj")
                return new string[0];
            return Directory.GetFiles(folder, "*.csproj")
                .Concat(Directory.GetDirectories(folder).SelectMany(findProjects));
        }

        public Solution Solution { get { return (Solution)_solution; } }
        public Projects Projects { get { return (Projects)_projects; } }
        public Events Events { get { return (Events)_events; } }
        public SolutionEvents SolutionEvents { get { return (SolutionEvents)_solutionEvents; } }
        public UndoContext UndoContext { get { return (UndoContext)_undoContext; } }
        public Document ActiveDocument { get { return ActiveFile == null ? null : ActiveFile.DocumentProxy; } }

        public IEnumerator GetEnumerator() { return ProjectModels.Select(p => p.Proxy).GetEnumerator(); }

        /// <summary>
        /// A 1-based index.
        /// </summary>
        public Project Item(object index) { return ProjectModels[(int)index - 1].Proxy; }

        /// <summary>
        /// The filter is ignored, so LineChanged fires for edits in every file. In Visual Studio a
        /// TextDocument filter limits the events to that document.
        /// </summary>
        public TextEditorEvents get_TextEditorEvents(TextDocument filter) { return (TextEditorEvents)_textEditorEvents; }
        public CodeModelEvents get_CodeModelEvents(CodeElement reserved) { return (CodeModelEvents)_codeModelEvents; }

        public event _dispTextEditorEvents_LineChangedEventHandler LineChanged;
        public event _dispCodeModelEvents_ElementAddedEventHandler ElementAdded;
        public event _dispCodeModelEvents_ElementChangedEventHandler ElementChanged;
        public event _dispCodeModelEvents_ElementDeletedEventHandler ElementDeleted;
        public event _dispSolutionEvents_OpenedEventHandler Opened;
        public event _dispSolutionEvents_AfterClosingEventHandler AfterClosing;

        /// <summary>
        /// A type outside the solution, as it appears among Bases.
        /// </summary>
        internal Element External(ITypeSymbol type)
        {
            var kind = type.TypeKind == TypeKind.Interface ? vsCMElement.vsCMElementInterface : vsCMElement.vsCMElementClass;
            var fullName = Element.TypeName(type);
            Element element;
            if (!_external.TryGetValue(kind + fullName, out element))
                _external[kind + fullName] = element = new Element(this, kind, type.Name, fullName);
            return element;
        }

        /// <summary>
        /// After an edit of a file: every compilation is rebuilt, the file's code model re-read,
        /// then LineChanged and the code model events are raised.
        /// </summary>
        internal void Edited(FileModel file, int start, int end, bool multiLine)
        {
            ActiveFile = file;
            file.Caret = start;
            foreach (var project in ProjectModels)
                project.Invalidate();
            var changes = file.Reparse();
            if (LineChanged != null)
                LineChanged(file.Point(start), file.Point(end), multiLine ? (int)vsTextChanged.vsTextChangedMultiLine : 0);
            foreach (var change in changes)
            {
                var element = (CodeElement)change.Element.Proxy;
                if (change.Deleted && ElementDeleted != null)
                    ElementDeleted(change.Element.ParentObject, element);
                else if (change.Added && ElementAdded != null)
                    ElementAdded(element);
                else if (!change.Deleted && !change.Added && ElementChanged != null)
                    ElementChanged(element, change.Kind);
            }
        }

        private class Undo
        {
            public bool IsOpen { get; private set; }

            public void Open(string name, bool strict)
            {
                if (IsOpen)
                    throw new COMException("An undo context is already open.");
                IsOpen = true;
            }

            public void Close()
            {
                IsOpen = false;
            }
        }
    }

    /// <summary>
    /// A .csproj; it also answers as its ProjectItems.
    /// </summary>
    internal class ProjectModel
    {
        internal readonly Dte Dte;
        internal readonly Project Proxy;
        internal readonly List<FileModel> Files = new List<FileModel>();
        private readonly string _path;
        private readonly XElement[] _xml;
        private readonly object _items, _vsProject, _configuration;
        private static readonly Dictionary<string, MetadataReference> _metadata = new Dictionary<string, MetadataReference>();
        private CSharpCompilation _compilation;
        private bool _compiling;

        internal ProjectModel(Dte dte, string path)
        {
            Dte = dte;
            _path = path;
            _xml = XDocument.Load(path).Descendants().ToArray();
            Proxy = Com.Make<Project>(this);
            _items = Com.Make<ProjectItems>(this);
            _vsProject = Com.Make<VSProject>(new VsProject(this));
            _configuration = Com.Make<ConfigurationManager>(new Settings(property("OutputPath") ?? "bin\\Debug\\"));
        }

        internal void Load()
        {
            foreach (var file in sources(Path.GetDirectoryName(_path), true).OrderBy(f => f, StringComparer.Ordinal))
                Files.Add(new FileModel(this, file));
        }

        private static IEnumerable<string> sources(string folder, bool top)
        {
            var name = Path.GetFileName(folder).ToLowerInvariant();
            if (!top && (name == "bin" || name == "obj" || Directory.GetFiles(folder, "*.csproj").Length > 0))
                return new string[0];
            return Directory.GetFiles(folder, "*.cs")
                .Concat(Directory.GetDirectories(folder).SelectMany(f => sources(f, false)));
        }

        private string property(string name)
        {
            // The Debug configuration's value, or an unconditioned one.
            var values = _xml.Where(e => e.Name.LocalName == name).ToArray();
            // The Debug value always wins, whatever configuration Visual Studio would have active.
            var debug = values.FirstOrDefault(e => ((string)e.Parent.Attribute("Condition") ?? "").Contains("Debug"));
            var value = debug ?? values.FirstOrDefault(e => e.Parent.Attribute("Condition") == null);
            return value == null ? null : value.Value.Trim();
        }

        private string resolve(string relative)
        {
            return Path.GetFullPath(Path.Combine(Path.GetDirectoryName(_path), relative.Replace('\\', Path.DirectorySeparatorChar)));
        }

        internal string OutputAssembly
        {
            get
            {
                var output = property("OutputPath") ?? "bin\\Debug\\";
                return Path.Combine(resolve(output), (property("AssemblyName") ?? Name) + ".dll");
            }
        }

        public string Name { get { return Path.GetFileNameWithoutExtension(_path); } }
        public string FullName { get { return _path; } }
        public ProjectItems ProjectItems { get { return (ProjectItems)_items; } }
        public object Object { get { return _vsProject; } }
        public ConfigurationManager ConfigurationManager { get { return (ConfigurationManager)_configuration; } }

        public IEnumerator GetEnumerator() { return Files.Select(f => f.ItemProxy).GetEnumerator(); }

        internal void Invalidate()
        {
            _compilation = null;
            foreach (var file in Files)
                file.ResetModel();
        }

        /// <summary>
        /// The project's files compiled against the framework, the .csproj references and the
        /// referenced projects of the solution.
        /// </summary>
        internal CSharpCompilation Compilation
        {
            get
            {
                if (_compilation != null || _compiling)
                    return _compilation;
                _compiling = true;
                var framework = Path.GetDirectoryName(typeof(object).Assembly.Location);
                var paths = new[] { "mscorlib", "System", "System.Core", "System.ComponentModel.Composition", "Facades/netstandard", "Facades/System.Runtime" }
                    .Select(n => Path.Combine(framework, n + ".dll"))
                    .Concat(References.Where(r => r.Source == null).Select(r => r.Path))
                    .Where(File.Exists).Distinct();
                var references = paths.Select(metadata).ToList();
                foreach (var reference in References.Where(r => r.Source != null && r.Source.Compilation != null))
                    references.Add(reference.Source.Compilation.ToMetadataReference());
                _compilation = CSharpCompilation.Create(Name, Files.Select(f => f.Tree), references,
                    new CSharpCompilationOptions(OutputKind.DynamicallyLinkedLibrary));
                _compiling = false;
                return _compilation;
            }
        }

        private static MetadataReference metadata(string path)
        {
            MetadataReference reference;
            lock (_metadata)
                if (!_metadata.TryGetValue(path, out reference))
                    _metadata[path] = reference = MetadataReference.CreateFromFile(path);
            return reference;
        }

        /// <summary>
        /// Reference (by HintPath, else from the framework folder) and ProjectReference items.
        /// </summary>
        internal IEnumerable<Ref> References
        {
            get
            {
                var framework = Path.GetDirectoryName(typeof(object).Assembly.Location);
                foreach (var e in _xml.Where(e => e.Name.LocalName == "Reference"))
                {
                    var name = ((string)e.Attribute("Include") ?? "").Split(',')[0].Trim();
                    var hint = e.Elements().FirstOrDefault(h => h.Name.LocalName == "HintPath");
                    var path = hint != null ? resolve(hint.Value.Trim())
                        : new[] { name + ".dll", "Facades/" + name + ".dll" }.Select(n => Path.Combine(framework, n)).FirstOrDefault(File.Exists);
                    yield return new Ref(name, path ?? "", null);
                }
                foreach (var e in _xml.Where(e => e.Name.LocalName == "ProjectReference"))
                {
                    var path = resolve((string)e.Attribute("Include") ?? "");
                    var source = Dte.ProjectModels.FirstOrDefault(p => p._path == path);
                    yield return new Ref(source != null ? source.Name : Path.GetFileNameWithoutExtension(path),
                        source != null ? source.OutputAssembly : "", source);
                }
            }
        }

        /// <summary>
        /// A reference of the project's VSProject.
        /// </summary>
        internal class Ref
        {
            internal readonly ProjectModel Source;

            internal Ref(string name, string path, ProjectModel source)
            {
                Name = name;
                Path = path;
                Source = source;
            }

            public string Name { get; private set; }
            public string Path { get; private set; }
            public Project SourceProject { get { return Source == null ? null : Source.Proxy; } }
        }

        /// <summary>
        /// The VSProject, which also answers as its References.
        /// </summary>
        private class VsProject
        {
            private readonly ProjectModel _project;
            private readonly object _references;

            internal VsProject(ProjectModel project)
            {
                _project = project;
                _references = Com.Make<References>(this);
            }

            private List<object> all
            {
                get { return _project.References.Select(r => (object)Com.Make<Reference>(r)).ToList(); }
            }

            public References References { get { return (References)_references; } }
            public IEnumerator GetEnumerator() { return all.GetEnumerator(); }
        }

        /// <summary>
        /// The ConfigurationManager; it also answers as the active Configuration, its Properties and
        /// their OutputPath Property.
        /// </summary>
        private class Settings
        {
            private readonly object _configuration, _properties, _outputPath;

            internal Settings(string outputPath)
            {
                _configuration = Com.Make<Configuration>(this);
                _properties = Com.Make<Properties>(this);
                _outputPath = Com.Make<Property>(this);
                Value = outputPath.Replace('\\', Path.DirectorySeparatorChar);
            }

            public Configuration ActiveConfiguration { get { return (Configuration)_configuration; } }
            public Properties Properties { get { return (Properties)_properties; } }
            public object Value { get; private set; }

            public Property Item(object index)
            {
                if ("OutputPath".Equals(index))
                    return (Property)_outputPath;
                // Only OutputPath is answered. Visual Studio's configuration Properties also hold
                // many other entries.
                throw new ArgumentException("The stand-in for Visual Studio has no property " + index);
            }
        }
    }
}
