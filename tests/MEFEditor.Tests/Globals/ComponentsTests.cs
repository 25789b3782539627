/*
 * Opens an App project that references a compiled Parts assembly and checks what ComponentProvider
 * derives from it: which types become components, their import and export contracts, which methods
 * are composition points, and how those points follow source edits. The last test records the
 * order of VSEventManager events as one solution closes and another opens. The tests share
 * process-wide services, so GlobalsSetup.Open reuses the App solution already written and makes it
 * the active one again.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EnvDTE;
using MEFEditor.ExtensionPoints;
using MEFEditor.Globals.ChangesHandling;
using MEFEditor.Globals.ComponentModel;
using Xunit;

namespace MEFEditor.Tests.Globals
{
    [Collection("Globals")]
    public class ComponentsTests
    {
        /// <summary>
        /// Compiled into the referenced assembly. Box&lt;T&gt; checks that an open generic export
        /// keeps its type parameter in the contract name.
        /// </summary>
        const string Parts = @"
using System.ComponentModel.Composition;
namespace Parts
{
    public interface ILogger { }
    [Export(typeof(ILogger))]
    public class Logger : ILogger { }
    [Export]
    public class Box<T> { }
}";

        /// <summary>
        /// Plain has no MEF attributes, so the tests expect it only as a type and never as a
        /// component or a composition point.
        /// </summary>
        const string App = @"
using System.ComponentModel.Composition;
using MEFEditor;
using Parts;
namespace App
{
    public interface IGreeter { }
    public class Plain { }
    [Export(typeof(IGreeter))]
    public class Greeter : IGreeter
    {
        public Greeter() { }
        [Import]
        public ILogger Logger;
    }
    public class Host
    {
        [ImportMany(AllowRecomposition = true)]
        public IGreeter[] Greeters { get; set; }
        [CompositionPoint]
        public void Compose() { }
    }
}";

        /// <summary>
        /// Single throws unless exactly one component has this full name, so a missing or
        /// duplicated component fails the test here.
        /// </summary>
        static IType component(string fullName)
        {
            return ComponentProvider.Components.Single(t => t.FullName == fullName);
        }

        [Fact]
        public void ProjectYieldsTypesAndComponentsWithImportsAndExports()
        {
            GlobalsSetup.Open("App", App, Parts);

            var greeter = component("App.Greeter").ComponentInfo;
            Assert.Equal("App.IGreeter", greeter.SelfExports.Single().Contract);
            var logger = greeter.Imports.Single();
            Assert.Equal("Parts.ILogger", logger.Contract);
            // The import is a field, yet the test expects its setter under the name set_Logger.
            Assert.Equal("set_Logger", logger.Setter.Signature);

            var greeters = component("App.Host").ComponentInfo.Imports.Single();
            Assert.True(greeters.AllowMany);
            Assert.Equal("App.IGreeter", greeters.Contract);

            var host = component("App.Host");
            Assert.NotNull(host.Assembly.FindType("App.Plain"));
            Assert.DoesNotContain(ComponentProvider.Components, t => t.FullName == "App.Plain");
        }

        [Fact]
        public void ReferencedAssemblyExportsAreComponents()
        {
            GlobalsSetup.Open("App", App, Parts);

            Assert.Equal("Parts.ILogger", component("Parts.Logger").ComponentInfo.SelfExports.Single().Contract);
            Assert.Equal("Parts.Box<T>", component("Parts.Box<T>").ComponentInfo.SelfExports.Single().Contract);
        }

        [Fact]
        public void CompositionPointsAreNamedExplicitAndImplicit()
        {
            GlobalsSetup.Open("App", App, Parts);

            var names = ComponentProvider.CompositionPoints.Select(p => p.Name).ToArray();
            Assert.Contains("App.App.Host.Compose()", names);
            // A point name is the project name followed by the full method name. The exported
            // Greeter's constructor counts as a composition point without any attribute.
            Assert.Contains("App.App.Greeter.Greeter()", names);
            Assert.DoesNotContain(names, n => n.Contains("Plain"));
        }

        [Fact]
        public void EditedSourceChangesCompositionPoints()
        {
            var dte = GlobalsSetup.Open("App", App, Parts);
            var file = dte.Solution.Projects.Item(1).ProjectItems.Cast<ProjectItem>().Single().FileCodeModel;
            var ns = file.CodeElements.Cast<CodeElement>().OfType<CodeNamespace>().Single();
            var host = ns.Members.Cast<CodeElement>().OfType<CodeClass>().Single(c => c.Name == "Host");

            var end = host.GetEndPoint(vsCMPart.vsCMPartBody).CreateEditPoint();
            // Replacing the empty span from end to end inserts the new method just before the
            // closing brace of Host's body.
            end.ReplaceText(end, "[CompositionPoint] public void Other() { }\n", 0);

            Assert.Contains("App.App.Host.Other()", ComponentProvider.CompositionPoints.Select(p => p.Name));
        }

        [Fact]
        public void ClosedSolutionLeavesAndOpenedOneIsLoaded()
        {
            // Doubled braces come out of string.Format as literal braces, so one template gives a
            // Closed and an Opened project whose types have different full names.
            var point = "namespace {0} {{ public class Host {{ [MEFEditor.CompositionPoint] public void Compose() {{ var host = new Host(); }} }} }}";
            var dte = GlobalsSetup.Open("Closed", string.Format(point, "Closed"));
            var states = new List<string>();
            Action change = () => states.Add("loaded " + VSEventManager.IsSolutionLoaded), typeSystem = () => states.Add("type system"),
                components = () => states.Add("components " + ComponentProvider.CompositionPoints.Length), finished = () => states.Add("finished");
            VSEventManager.SolutionChange += change;
            VSEventManager.TypeSystemProceeding += typeSystem;
            VSEventManager.ComponentsProceeding += components;
            VSEventManager.ComponentsFinished += finished;
            try
            {
                dte.Solution.Close();
                Assert.Empty(ComponentProvider.CompositionPoints);
                Assert.Empty(ComponentProvider.Components);
                // Closing raises only SolutionChange, and the solution is already reported as not
                // loaded.
                Assert.Equal(new[] { "loaded False" }, states);

                dte.Solution.Open(GlobalsSetup.Write("Opened", string.Format(point, "Opened")));
                // While components are being processed, no composition point is published yet. The
                // solution counts as loaded only after that, just before the finish event.
                Assert.Equal(new[] { "loaded False", "type system", "components 0", "loaded True", "finished" }, states);
                var data = ComponentProvider.CompositionPoints.Single().Execute();
                Assert.Null(data.Error);
                // There are two Host instances: the one Compose runs on and the one it creates
                // with new Host().
                Assert.Equal(2, data.ExploredInstances.Count(i => i.Type.FullName == "Opened.Host"));
            }
            finally
            {
                // The handlers are removed even when an assertion fails, so later tests do not add
                // to this list.
                VSEventManager.SolutionChange -= change;
                VSEventManager.TypeSystemProceeding -= typeSystem;
                VSEventManager.ComponentsProceeding -= components;
                VSEventManager.ComponentsFinished -= finished;
            }
        }
    }
}
