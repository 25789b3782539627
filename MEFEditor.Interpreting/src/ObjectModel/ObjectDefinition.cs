/*
 * Defines the root object type, aliased "object", with no base type, and exports it through MEF.
 * Its constructor and its Equals, ToString, GetHashCode and GetType methods are native delegates
 * that take execution info and return interpreter instances. Every method except GetType wraps its
 * CLR result through createInstance. PreloadRoutines reports failure unless canLoadFromValue
 * succeeds for the int, System.Type and string types that these methods return.
 */
using System;
using System.ComponentModel.Composition;

using MEFEditor.ExtensionPoints;

namespace MEFEditor.Interpreting.ObjectModel
{
    [Export(typeof(ITypeDefinition))]
    class ObjectDefinition : DefinitionAbstract
    {
        public ObjectDefinition() : base()
        {
            _alias = "object";
            _isStatic = false;
            // A null base type makes this the top of the type hierarchy, while other definitions
            // name it as their base.
            _baseType = null;

            var eq = new NativeInvokeInfo(_equals, "bool", "object");
            var toString = new NativeInvokeInfo(_toString, "string");
            var hash = new NativeInvokeInfo(_getHashCode, "int");
            var type = new NativeInvokeInfo(_getType, "System.Type");
            var ctor = new NativeInvokeInfo(_construct, "object");

            ctor.IsConstructor = true;            

            _methodDefinitions = new IMethodDefinition[]
            {
                new NativeMethodDefinition("Object", ctor),
                new NativeMethodDefinition("Equals", eq),
                new NativeMethodDefinition("ToString", toString, true),
                new NativeMethodDefinition("GetHashCode", hash, false),
                new NativeMethodDefinition("GetType", type, false)
            };
        }

        protected override Type WrappedType
        {
            get { return typeof(object); }
        }

        public override bool PreloadRoutines(ITypeLoadingConnector reporter, IAssembly runtime)
        {
            // The checks short-circuit, so the first type that cannot be loaded stops the rest and
            // fails preloading.
            if (!canLoadFromValue("int", "int", reporter) ||
                !canLoadFromValue("System.Type", "string", reporter) ||
                !canLoadFromValue("string", "string", reporter))
            {
                return false;
            }
            return true;
        }

        #region Private
        IInstance _construct(IExecInfo info)
        {
            // A fresh CLR object becomes the stored value, and the constructed instance itself is
            // returned rather than a new one.
            info.SetData("Value", new object());

            return info.This;
        }

        IInstance _equals(IExecInfo info)
        {
            // Compares the interpreter instance objects themselves, not their stored values.
            bool result = info.This.Equals(info.CallInfo.Arguments[0].Instance);

            return createInstance(info, result);
        }

        IInstance _toString(IExecInfo info)
        {
            // Yields the full name of the instance's type, so an instance of a type named X gives
            // the string "X".
            string str = info.This.Type.FullName;

            return createInstance(info, str);
        }

        IInstance _getHashCode(IExecInfo info)
        {
            int hashCode = info.This.GetHashCode();

            return createInstance(info, hashCode);
        }

        IInstance _getType(IExecInfo info)
        {
            // The System.Type instance is created from the type's full-name string, which matches
            // the string check in PreloadRoutines.
            return info.InstanceCreator.CreateInstance("System.Type", info.This.Type.FullName);
        }

        #endregion
    }
}
