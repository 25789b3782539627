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
}";

        static IExecutionData execute(string point)
        {
            GlobalsSetup.Open("Exec", App);
            return ComponentProvider.CompositionPoints.Single(p => p.Name == "Exec.Exec.Host." + point).Execute();
        }

        static IInstance part(IExecutionData data)
        {
            return data.ExploredInstances.Single(i => i.Type.FullName == "Exec.Part");
        }

        static object name(IExecutionData data)
        {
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
            Assert.NotSame(part(first), part(second));
        }

        [Fact]
        public void CompositionPointArgumentsAreGivenToTheEntryMethod()
        {
            var data = execute("WithArguments(,,)");

            Assert.Null(data.Error);
            Assert.Equal("given", name(data));
        }
    }
}
