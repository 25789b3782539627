/*
 * Supplies the editor's native model of DirectoryCatalog. Both constructor overloads run one
 * routine, which loads the components found in the folder as children and stores the path and
 * pattern on the instance. It also registers menu edits that rewrite the path or pattern argument
 * in the source. The static editation asks the user for a source path and builds a call with it as
 * a string literal.
 */
using MEFEditor.ExtensionPoints;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;
using System.Linq;

namespace MEFEditor.ObjectModel
{
    [Export(typeof(ITypeDefinition))]
    class DirectoryCatalogDef : DefinitionAbstract
    {
        public DirectoryCatalogDef()
        {
            _baseType = ComposablePartCatalogDef.TypeName;

            // The one-argument and two-argument overloads share _construct, which tells them apart
            // by the argument count.
            var construct = new NativeInvokeInfo(_construct, RawName, "System.String");
            construct.IsConstructor = true;
            var constructWithPattern = new NativeInvokeInfo(_construct, RawName, "System.String", "System.String");
            constructWithPattern.IsConstructor = true;

            _methodDefinitions = new IMethodDefinition[]
            {
                new NativeMethodDefinition("DirectoryCatalog", construct),
                new NativeMethodDefinition("DirectoryCatalog", constructWithPattern)
            };
        }

        protected override Type WrappedType
        {
            get { return typeof(DirectoryCatalog); }
        }

        public override bool PreloadRoutines(ITypeLoadingConnector connector, IAssembly runtime)
        {
            connector.AddStaticEditation("DirectoryCatalog", (type, language) => new object[] { language.StringLiteral(ObjectModelTools.Ask("Source path", "")) });
            return true;
        }

        IInstance _construct(IExecInfo info)
        {
            var args = info.CallInfo.Arguments;
            // A value that is not a string gives a null path.
            string path = args[0].Instance.Value as string;
            // With only the path given, the pattern is *.dll, so a call DirectoryCatalog("x")
            // scans x for *.dll files.
            string search = args.Length == 2 ? args[1].Instance.Value as string : "*.dll";

            // The container loads the matching assemblies as it is built; each of their components
            // becomes a part that cannot be excluded on its own.
            var container = new DirectoryCatalogContainer(info, path, search);
            info.SetData(Constants.DataField_Children, new List<IInstance>());
            foreach (var component in container.Components)
                ObjectModelTools.AddChild(info.This, info.InstanceCreator.CreateInstance(component), null);
            // The stored pattern is the default *.dll when the call had only a path.
            info.SetData(Constants.DataField_Path, path);
            info.SetData(Constants.DataField_Pattern, search);

            // Edits are registered only where the argument has a writer in the source.
            addEdit(info, 0, "Source path", path);
            if (args.Length == 2)
            {
                addEdit(info, 1, "Search pattern", search);
                // The pattern argument is marked optional so it can be removed by itself, which
                // leaves the one-argument overload.
                var patternRemover = ObjectModelTools.ArgumentRemover(info, 1);
                if (patternRemover != null)
                    patternRemover.IsOptional = true;
            }
            return info.This;
        }

        /// <summary>
        /// Adds nothing when the call has no editations or no writer for that argument.
        /// </summary>
        private void addEdit(IExecInfo info, int argument, string menuEntry, string oldValue)
        {
            var editations = info.CallInfo.CallEditations;
            var writer = editations == null ? null : editations.ArgumentWriter(argument);
            if (writer != null)
                info.This.Editations.AddEditation(new WriteEditation(writer, menuEntry, oldValue));
        }

        /// <summary>
        /// Writes the string the user enters over the argument.
        /// </summary>
        class WriteEditation : IEditation
        {
            readonly IWriter _writer;
            readonly string _oldValue;

            public WriteEditation(IWriter writer, string menuEntry, string oldValue)
            {
                _writer = writer;
                _oldValue = oldValue;
                MenuEntry = menuEntry;
            }

            /// <summary>
            /// The edit is always offered.
            /// </summary>
            public bool IsActive
            {
                get { return true; }
            }

            public string MenuEntry { get; private set; }

            /// <summary>
            /// Null when the user enters nothing.
            /// </summary>
            public IEditTransformation MakeTransformation(IEditTransformation origTransformation)
            {
                // The current argument value is passed to the prompt along with the menu text.
                var value = ObjectModelTools.Ask(MenuEntry, _oldValue);
                if (value == "")
                    return null;
                // The entered text becomes a string literal in the writer's language, written over
                // the argument on top of the given transformation.
                return _writer.Write(_writer.Language.StringLiteral(value), origTransformation);
            }
        }
    }
}
