/*
 * Parses composition point bodies into chains of instructions and checks them. One application
 * source is opened under several project names and executed point by point. The tests look at
 * statement kinds and source offsets, parsed argument values, the error and log entry each
 * unreadable statement produces, and whether lines written through the language parse back after a
 * flush.
 */
using System.Collections.Generic;
using System.Linq;
using MEFEditor.ExtensionPoints;
using MEFEditor.Globals.ComponentModel;
using MEFEditor.Tests.Globals;
using Xunit;

namespace MEFEditor.Tests.Parsing
{
    [Collection("Globals")]
    public class ParsingTests
    {
        /// <summary>
        /// Compose covers a constructor call, a declaration without an initializer, assignment from
        /// a static call, chained calls, a discarded static call, a null assignment, a field
        /// assignment and typeof. The verbatim literal @"c""" reads as c". Each of the last four
        /// points holds one statement form that is expected to stop the run.
        /// </summary>
        const string App = @"
using MEFEditor;
namespace Parse
{
    public class Part
    {
        public Part Link;
        public Part(string name) { }
        public Part Join(Part other) { Link = other; return this; }
        public Part Keep(Part Link) { this.Link = Link; Link = null; return this.Link; }
        public static Part Make(string name, int count) { return new Part(name); }
    }
    public class Host
    {
        public Part Kept;
        [CompositionPoint]
        public void Compose()
        {
            var part = new Part(""a;b"");
            Part other;
            other = Part.Make(@""c"""""", 2);
            part.Join(other).Join(part);
            Part.Make(""d"", 3);
            other = null;
            Kept = part;
            var type = typeof(Parse.Part);
        }
        [CompositionPoint]
        public void Chains()
        {
            var part = Part.Make(""e"", 1).Keep(new Part(""f""));
            part.Join(part);
        }
        [CompositionPoint]
        public void Unknown()
        {
            var part = new Part(""c"");
            part.Unknown();
        }
        [CompositionPoint]
        public void Syntax()
        {
            var part = new Part(""c"");
            if (part) { }
        }
        [CompositionPoint]
        public void Missing()
        {
            var part = new Part(""c"");
            part.Missing.Link.Join(part);
        }
        [CompositionPoint]
        public void Compound()
        {
            var count = 1;
            count += 2;
        }
    }
}";

        /// <summary>
        /// Replace renames both the namespace and the typeof qualifier, so each project, such as
        /// Written, holds its own consistent copy.
        /// </summary>
        static IExecutionData execute(string project, string method)
        {
            GlobalsSetup.Open(project, App.Replace("Parse", project));
            return ComponentProvider.CompositionPoints.Single(p => p.Name == project + "." + project + ".Host." + method + "()").Execute();
        }

        static ICodeStatement[] statements(IExecutionData data)
        {
            var statements = new List<ICodeStatement>();
            // Follows Next from FirstInstruction until null and collects each instruction's
            // statement in execution order.
            var method = (ICodeMethod)data.EntryMethod.Context.InterpretedInstructions.Instructions;
            for (var instruction = method.FirstInstruction; instruction != null; instruction = instruction.Next)
                statements.Add(instruction.Statement);
            return statements.ToArray();
        }

        [Fact]
        public void CompositionPointBodyParsesToInstructionsAtTheirPositions()
        {
            var data = execute("Parse", "Compose");
            Assert.Null(data.Error);
            var found = statements(data);
            // Eight kinds for the eight semicolon-terminated lines; "Part other;" is the only
            // declaration, and typeof's line is the final assign.
            Assert.Equal(new[] { NodeKind.assign, NodeKind.declaration, NodeKind.assign, NodeKind.fCall, NodeKind.fCall, NodeKind.assign, NodeKind.fCall, NodeKind.assign },
                found.Select(s => s.Kind).ToArray());

            // A statement spans its line with the whitespace around it.
            var body = CodeWriter.GetTextFromElement(found[0].Start.Source);
            // Trimmed body lines ending in ';' line up one-to-one with the statements, so each
            // trimmed span must start its line; for example, found[1] trims to "Part other;".
            var lines = body.Split('\n').Select(l => l.Trim()).Where(l => l.EndsWith(";")).ToArray();
            for (int i = 0; i < found.Length; i++)
                Assert.StartsWith(body.Substring(found[i].Start.Offset, found[i].End.Offset - found[i].Start.Offset).Trim(), lines[i]);

            // The first argument's Start offset points at the opening quote, and the ';' inside
            // "a;b" does not split the statement.
            var literal = (ICodeValue)((ICodeConstructorCall)((ICodeAssign)found[0]).ValueProvider).Arguments[0];
            Assert.Equal("a;b", literal.Instance.Value);
            Assert.Equal(body.IndexOf("\"a;b\""), literal.Start.Offset);
            var make = (ICodeCall)((ICodeAssign)found[2]).ValueProvider;
            // Part.Make is called on the type, so the called object is a type rather than an
            // instance.
            Assert.True(make.CalledObject.IsType);
            Assert.Equal(new object[] { "c\"", 2 }, make.Arguments.Select(a => ((ICodeValue)a).Instance.Value).ToArray());
            // In part.Join(other).Join(part), the outer call's called object is the inner
            // Join(other) call.
            Assert.Equal("Join", ((ICodeCall)((ICodeCall)found[3]).CalledObject).MethodInfo.Signature);
            Assert.Equal(NodeKind.value, ((ICodeAssign)found[7]).ValueProvider.Kind);
        }

