/*
 * Command-line entry that loads a project folder into the editor services, lists the composition
 * points found, and executes all of them or only the named one. Main validates the arguments and
 * sets everything up before any point runs. print then walks the instances that have no parent
 * recursively, indenting two spaces per level, and printImports reports import problems attached
 * to an instance. The exit code is 0 on success and 1 from fail.
 */
using System;
using System.Collections.Generic;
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
            // Only one or two arguments are accepted; anything else prints the usage and exits
            // with 1.
            if (args.Length < 1 || args.Length > 2)
                return fail("usage: MEFEditor <project folder> [composition point]");
            var folder = Path.GetFullPath(args[0]);
            // The folder must exist and hold at least one .csproj file at any depth.
            if (!Directory.Exists(folder) || !Directory.EnumerateFiles(folder, "*.csproj", SearchOption.AllDirectories).Any())
                return fail("No project in " + folder);

            // Hooked before the services start, so messages logged during startup also reach the
            // console.
            Globals.Log.OnLog += (message, level) => Console.WriteLine("[{0}] {1}", level, message);
            Parsing.Services.Start();
            Interpreting.Services.Start();
            Globals.Services.Start(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Extensions"));
            Globals.Services.SetDTE(Stubs.StandInDTE.Open(folder));

            // A null list of composition points is treated as empty.
            var points = ComponentProvider.CompositionPoints ?? new ICompositionPointHandler[0];
            // All names are listed before filtering, so a mistyped name can be compared with the
            // available ones.
            foreach (var point in points)
                Console.WriteLine("Composition point: " + point.Name);
            if (args.Length == 2)
            {
                // Exact, case-sensitive match; several points with the same name all run.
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
        /// Prints the error of an execution, or its instances as trees of what each holds, with
        /// types, exports and imports, and on a container which export fills which import.
        /// </summary>
        private static void print(string pointName, IExecutionData data)
        {
            Console.WriteLine();
            Console.WriteLine("== " + pointName);
            // An execution with an error prints only its message, with no counts or instances.
            if (data.Error != null)
            {
                Console.WriteLine("Error: " + data.Error.Message);
                return;
            }
            Console.WriteLine("{0} instances, {1} calls", data.InstanceCount, data.CallCount);
            foreach (var instance in data.WithoutParentInstances)
                print(instance, "");
        }

        private static void print(IInstance instance, string indent)
        {
            var path = instance.GetData(Constants.DataField_Path);
            // Path and pattern are appended only when the instance carries path data.
            Console.WriteLine("{0}{1}: {2}{3}", indent, instance.ID, instance.Type.FullName,
                path == null ? "" : string.Format(" ({0}, {1})", path, instance.GetData(Constants.DataField_Pattern)));
            indent += "  ";
            var info = instance.Type.ComponentInfo;
            if (info != null)
            {
                // Self exports are printed first, and both kinds are printed as plain export
                // lines.
                foreach (var export in info.SelfExports.Concat(info.Exports))
                    Console.WriteLine(indent + "export " + export.Contract);
                foreach (var import in info.Imports)
                    Console.WriteLine(indent + "import " + import.Contract);
            }
            // Children print one level deeper; data that is not a sequence of instances prints
            // nothing.
            foreach (var child in instance.GetData(Constants.DataField_Children) as IEnumerable<IInstance> ?? new IInstance[0])
                print(child, indent);
            // Item1 is the exporting instance and Item3 the importing one, so each line reads
            // exporter ID, fills, import contract, of importer ID.
            foreach (var join in instance.GetData(Constants.DataField_Joins) as Tuple<IInstance, IExport, IInstance, IImport>[] ?? new Tuple<IInstance, IExport, IInstance, IImport>[0])
                Console.WriteLine("{0}{1} fills {2} of {3}", indent, join.Item1.ID, join.Item4.Contract, join.Item3.ID);
            printImports(indent + "unsatisfied: ", instance.GetData(Constants.DataField_UnsatisfiedImports));
            printImports(indent + "ambiguous: ", instance.GetData(Constants.DataField_AmbiguousImports));
        }

        private static void printImports(string prefix, object imports)
        {
            // Each entry prints the import's contract and then the ID of the instance that
            // declares it; data of any other type prints nothing.
            foreach (var import in imports as Tuple<IInstance, IImport>[] ?? new Tuple<IInstance, IImport>[0])
                Console.WriteLine("{0}{1} of {2}", prefix, import.Item2.Contract, import.Item1.ID);
        }
    }
}
