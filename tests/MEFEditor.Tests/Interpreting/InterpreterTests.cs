/*
 * Runs composition points of an Interp solution through the interpreter. It checks the instances,
 * field values, call count, creation position and variable scopes that a run records, and the
 * error raised when recursion reaches the call limit.
 */
using System.Linq;
using MEFEditor.ExtensionPoints;
using MEFEditor.Globals.ComponentModel;
using MEFEditor.Tests.Globals;
using Xunit;

namespace MEFEditor.Tests.Interpreting
{
    [Collection("Globals")]
    public class InterpreterTests
    {
        const string App = @"
using System.ComponentModel.Composition;
using MEFEditor;
namespace Interp
{
    public class Base
    {
        public virtual string Label() { return ""base""; }
    }
    [Export]
    public class Part : Base
    {
        public Part Link;
        public string Name;
        public string Title;
        public override string Label() { return ""over""; }
        public Part(string name) { Name = name; }
        public Part Join(Part other) { Link = other; return this; }
    }
    public class Factory
    {
        public static Part Make(string name) { return Create(name); }
        static Part Create(string name) { var part = new Part(name); return part; }
    }
    public class Host
    {
        [CompositionPoint]
        public void Compose()
        {
            var first = new Part(""a"");
            Part second;
            second = Factory.Make(""b"");
            var joined = first.Join(second);
            first.Title = first.Label();
        }
        [CompositionPoint]
        public void Deep() { Loop(); }
        public void Loop() { Loop(); }
    }
}";

        static IExecutionData execute(string method)
        {
            GlobalsSetup.Open("Interp", App);
            return ComponentProvider.CompositionPoints.Single(p => p.Name == "Interp.Interp.Host." + method + "()").Execute();
        }

        /// <summary>
        /// Source text of the method body from the position on.
        /// </summary>
        static string textAt(IPosition position)
        {
            return CodeWriter.GetTextFromElement(position.Source).Substring(position.Offset).TrimStart();
        }

        static object value(IInstance instance, string field)
        {
            return ((IInstance)instance.GetData(field)).Value;
        }

        [Fact]
        public void CompositionPointRunsUserMethodsToTheirInstances()
        {
            var data = execute("Compose");

            Assert.Null(data.Error);
            var parts = data.ExploredInstances.Where(i => i.Type.FullName == "Interp.Part").ToArray();
            // Instances are listed in creation order: "a" is built directly in Compose, and "b" is
            // built through Factory.Make and the private Create.
            Assert.Equal(new object[] { "a", "b" }, parts.Select(p => value(p, "Name")));
            // Link holds the very instance named b, because Join assigns it and then returns this.
            Assert.Same(parts[1], parts[0].GetData("Link"));
            // Label resolves to the Part override and not to the virtual Base version.
            Assert.Equal("over", value(parts[0], "Title"));
            // Compose, Part(a) and its Name setter, Make, Create, Part(b) and its setter, Join and
            // its Link setter, the overriding Label and the Title setter.
            Assert.Equal(11, data.CallCount);

            var first = parts[0];
            // The creation position points at the constructor call, just after the new keyword.
            Assert.StartsWith("Part(\"a\")", textAt(first.Editations.CreationPosition));
            Assert.Contains(first.Editations.GetEditations(), e => e.MenuEntry == "Remove");
            // Both first and joined hold the first Part, since Join returns this. The variable
            // second holds the other Part.
            Assert.Equal(new[] { "first", "joined" }, data.EntryMethod.GetScopes(first).Select(s => s.VariableName));
        }

        [Fact]
        public void CallLimitEndsInErrorAtTheRepeatedCall()
        {
            // Loop calls itself without end, so the run stops once the call limit is reached.
            var deep = execute("Deep");
            Assert.Contains("Limit of calls", deep.Error.Message);
            // The error points into Loop, at its own recursive call.
            Assert.Equal("Loop", ((EnvDTE.CodeFunction)deep.Error.Position.Source).Name);
            Assert.StartsWith("Loop();", textAt(deep.Error.Position));
        }
    }
}
