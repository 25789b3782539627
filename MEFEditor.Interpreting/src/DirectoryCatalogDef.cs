/*
 * Defines DirectoryCatalog for the interpreter. Constructing one reads a path and an optional
 * search pattern from the arguments, creates a real DirectoryCatalog wrapped in an Instance, and
 * attaches a "Path" editation over the path argument's source text. Construct returns null when
 * the arguments do not match, so the caller gets no instance.
 */
using System;
using System.ComponentModel.Composition.Hosting;
using System.Linq;
using MEFEditor.Globals;

namespace MEFEditor.Interpreting
{
    class DirectoryCatalogDef : IDefinition
    {
        /// <summary>
        /// Argument 0 must be a string, or nothing is built. For example ("plugins") gives
        /// DirectoryCatalog("plugins") and ("plugins", "*.dll") gives DirectoryCatalog("plugins",
        /// "*.dll"), while a non-string second argument returns null.
        /// </summary>
        public IInstance Construct(IArguments args)
        {
            string path, searchPattern;
            IInstance retValue = null;

            if (!args.TryGet<string>(0, out path))
                return null;
            // Only one or two arguments construct a catalog; any other count constructs nothing.
            switch (args.Count)
            {
                case 1: {
                    retValue = new Instance(this, new DirectoryCatalog(path)); break;
                }
                case 2: {
                    if (!args.TryGet<string>(1, out searchPattern))
                        return null;
                    retValue = new Instance(this, new DirectoryCatalog(path, searchPattern));
                    break;
                }
                default:
                    return null;
            }
            addPathEdit(args, retValue);
            args.SetAsOptional(1); //set the second argument as optional because it will be edited by the first argument edition if they are overlaping
            return retValue;
        }

        /// <summary>
        /// The editation works on the writing strip of argument 0; when that argument has no strip,
        /// the instance gets no "Path" editation and construction still succeeds.
        /// </summary>
        private void addPathEdit(IArguments args, IInstance instance)
        {
            IWritingStrip writingStrip = args.GetWritingStrip(0);
            if (writingStrip == null)
                return;
            EditationObject edit = new EditationObject(writingStrip);
            instance.AddEditation("Path", edit);
        }

        public IInstance CallMethod(IInstance thisObj, string methodName, IArguments args)
        {
            throw new NotImplementedException();
        }

        public IReference CallProperty(IInstance thisObj, string propertyName)
        {
            throw new NotImplementedException();
        }

        public IInstance CallBinOperator(IInstance op1, string OperatorName, IInstance op2)
        {
            throw new NotImplementedException();
        }

        public IInstance CallUnOperator(IInstance op1, string OperatorName, bool prefix=true)
        {
            throw new NotImplementedException();
        }

        public IDefinition GetDefinition(string childName)
        {
            throw new NotImplementedException();
        }

        public IInstance EvalMethod(string methodName, IArguments args)
        {
            throw new NotImplementedException();
        }

        public IReference EvalProperty(string property)
        {
            throw new NotImplementedException();
        }
    }
}
