/*
 * Executes composition points of one Exec solution and checks what each run explores: repeated
 * runs, name lookup between nested namespaces, the remove editation of an instance, and arguments
 * given through the CompositionPoint attribute.
 */
using System.Linq;
using MEFEditor.ExtensionPoints;
using MEFEditor.Globals.ComponentModel;
using Xunit;

namespace MEFEditor.Tests.Globals
{
    [Collection("Globals")]
    public class ExecutionTests
    {
        const string App = @"
using System.ComponentModel.Composition;
using MEFEditor;
namespace Exec
{
    [Export]
    public class Part
    {
        public string Name;
    }
    [Export]
    public class Named { }
    public class Host
    {
        [CompositionPoint]
        public void Run()
        {
            var part = new Part();
            part.Name = ""given"";
        }
        [CompositionPoint(""given"", 2)]
        public void WithArguments(string name, int count)
        {
            var part = new Part();
            part.Name = name;
        }
    }
}
namespace Exec.Inner
{
    [Export]
    public class Named { }
    public class Host
    {
        [CompositionPoint]
        public void Run()
        {
            var named = new Named();
        }
    }
}";

        static IExecutionData execute(string point)
        {
            GlobalsSetup.Open("Exec", App);
            // A point name carries the project name before the type's full name and the method's
            // parameter list.
            return ComponentProvider.CompositionPoints.Single(p => p.Name == "Exec.Exec.Host." + point).Execute();
        }

        static IInstance part(IExecutionData data)
        {
            // Single fails if the run explored no Exec.Part or more than one.
            return data.ExploredInstances.Single(i => i.Type.FullName == "Exec.Part");
        }

        static object name(IExecutionData data)
        {
            // The field's data is itself an instance, and its Value holds the assigned string.
            return ((IInstance)part(data).GetData("Name")).Value;
        }

        [Fact]
        public void ExecutingAgainGivesNewInstances()
        {
            var first = execute("Run()");
            var second = execute("Run()");

            Assert.Null(second.Error);
            Assert.Equal(first.CallCount, second.CallCount);
            Assert.Equal("given", name(second));
            // The call counts are equal but the Part instances are distinct, which shows that a
            // second run builds its objects anew.
            Assert.NotSame(part(first), part(second));
        }

        [Fact]
        public void NearerNamespaceHidesTheOuterOfTheSameName()
        {
            GlobalsSetup.Open("Exec", App);
            var data = ComponentProvider.CompositionPoints.Single(p => p.Name == "Exec.Exec.Inner.Host.Run()").Execute();

            Assert.Null(data.Error);
            // Inside Exec.Inner, the unqualified Named resolves to the inner class and not to
            // Exec.Named.
            Assert.Contains(data.ExploredInstances, i => i.Type.FullName == "Exec.Inner.Named");
            Assert.DoesNotContain(data.ExploredInstances, i => i.Type.FullName == "Exec.Named");
        }

        [Fact]
        public void RemoveCanBeDisallowedBeforeAnyRemoveProvider()
        {
            var host = execute("Run()").ExploredInstances.Single(i => i.Type.FullName == "Exec.Host");

            // Remove is disallowed before any provider has offered a remove editation. After that,
            // no editation of the host may be active.
            host.Editations.DisallowRemove();

            Assert.DoesNotContain(host.Editations.GetEditations(), e => e.IsActive);
        }

        [Fact]
        public void CompositionPointArgumentsAreGivenToTheEntryMethod()
        {
            // The attribute's values "given" and 2 are passed as name and count, so Part.Name ends
            // up as "given".
            var data = execute("WithArguments(,,)");

            Assert.Null(data.Error);
            Assert.Equal("given", name(data));
        }
    }
}
