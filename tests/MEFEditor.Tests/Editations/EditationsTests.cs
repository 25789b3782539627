using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using EnvDTE;
using Constants = MEFEditor.ExtensionPoints.Constants;
using MEFEditor.ExtensionPoints;
using MEFEditor.Globals.ChangesHandling;
using MEFEditor.Globals.ComponentModel;
using MEFEditor.Globals.Editations;
using MEFEditor.Tests.Globals;
using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.CSharp;
using Xunit;

namespace MEFEditor.Tests.Editations
{
    /// <summary>
    /// Editations write the user's code through the stand-in, and the changed code runs again.
    /// Prompts (InputBox) can't run here, so the tests take over where the prompt's answer is used.
    /// </summary>
    [Collection("Globals")]
    public class EditationsTests
    {
        /// <summary>
        /// Each composition point in Host sets up one test. Apart builds its Part in another
        /// method. Filled composes only through Filler, so editing Filler must reach it.
        /// </summary>
        const string App = @"
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using MEFEditor;
namespace Edit
{
    public class Other { }
    [Export]
    public class Part
    {
        public string Name;
        public Part() { }
        public Part(Other other) { }
    }
    public class Filler
    {
        public void Fill(CompositionContainer container)
        {
            container.ComposeParts(new Part());
        }
    }
    public class Host
    {
        [CompositionPoint]
        public void Remove()
        {
            var container = new CompositionContainer(new AggregateCatalog());
            var part = new Part(new Other());
            container.ComposeParts(part);
            part = new Part();
            container.ComposeParts(part);
        }
        [CompositionPoint]
        public void Move()
        {
            var container = new CompositionContainer(new AggregateCatalog(new TypeCatalog(typeof(Part)), new TypeCatalog(typeof(Other))));
            var part = new Part();
            var other = new Part();
            container.ComposeParts(part, other);
            var added = new Part();
            added.Name = ""added"";
        }
        [CompositionPoint]
        public void Apart()
        {
            var container = new CompositionContainer(new AggregateCatalog());
            Create();
        }
        public void Create()
        {
            var part = new Part();
        }
        [CompositionPoint]
        public void Menu()
        {
            var container = new CompositionContainer(new AggregateCatalog());
        }
        [CompositionPoint]
        public void Folder()
        {
            var container = new CompositionContainer(new DirectoryCatalog(""Plugins""));
        }
        [CompositionPoint]
        public void Watched()
        {
            var container = new CompositionContainer(new DirectoryCatalog(""Plugins""));
        }
        [CompositionPoint]
        public void Filled()
        {
            var container = new CompositionContainer(new AggregateCatalog());
            var filler = new Filler();
            filler.Fill(container);
        }
    }
}";

        /// <summary>
        /// Both fields are overwritten by every call to point, so they always describe the last
        /// project opened.
        /// </summary>
        static DTE _dte;
        static string _file;

        static ICompositionPointHandler point(string method)
        {
            _dte = (DTE)GlobalsSetup.Open("Edit", App);
            var project = Path.GetDirectoryName(_dte.Solution.Projects.Item(1).FullName);
            _file = Path.Combine(project, "Program.cs");
            // These folders are created under bin/Debug. Plugins serves
            // DirectoryCatalog("Plugins"), and Extensions is the target of the rewritten path.
            Directory.CreateDirectory(Path.Combine(project, "bin", "Debug", "Plugins"));
            Directory.CreateDirectory(Path.Combine(project, "bin", "Debug", "Extensions"));
            // Point names are "Edit.Edit.Host.<method>()". Single throws unless exactly one
            // matches.
            return ComponentProvider.CompositionPoints.Single(p => p.Name == "Edit.Edit.Host." + method + "()");
        }

        static IExecutionData run(string method)
        {
            var data = point(method).Execute();
            Assert.Null(data.Error);
            return data;
        }

        static IInstance[] of(IExecutionData data, string type)
        {
            // Matching is by full name string, because the analysed types are not loaded into the
            // test.
            return data.ExploredInstances.Where(i => i.Type.FullName == type).ToArray();
        }

        static IInstance container(IExecutionData data)
        {
            return of(data, typeof(System.ComponentModel.Composition.Hosting.CompositionContainer).FullName).Single();
        }

        static List<IInstance> children(IInstance instance)
        {
            return (List<IInstance>)instance.GetData(Constants.DataField_Children);
        }

        /// <summary>
        /// As the workspace applies an editation.
        /// </summary>
        static void apply(IEditTransformation transformation)
        {
            // Writes reach the file only at the flush, and code() reads the file, so without it
            // the old text would be compared.
            transformation.Apply();
            MEFEditor.Globals.Services.FlushLanguages();
        }

