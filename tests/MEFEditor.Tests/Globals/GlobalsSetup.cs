using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.IO;
using System.Linq;
using EnvDTE80;
using MEFEditor.ExtensionPoints;
using Microsoft.CodeAnalysis;
using Microsoft.CodeAnalysis.CSharp;
using Xunit;

namespace MEFEditor.Tests.Globals
{
    /// <summary>
    /// Tests on the process-wide Globals services run one at a time.
    /// </summary>
    [CollectionDefinition("Globals")]
    public class GlobalsCollection
    {
    }

    /// <summary>
    /// Starts the Globals services once and opens solutions written to temporary folders through
    /// the stand-in for Visual Studio.
    /// </summary>
    public static class GlobalsSetup
    {
        static bool _started;
        static Dictionary<string, DTE2> _opened = new Dictionary<string, DTE2>();

        public static void Start()
        {
            if (_started)
                return;
            _started = true;
            MEFEditor.Parsing.Services.Start();
            MEFEditor.Interpreting.Services.Start();
            MEFEditor.Globals.Services.Start(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Extensions"));
        }

        /// <summary>
        /// Writes a project of the given name with the given C# file and, unless partsSource is
        /// null, a referenced assembly compiled from it; opens the folder as a solution and hands it
        /// to the services. The services are process-wide, so each name is written once and its
        /// types must not share full names with other opened projects.
        /// </summary>
        public static DTE2 Open(string name, string appSource, string partsSource = null)
        {
            Start();
            DTE2 dte;
            if (_opened.TryGetValue(name, out dte))
            {
                // Again, so that this solution's events are the ones handled.
                MEFEditor.Globals.Services.SetDTE(dte);
                return dte;
            }
            _opened[name] = dte = MEFEditor.Stubs.StandInDTE.Open(Write(name, appSource, partsSource));
            MEFEditor.Globals.Services.SetDTE(dte);
            Assert.Null(MEFEditor.Globals.Services.TerminationError);
            return dte;
        }

        /// <summary>
        /// Writes the solution folder that Open opens.
        /// </summary>
        public static string Write(string name, string appSource, string partsSource = null)
        {
            var folder = Path.Combine(Path.GetTempPath(), "mefeditor-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(Path.Combine(folder, name));
            var references = "<Reference Include=\"System.ComponentModel.Composition\" />" +
                reference(typeof(CompositionPointAttribute).Assembly.Location);
            if (partsSource != null)
            {
                var parts = Path.Combine(folder, name + "Parts.dll");
                compile(partsSource, parts);
                references += reference(parts);
            }
            File.WriteAllText(Path.Combine(folder, name, name + ".csproj"),
                "<Project Sdk=\"Microsoft.NET.Sdk\"><ItemGroup>" + references + "</ItemGroup></Project>");
            File.WriteAllText(Path.Combine(folder, name, "Program.cs"), appSource);
            return folder;
        }

        static string reference(string path)
        {
            return "<Reference Include=\"" + Path.GetFileNameWithoutExtension(path) + "\"><HintPath>" + path + "</HintPath></Reference>";
        }

        static void compile(string source, string path)
        {
            var references = new[] { typeof(object), typeof(ExportAttribute) }
                .Select(t => MetadataReference.CreateFromFile(t.Assembly.Location));
            var compilation = CSharpCompilation.Create(Path.GetFileNameWithoutExtension(path),
                new[] { CSharpSyntaxTree.ParseText(source) }, references,
                new CSharpCompilationOptions(OutputKind.DynamicallyLinkedLibrary));
            Assert.True(compilation.Emit(path).Success);
        }
    }
}
