/*
 * Collects the arguments of an interpreted call, pairing each evaluated instance with the syntax
 * node it came from. Typed access reads an argument's RawData, while the node and the instance's
 * last RemovingReference back the editing operations such as writing strips and optional marking.
 * Positional accessors answer an index past the end with false, null or no action instead of
 * throwing.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using MEFEditor.Globals;
using System.ComponentModel.Composition;
using System.ComponentModel.Composition.Hosting;

namespace MEFEditor.CodeInterpreting
{
    /// <summary>
    /// Keeps the AST node beside the value so edits can be written at the argument's place in the
    /// source.
    /// </summary>
    class ArgInfo
    {
        public ArgInfo(IInstance instance, INodeAST node)
        {
            Instance = instance;
            Node = node;
        }

        public IInstance Instance
        {
            get;
            private set;
        }

        public INodeAST Node
        {
            get;
            private set;
        }
    }

    class ArgumentsObject : IArguments
    {
        List<ArgInfo> _args = new List<ArgInfo>();

        /// <summary>
        /// Set by the caller; ClassDef.Construct uses it, when it is not null, to register a new
        /// component instance.
        /// </summary>
        public IFuncCall Call
        {
            get;
            set;
        }

        public void Add(IInstance instance, INodeAST node)
        {
            _args.Add(new ArgInfo(instance, node));
        }

        public int Count
        {
            get { return _args.Count; }
        }

        /// <summary>
        /// Succeeds only when the argument's RawData is of type T, e.g. TryGet&lt;string&gt;(0, out
        /// s) on a first argument holding "a" gives true and s = "a", while an int there gives
        /// false and s = null.
        /// </summary>
        public bool TryGet<T>(int argPos, out T arg)
        {
            arg = default(T);
            if (argPos >= _args.Count)
                return false;

            if (!(_args[argPos].Instance.RawData is T))
                return false;

            arg = (T)_args[argPos].Instance.RawData;

            // A null RawData is never "is T", so this check cannot fail; it is kept as the final
            // guard.
            return (arg != null);
        }

        public bool TryGetInstance(int argPos, out IInstance instance)
        {
            instance = null;
            if (argPos >= _args.Count)
                return false;

            instance = _args[argPos].Instance;

            // An argument that is a reference is replaced by the instance it currently holds, so
            // callers see the value rather than the variable.
            var reference = instance as IReference;
            if (reference != null)
                instance = reference.Get;

            if (instance == null)
                return false;

            return true;
        }

        public IWritingStrip GetWritingStrip(int argPos)
        {
            if (argPos >= _args.Count)
                return null;

            return new ArgumentWritingStrip(_args[argPos].Node);
        }

        public void SetAsOptional(int argPos)
        {
            if (argPos >= _args.Count)
                return;

            ((IEditable)_args[argPos].Instance).LastRemovingReference.IsOptional = true;
        }

        public bool IsOptional(int argPos)
        {
            if (argPos >= _args.Count)
                return false;

            return ((IEditable)_args[argPos].Instance).LastRemovingReference.IsOptional;
        }

        public IWritingStrip BeforeWritingStrip()
        {
            throw new NotImplementedException();
        }

        public IWritingStrip AfterWritingStrip()
        {
            // ReturnRemovingReference must be set before this is called.
            return ReturnRemovingReference.RemovingStrip.AfterStrip;
        }

        public RemovingReference GetRemovingReference(int argPos)
        {
            if (argPos >= _args.Count)
                return null;

            return ((IEditable)_args[argPos].Instance).LastRemovingReference;
        }

        public RemovingReference ReturnRemovingReference { get; set; }
    }
}
