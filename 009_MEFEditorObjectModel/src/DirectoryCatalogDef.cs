using MEFEditor.Globals;
using MEFEditor.MSILInterpreting;
using System;
using System.ComponentModel.Composition.Hosting;
using System.Linq;

namespace MEFEditor.ObjectModel
{
    /// <summary>
    /// Accepts one or two arguments, the path and an optional search pattern.
    /// </summary>
    [DefinitionName("DirectoryCatalog", true)]
    [DefinitionName("System.ComponentModel.Composition.Hosting.DirectoryCatalog", false)]
    [CreateInstance(parameter.@string, parameter.path)]
    class DirectoryCatalogDef : ComposablePartCatalogDef
    {
        public override string Type
        {
            get { return typeof(DirectoryCatalog).ToString(); }
        }

        public override IInstance Construct(IArguments args)
        {
            string path;
            // Default pattern used when only the path is passed.
            string search = "*.dll";
            DirectoryCatalogContainer instance = null;

            // A path that cannot be read as a string aborts construction with null.
            if (!args.TryGet(0,out path) )
                return null;

            switch (args.Count)
            {
                case 1:
                    break;
                case 2:
                    if (!args.TryGet(1, out search))
                        return null;
                    break;
                default:
                    // More than two arguments is rejected outright.
                    throw new NotSupportedException("Neni podporovan constructor s timto poctem parametru");
            }

            // The container loads the matching assemblies as it is built.
            instance = new DirectoryCatalogContainer(this, path, search);
            args.Call.AddComponentsContainer(instance);
            // Edits are registered only where the argument has a writing strip in the source.
            addPathEdit(args, instance, path);
            addPatternEdit(args, instance, search);
            // Marks the second argument as optional, so the pattern argument may be left out of
            // the source.
            args.SetAsOptional(1);
            return instance;
        }

        private void addPathEdit(IArguments args, IInstance instance,string path)
        {
            IWritingStrip strip = args.GetWritingStrip(0);
            if (strip == null) return;
            WrEditation edit = new WrEditation(strip, args.Call,"Source path", new ValueProvider(ValueProviders.PathProvider));
            edit.OldValue = path;
            instance.AddEditation("Path", edit);
        }

        private void addPatternEdit(IArguments args, IInstance instance, string pattern)
        {
            IWritingStrip strip = args.GetWritingStrip(1);
            if (strip == null) return;
            WrEditation edit = new WrEditation(strip, args.Call,"Search pattern", new ValueProvider(ValueProviders.StringProvider));
            edit.OldValue = pattern;
            instance.AddEditation("Pattern", edit);
        }
    }
}
