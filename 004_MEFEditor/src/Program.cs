using System;
using System.IO;
using System.Linq;
using MEFEditor.ExtensionPoints;
using MEFEditor.Globals.ComponentModel;

namespace MEFEditor
{
    class Program
    {
        /// <summary>
        /// Starts the editor on the project in the given folder, as the tool window does, and prints
        /// the result of each composition point, or of the named one.
        /// </summary>
        static int Main(string[] args)
        {
            if (args.Length < 1 || args.Length > 2)
                return fail("usage: MEFEditor <project folder> [composition point]");
            var folder = Path.GetFullPath(args[0]);
            if (!Directory.Exists(folder) || !Directory.EnumerateFiles(folder, "*.csproj", SearchOption.AllDirectories).Any())
                return fail("No project in " + folder);

            Globals.Log.OnLog += (message, level) => Console.WriteLine("[{0}] {1}", level, message);
            Parsing.Services.Start();
            Interpreting.Services.Start();
            Globals.Services.Start(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Extensions"));
            Globals.Services.SetDTE(Stubs.StandInDTE.Open(folder));

            var points = ComponentProvider.CompositionPoints ?? new ICompositionPointHandler[0];
            foreach (var point in points)
                Console.WriteLine("Composition point: " + point.Name);
            if (args.Length == 2)
            {
                points = points.Where(p => p.Name == args[1]).ToArray();
                if (points.Length == 0)
                    return fail("No composition point named " + args[1]);
            }

            foreach (var point in points)
                print(point.Name, point.Execute());
            return 0;
        }

        private static int fail(string message)
        {
            Console.WriteLine(message);
            return 1;
        }

        /// <summary>
        /// Prints the error of an execution, or its instances with their types, exports and imports.
        /// </summary>
        private static void print(string pointName, IExecutionData data)
        {
            Console.WriteLine();
            Console.WriteLine("== " + pointName);
            if (data.Error != null)
            {
                var position = data.Error.Position;
                Console.WriteLine("Error: {0}{1}", data.Error.Message, position == null ? "" : " at offset " + position.Offset);
                return;
            }
            Console.WriteLine("{0} instances, {1} calls", data.InstanceCount, data.CallCount);
            foreach (var instance in data.ExploredInstances)
            {
                Console.WriteLine("{0}: {1}", instance.ID, instance.Type.FullName);
                var info = instance.Type.ComponentInfo;
                if (info == null)
                    continue;
                foreach (var export in info.SelfExports.Concat(info.Exports))
                    Console.WriteLine("  export " + export.Contract);
                foreach (var import in info.Imports)
                    Console.WriteLine("  import " + import.Contract);
            }
        }
    }
}
