/*
 * A single-use handle for loading a type later. It stores a raw name and a TypeLoader; UseTicket
 * marks the ticket as used and runs the loader. A second call throws NotSupportedException unless
 * Refresh has reset the flag in between.
 */
using System;
using MEFEditor.ExtensionPoints;

namespace MEFEditor.Globals
{
    /// <summary>
    /// Builds the definition a ticket stands for.
    /// </summary>
    internal delegate ITypeDefinition TypeLoader();

    internal class TypeTicket
    {
        TypeLoader _loader;

        string _Rawname;
        public string Rawname
        {
            get { return _Rawname; }
            private set { _Rawname = value; }
        }

        bool _WasUsed;
        public bool WasUsed
        {
            get { return _WasUsed; }
            private set { _WasUsed = value; }
        }

        public TypeTicket(string rawName, TypeLoader loader)
        {
            if (loader == null)
                throw new ArgumentNullException("loader cannot be null");
            if (rawName == null)
                throw new ArgumentNullException("rawName cannot be null");
            _loader = loader;
            Rawname = rawName;
        }
        public ITypeDefinition UseTicket()
        {
            if (WasUsed)
                throw new NotSupportedException("Type ticket cannot be used more than once");
            // The flag is set before the loader runs, so if the loader throws, the ticket still
            // counts as used until Refresh is called.
            WasUsed = true;
            return _loader();
        }

        internal void Refresh()
        {
            WasUsed = false;
        }
    }
}
