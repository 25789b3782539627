/*
 * Acts as the built-in assembly: definitions are handed to its own TypeSystemManager, which also
 * serves as its type provider. The raw names of non-generic definitions are kept so that
 * CheckNonGenericTypes can confirm each one resolves to a type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using MEFEditor.ExtensionPoints;

namespace MEFEditor.Globals
{
    internal class Runtime : IInternalAssembly
    {
        public string Name { get; private set; }   

        private List<string> _toCheck = new List<string>();

        public Runtime()
        {
            Name = "Runtime";            
            var manager = new TypeSystemManager(this);
            TypeSystemProvider = TypeSystemManager = manager;   
        }

        public void AddDefinition(ITypeDefinition definition)
        {
            // Raw names containing '<' are generic and skipped, so List<T> is not checked while
            // Foo is.
            if(!definition.RawName.Contains('<'))
            {
                _toCheck.Add(definition.RawName);
            }
            TypeSystemManager.AddDefinition(definition);
        }

        public bool CheckNonGenericTypes()
        {
            foreach(var rawName in _toCheck)
            {
                // Resolving builds the type lazily, so a successful check also leaves every listed
                // type created; the first failure returns false.
                if(TypeSystemManager.FindTypeInternal(rawName) == null)
                {
                    return false;
                }
            }
            return true;
        }

        public TypeSystemManager TypeSystemManager { get; private set; }

        public ITypeProvider TypeSystemProvider { get; private set; }

        public IAssembly[] References
        {
            get 
            {
                // There are no references or components; a new empty array is returned on each
                // read.
                return new IAssembly[0];
            }
        }

        public InternalType FindTypeInternal(string fullName)
        {
            return TypeSystemManager.FindTypeInternal(fullName);
        }

        public IType FindType(string fullName)
        {
            return TypeSystemProvider.FindType(fullName);
        }

        public IComponent[] Components
        {
            get 
            { 
                return new IComponent[0]; 
            }
        }
    }
}