        static object field(object owner, string name)
        {
            // GetField returns null for an unknown name, so renaming the private field makes this
            // throw NullReferenceException.
            return owner.GetType().GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(owner);
        }

        static string code(string method)
        {
            var text = File.ReadAllText(_file);
            var start = text.IndexOf("void " + method + "()");
            // The text is cut at the first '}' after the signature, so it only covers bodies
            // without inner blocks. Every whitespace run, line breaks included, becomes one space.
            return string.Join(" ", text.Substring(start, text.IndexOf('}', start) - start).Split(new[] { ' ', '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries));
        }

        [Fact]
        public void RemovingAnInstanceRemovesWhatOnlyServesIt()
        {
            var data = run("Remove");
            // Ordered by source offset, the first Part is the one built with new Other().
            var first = of(data, "Edit.Part").OrderBy(p => p.Editations.CreationPosition.Offset).First();
            var states = new List<string>();
            // This records IsLocked when Locked fires, and records that ComponentsFinished fired.
            Action locked = () => states.Add("locked " + VSEventManager.IsLocked), finished = () => states.Add("finished");
            VSEventManager.Locked += locked;
            VSEventManager.ComponentsFinished += finished;

            apply(first.Editations.GetEditations().Single(e => e.MenuEntry == "Remove").MakeTransformation(StandardTransformations.Identity));
            VSEventManager.Flush();
            VSEventManager.Locked -= locked;
            VSEventManager.ComponentsFinished -= finished;

            // The removed construction keeps its argument as the statement "new Other();". "Part
            // part;" stays because the later assignment still uses it, and only the first
            // ComposeParts goes.
            Assert.Equal("void Remove() { var container = new CompositionContainer(new AggregateCatalog()); new Other(); Part part; part = new Part(); container.ComposeParts(part);", code("Remove"));
            Assert.Equal(new[] { "locked True", "finished" }, states);
            Assert.True(VSEventManager.IsSolutionLoaded);
            Assert.Single(of(run("Remove"), "Edit.Part"));
        }

        [Fact]
        public void ExcludedChildLeavesAndAcceptedInstanceJoinsAfterItsLastChange()
        {
            var data = run("Move");
            var catalog = of(data, typeof(System.ComponentModel.Composition.Hosting.AggregateCatalog).FullName).Single();
            // Child 0 is the first constructor argument, TypeCatalog(typeof(Part)), so only the
            // Other catalog remains.
            apply(catalog.Editations.ExcludeChild(children(catalog)[0], StandardTransformations.Identity));
            Assert.Contains("new CompositionContainer(new AggregateCatalog(new TypeCatalog(typeof(Other))));", code("Move"));

            data = run("Move");
            // Child 1 is part: after the exclusion, only other is left in the ComposeParts call.
            apply(container(data).Editations.ExcludeChild(children(container(data))[1], StandardTransformations.Identity));
            Assert.Contains("container.ComposeParts(other);", code("Move"));

            data = run("Move");
            var added = of(data, "Edit.Part").OrderBy(p => p.Editations.CreationPosition.Offset).Last();
            apply(container(data).Editations.Accept(added, StandardTransformations.Identity));

            // The call lands after added.Name is set, which is the last statement touching added,
            // not right after its creation.
            Assert.EndsWith("added.Name = \"added\"; container.ComposeParts(added);", code("Move"));
            Assert.Equal(3, children(container(run("Move"))).Count);
        }

        [Fact]
        public void AcceptWithoutCommonScopeChangesNothing()
        {
            var data = run("Apart");
            var before = File.ReadAllText(_file);

            // The Part is created in Create and the container in Apart, so no one method sees
            // both. Accept returns null and writes nothing.
            Assert.Null(container(data).Editations.Accept(of(data, "Edit.Part").Single(), StandardTransformations.Identity));
            MEFEditor.Globals.Services.FlushLanguages();
            Assert.Equal(before, File.ReadAllText(_file));
        }

        [Fact]
        public void WritingIntoARemovedMethodFailsAndIsDropped()
        {
            var position = of(run("Apart"), "Edit.Part").Single().Editations.CreationPosition;
            // The write stays pending while Create is deleted. The first flush fails and drops it,
            // so the second flush has nothing left and succeeds.
            position.Language.Write("new Other();\n", position, 0);
            var create = (CodeFunction)position.Source;
            create.GetStartPoint(vsCMPart.vsCMPartWholeWithAttributes).CreateEditPoint().ReplaceText(create.GetEndPoint(vsCMPart.vsCMPartWholeWithAttributes), "", 0);

            Assert.False(position.Language.Flush());
            Assert.True(position.Language.Flush());
        }

        [Fact]
        public void WrittenArgumentChangesTheCatalogFolder()
        {
            var catalog = children(container(run("Folder"))).Single();
            var edit = catalog.Editations.GetEditations().Single(e => e.MenuEntry == "Source path");
            // Using the editation's writer directly skips the prompt that would ask for the path.
            var writer = (IWriter)field(edit, "_writer");

            // StringLiteral produces a verbatim string, so the code gains @"Extensions".
            apply(writer.Write(writer.Language.StringLiteral("Extensions"), StandardTransformations.Identity));

            Assert.Contains("new DirectoryCatalog(@\"Extensions\")", code("Folder"));
            Assert.Equal("Extensions", children(container(run("Folder"))).Single().GetData(Constants.DataField_Path));
        }

        [Fact]
        public void MenuCreatesObjectsAtTheMethodStart()
        {
            var method = run("Menu").EntryMethod;
            Assert.Contains("CompositionBatch", StaticEditations.GetMainMenuEditations(method).Select(e => e.MenuEntry));
            var component = StaticEditations.GetAddComponentEditations(method).Single(e => e.MenuEntry == "Edit.Part");

            // What CreateObjectTransformation.Apply does with the name the prompt gives.
            var transformation = component.MakeTransformation(StandardTransformations.Identity);
            var start = (IPosition)field(transformation, "_start");
            var lang = start.Language;
            // Null arguments give a parameterless construction, and the name "made" replaces the
            // prompt's answer.
            lang.Write(lang.Line(lang.CreateObject("made", (IType)field(transformation, "_createdType"), null, (IContext)field(transformation, "_context"))), start, 0);
            MEFEditor.Globals.Services.FlushLanguages();

            // The new line goes first in the body, before the container is created.
            Assert.StartsWith("void Menu() {var made = new Part(); var container", code("Menu"));
            Assert.Single(of(run("Menu"), "Edit.Part"));
        }

        [Fact]
        public void EditingOrRemovingAMethodInvalidatesThePointsThatRunIt()
        {
            var filled = point("Filled");
            var alone = point("Apart");
            Assert.Null(filled.Execute().Error);
            alone.Execute();
            var changed = new List<string>();
            filled.Change += () => changed.Add("Filled");
            alone.Change += () => changed.Add("Apart");

            var file = _dte.Solution.Projects.Item(1).ProjectItems.Cast<ProjectItem>().Single().FileCodeModel;
            var filler = file.CodeElements.OfType<CodeNamespace>().Single().Members.OfType<CodeClass>().Single(c => c.Name == "Filler");
            var body = filler.Members.OfType<CodeFunction>().Single().GetStartPoint(vsCMPart.vsCMPartBody).CreateEditPoint();
            // Start and end are the same point, so nothing is replaced and the line is inserted at
            // the body start. Apart never calls Fill, so only Filled is told.
            body.ReplaceText(body, "container.ComposeParts(new Part());\n", 0);

            Assert.Equal(new[] { "Filled" }, changed);
            Assert.Equal(3, children(container(filled.Execute())).Count);

            var fill = filler.Members.OfType<CodeFunction>().Single();
            var whole = fill.GetStartPoint(vsCMPart.vsCMPartWholeWithAttributes).CreateEditPoint();
            // Deleting Fill invalidates Filled again, and its next run fails because Fill no
            // longer exists.
            whole.ReplaceText(fill.GetEndPoint(vsCMPart.vsCMPartWholeWithAttributes), "", 0);
            Assert.Equal(new[] { "Filled", "Filled" }, changed);
            Assert.NotNull(filled.Execute().Error);
        }

        [Fact]
        public void ChangedFolderInvalidatesItsDirectoryCatalog()
        {
            var folder = point("Watched");
            Assert.Empty(children(children(container(folder.Execute())).Single()));
            var changed = new ManualResetEventSlim();
            folder.Change += changed.Set;

            var plugins = Path.Combine(Path.GetDirectoryName(_file), "bin", "Debug", "Plugins");
            // The dll is emitted elsewhere and then moved in, so the watched folder never holds a
            // half-written file.
            var temp = Path.GetTempFileName();
            var compilation = CSharpCompilation.Create("EditPlugin", new[] { CSharpSyntaxTree.ParseText("[System.ComponentModel.Composition.Export] public class EditPlugin { }") },
                new[] { typeof(object), typeof(ExportAttribute) }.Select(t => MetadataReference.CreateFromFile(t.Assembly.Location)),
                new CSharpCompilationOptions(OutputKind.DynamicallyLinkedLibrary));
            Assert.True(compilation.Emit(temp).Success);
            File.Move(temp, Path.Combine(plugins, "EditPlugin.dll"));

            // Change is raised by the folder watch, not by this thread, so the test waits up to 10
            // seconds.
            Assert.True(changed.Wait(10000));
            Assert.Single(children(children(container(folder.Execute())).Single()));
        }
    }
}
