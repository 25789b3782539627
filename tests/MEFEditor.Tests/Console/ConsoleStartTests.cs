using System;
using System.Diagnostics;
using System.IO;
using MEFEditor.ExtensionPoints;
using Xunit;

namespace MEFEditor.Tests.Console
{
    /// <summary>
    /// The console start, run as the user runs it, on a project the test writes.
    /// </summary>
    public class ConsoleStartTests
    {
        /// <summary>
        /// Start.Run is the only composition point. Cart imports "Price", which no part exports, so
        /// the listing reports that import as unsatisfied.
        /// </summary>
        const string Source = @"using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;

namespace Shop
{
    [Export]
    public class Cart
    {
        [Import(""Price"")]
        public object Price;
    }

    public class Start
    {
        [MEFEditor.CompositionPoint]
        public void Run()
        {
            var container = new CompositionContainer(new TypeCatalog(typeof(Cart)));
        }
    }
}";

        [Fact]
        public void StartListsAndExecutesCompositionPoints()
        {
            var folder = writeProject();
            string output;
            Assert.Equal(0, run(out output, folder));
            // The name holds Shop twice: once for the project and once for the namespace.
            Assert.Contains("Composition point: Shop.Shop.Start.Run()", output);
            Assert.Contains("typeCatalog: System.ComponentModel.Composition.Hosting.TypeCatalog", output);
            Assert.Contains("cart: Shop.Cart", output);
            Assert.Contains("unsatisfied: Price of cart", output);

            // Given a point name, the console runs just that point and heads its output with "== "
            // and the name.
            Assert.Equal(0, run(out output, folder, "Shop.Shop.Start.Run()"));
            Assert.Contains("== Shop.Shop.Start.Run()", output);
        }

        [Fact]
        public void StartEndsWithMessageOnWrongInput()
        {
            string output;
            // A fresh GUID path that is never created, so no project can be found and the exit
            // code is 1.
            Assert.Equal(1, run(out output, Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"))));
            Assert.StartsWith("No project in", output);
            Assert.Equal(1, run(out output, writeProject(), "Nothing.Run()"));
            Assert.Contains("No composition point named Nothing.Run()", output);
        }

        static string writeProject()
        {
            // The GUID folder keeps runs apart. The project sits one level down in Shop, and the
            // parent folder is what gets returned and passed to the console.
            var folder = Path.Combine(Path.GetTempPath(), "mefeditor-" + Guid.NewGuid().ToString("N"), "Shop");
            Directory.CreateDirectory(folder);
            // The HintPath points at the built ExtensionPoints assembly, so the project can
            // resolve MEFEditor.CompositionPoint.
            var extensionPoints = typeof(CompositionPointAttribute).Assembly.Location;
            File.WriteAllText(Path.Combine(folder, "Shop.csproj"), "<Project Sdk=\"Microsoft.NET.Sdk\"><ItemGroup>" +
                "<Reference Include=\"System.ComponentModel.Composition\" />" +
                "<Reference Include=\"MEFEditor.ExtensionPoints\"><HintPath>" + extensionPoints + "</HintPath></Reference>" +
                "</ItemGroup></Project>");
            File.WriteAllText(Path.Combine(folder, "Start.cs"), Source);
            return Path.GetDirectoryName(folder);
        }

        static int run(out string output, params string[] args)
        {
            var exe = Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "MEFEditor.exe");
            // Each argument is wrapped in quotes, so a temp path with spaces stays a single
            // argument to the exe run under mono.
            var info = new ProcessStartInfo("mono", "\"" + exe + "\" \"" + string.Join("\" \"", args) + "\"")
            {
                UseShellExecute = false,
                RedirectStandardOutput = true,
            };
            using (var process = Process.Start(info))
            {
                // Read to the end before waiting. Waiting first can block for good once the
                // redirected output pipe fills.
                output = process.StandardOutput.ReadToEnd();
                process.WaitForExit();
                return process.ExitCode;
            }
        }
    }
}
