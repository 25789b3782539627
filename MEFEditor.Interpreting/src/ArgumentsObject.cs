/*
 * Holds the positional arguments of one interpreted call: the interpreter fills it while
 * evaluating a call, and definitions such as DirectoryCatalogDef read values, writing strips and
 * optional flags from it by position.
 */
using System;
using MEFEditor.Globals;

namespace MEFEditor.Interpreting
{
    class ArgumentsObject : IArguments
    {
        /// <summary>
        /// Interpreter.evalArguments calls this once per argument, in source order, pairing each
        /// value with the node it came from.
        /// </summary>
        public void Add(IInstance instance, INodeAST node)
        {
            throw new NotImplementedException();
        }

        public int Count
        {
            get { throw new NotImplementedException(); }
        }

        public bool TryGet<T>(int argPos, out T arg)
        {
            throw new NotImplementedException();
        }

        public IWritingStrip GetWritingStrip(int argPos)
        {
            throw new NotImplementedException();
        }

        public void SetAsOptional(int argPos)
        {
            throw new NotImplementedException();
        }

        public bool IsOptional(int argPos)
        {
            throw new NotImplementedException();
        }

        public void Add(IInstance instance)
        {
            throw new NotImplementedException();
        }
    }
}