        [Fact]
        public void ChainsCallOnStaticCallResultsAndSetFieldsThroughThis()
        {
            // Make's result is a value, so Keep is an instance call; in Keep, this.Link is the
            // field, not the parameter Link, when written and when read.
            Assert.Null(execute("Parse", "Chains").Error);
        }

        [Fact]
        public void StatementItCannotReadEndsTheRunAtItsPosition()
        {
            // Only error-level messages are kept; the handler is detached after the four runs so
            // later tests do not add to the list.
            var logged = new List<string>();
            MEFEditor.Globals.LogEntry log = (message, level) => { if (level == LogLevels.error) logged.Add(message); };
            MEFEditor.Globals.Log.OnLog += log;
            var unknown = execute("Parse", "Unknown");
            var syntax = execute("Parse", "Syntax");
            var missing = execute("Parse", "Missing");
            var compound = execute("Parse", "Compound");
            MEFEditor.Globals.Log.OnLog -= log;

            var body = CodeWriter.GetTextFromElement(unknown.Error.Position.Source);
            Assert.Contains("'Unknown'", unknown.Error.Message);
            Assert.Equal(body.IndexOf("part.Unknown"), unknown.Error.Position.Offset);
            body = CodeWriter.GetTextFromElement(syntax.Error.Position.Source);
            Assert.Contains("';' expected", syntax.Error.Message);
            // The missing ';' in "if (part) { }" is reported at the block, not at the if keyword.
            Assert.Equal(body.IndexOf("{ }"), syntax.Error.Position.Offset);
            body = CodeWriter.GetTextFromElement(missing.Error.Position.Source);
            Assert.Contains("Unrecognized statement", missing.Error.Message);
            Assert.Equal(body.IndexOf("part.Missing"), missing.Error.Position.Offset);
            body = CodeWriter.GetTextFromElement(compound.Error.Position.Source);
            Assert.Contains("'+='", compound.Error.Message);
            Assert.Equal(body.IndexOf("count +="), compound.Error.Position.Offset);
            // Each failing run logs its error message exactly once, in the order the runs
            // happened.
            Assert.Equal(new[] { unknown.Error.Message, syntax.Error.Message, missing.Error.Message, compound.Error.Message }, logged);
        }

        [Fact]
        public void LanguageWritesStatementsThatParse()
        {
            var data = execute("Written", "Compose");
            var lang = data.EntryMethod.Language;
            var context = data.EntryMethod.Context;
            // Statement 7 is the typeof assignment, so new lines are inserted just before it.
            var line = statements(data)[7].RemoveProvider.BeforeLinePosition(StandardTransformations.Identity);

            var call = lang.Line(lang.Call(lang.Property("part", "Link"), "Join", "other"));
            var declaration = lang.Line(lang.Declaration("extra", context.FindType("Written.Part"), context));
            // Writes both lines in argument order at that position; Flush must succeed before
            // re-parsing.
            StandardTransformations.Write(line, StandardTransformations.Identity, call, declaration).Apply();
            Assert.True(lang.Flush());

            // Executing again re-parses the edited body; after the original seven statements come
            // the call, the declaration and then the typeof assignment.
            var found = statements(execute("Written", "Compose"));
            var body = CodeWriter.GetTextFromElement(found[0].Start.Source);
            Assert.Contains("part.Link.Join(other);\nPart extra;\nvar type", body);
            Assert.Equal(new[] { NodeKind.fCall, NodeKind.declaration, NodeKind.assign }, found.Skip(7).Select(s => s.Kind).ToArray());
        }
    }
}
