/*
 * Checks how composition is analysed, using a small MEF application compiled into a test project
 * and a plugin assembly built into that project's bin/Debug/Plugins folder. The execute helper
 * opens the project, runs one composition point by name, and returns its execution data. root,
 * children and imports then reduce the resulting container instance's data fields to strings so
 * they can be compared with expected arrays. execute also sets the static _project, which the
 * Accept test reads later to find Program.cs, so execute must run before that read.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.IO;
using System.Linq;
using MEFEditor.ExtensionPoints;
using MEFEditor.Globals.ComponentModel;
using MEFEditor.Tests.Globals;
using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.CSharp;
using Xunit;

namespace MEFEditor.Tests.ObjectModel
{
    /// <summary>
    /// The MEF definitions of the extensions folder, run by composition points through the stand-in.
    /// </summary>
    [Collection("Globals")]
    public class CompositionTests
    {
        /// <summary>
        /// Consumer's three imports each reach a different outcome: Plugin is matched from the
        /// directory catalog, Missing has no exporter, and Twice has two exporters, First and
        /// Second. Batch adds consumer and first, then removes first in a second batch.
        /// </summary>
        const string App = @"
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using MEFEditor;
namespace Mef
{
    [Export]
    public class Consumer
    {
        [Import(""Plugin"")] public object Plugin;
        [Import(""Missing"")] public object Missing;
        [Import(""Twice"")] public object Twice;
    }
    [Export(""Twice"")] public class First { }
    [Export(""Twice"")] public class Second { }
    public class Host
    {
        [CompositionPoint]
        public void Compose()
        {
            var catalog = new AggregateCatalog();
            catalog.Catalogs.Add(new TypeCatalog(typeof(Consumer), typeof(First), typeof(Second)));
            catalog.Catalogs.Add(new DirectoryCatalog(""Plugins""));
            var container = new CompositionContainer(catalog);
        }
        [CompositionPoint]
        public void Accept()
        {
            var container = new CompositionContainer(new AggregateCatalog());
            var part = new First();
            var other = new Second();
        }
        [CompositionPoint]
        public void Batch()
        {
            var container = new CompositionContainer();
            var consumer = new Consumer();
            var first = new First();
            var add = new CompositionBatch();
            add.AddPart(consumer);
            add.AddPart(first);
            container.Compose(add);
            var remove = new CompositionBatch();
            remove.RemovePart(first);
            container.Compose(remove);
        }
    }
}";

        /// <summary>
        /// Compiled to Plugin.dll; the contract name of its one export matches Consumer's "Plugin"
        /// import.
        /// </summary>
        const string Plugin = @"
using System.ComponentModel.Composition;
namespace Plugins { [Export(""Plugin"")] public class Plugin { } }";

        /// <summary>
        /// Overwritten by each execute call and holds the directory of the opened project.
        /// </summary>
        static string _project;

        static IExecutionData execute(string method)
        {
            _project = Path.GetDirectoryName(GlobalsSetup.Open("Mef", App).Solution.Projects.Item(1).FullName);
            var plugins = Path.Combine(_project, "bin", "Debug", "Plugins");
            // The plugin is compiled only when the folder is missing, so a folder left by an
            // earlier run keeps whatever dll it already holds.
            if (!Directory.Exists(plugins))
            {
                Directory.CreateDirectory(plugins);
                // References the assemblies that define object and ExportAttribute, which is all
                // the plugin source needs to compile.
                var compilation = CSharpCompilation.Create("Plugin", new[] { CSharpSyntaxTree.ParseText(Plugin) },
                    new[] { typeof(object), typeof(ExportAttribute) }.Select(t => MetadataReference.CreateFromFile(t.Assembly.Location)),
                    new CSharpCompilationOptions(OutputKind.DynamicallyLinkedLibrary));
                Assert.True(compilation.Emit(Path.Combine(plugins, "Plugin.dll")).Success);
            }
            // A composition point's name joins project, namespace, type and method; with project
            // Mef and namespace Mef, Compose becomes "Mef.Mef.Host.Compose()". Single throws
            // unless exactly one point matches.
            var data = ComponentProvider.CompositionPoints.Single(p => p.Name == "Mef.Mef.Host." + method + "()").Execute();
            Assert.Null(data.Error);
            return data;
        }

        static IInstance root(IExecutionData data, Type type)
        {
            // Matches on the full type name string and requires exactly one top-level instance of
            // that type.
            return data.WithoutParentInstances.Single(i => i.Type.FullName == type.FullName);
        }

        static string[] children(IInstance instance)
        {
            return ((List<IInstance>)instance.GetData(Constants.DataField_Children)).Select(c => c.Type.FullName).ToArray();
        }

        static string[] imports(IInstance container, string key)
        {
            // Each entry pairs an importing instance with one of its imports; an instance with ID
            // consumer and contract Missing gives "consumer.Missing".
            return ((Tuple<IInstance, IImport>[])container.GetData(key)).Select(i => i.Item1.ID + "." + i.Item2.Contract).ToArray();
        }

        [Fact]
        public void ContainerOverCatalogsJoinsExportsToImportsAndReportsTheRest()
        {
            var container = root(execute("Compose"), typeof(System.ComponentModel.Composition.Hosting.CompositionContainer));

            // The container has one child, the aggregate catalog, whose children are the type
            // catalog and then the directory catalog, in the order they were added.
            var aggregate = ((List<IInstance>)container.GetData(Constants.DataField_Children)).Single();
            var catalogs = (List<IInstance>)aggregate.GetData(Constants.DataField_Children);
            Assert.Equal(new[] { "Mef.Consumer", "Mef.First", "Mef.Second" }, children(catalogs[0]));
            Assert.Equal(new[] { "Plugins.Plugin" }, children(catalogs[1]));

            // Each tuple holds the exporting instance, its export, the importing instance and its
            // import, formatted as "exporter type>importer ID.contract".
            var joins = ((Tuple<IInstance, IExport, IInstance, IImport>[])container.GetData(Constants.DataField_Joins))
                .Select(j => j.Item1.Type.FullName + ">" + j.Item3.ID + "." + j.Item4.Contract);
            // Sorted ordinally because join order is not asserted; Twice gets one join per
            // exporter while also being reported as ambiguous below.
            Assert.Equal(new[] { "Mef.First>consumer.Twice", "Mef.Second>consumer.Twice", "Plugins.Plugin>consumer.Plugin" }, joins.OrderBy(j => j, StringComparer.Ordinal));
            Assert.Equal(new[] { "consumer.Missing" }, imports(container, Constants.DataField_UnsatisfiedImports));
            Assert.Equal(new[] { "consumer.Twice" }, imports(container, Constants.DataField_AmbiguousImports));
        }

        [Fact]
        public void ABatchRemovesAPartAddedByAnEarlierBatch()
        {
            var container = root(execute("Batch"), typeof(System.ComponentModel.Composition.Hosting.CompositionContainer));

            // Once the second batch removes first, no export remains to join. Contains is used
            // because the container has no catalog, so Plugin and Missing are unsatisfied as well.
            Assert.Empty((Array)container.GetData(Constants.DataField_Joins));
            Assert.Contains("consumer.Twice", imports(container, Constants.DataField_UnsatisfiedImports));
        }

        [Fact]
        public void AcceptingAPartWritesComposeParts()
        {
            var data = execute("Accept");
            var container = root(data, typeof(System.ComponentModel.Composition.Hosting.CompositionContainer));
            var part = data.WithoutParentInstances.Single(i => i.Type.FullName == "Mef.First");

            // Applies the accept edit for First with the identity transformation, then flushes so
            // the edit is written into Program.cs before the file is read.
            container.Editations.Accept(part, StandardTransformations.Identity).Apply();
            MEFEditor.Globals.Services.FlushLanguages();

            // The ComposeParts call must follow First's creation directly, before the line that
            // creates Second.
            Assert.Matches(@"new First\(\);\s*container\.ComposeParts\(part\);", File.ReadAllText(Path.Combine(_project, "Program.cs")));
        }
    }
}
