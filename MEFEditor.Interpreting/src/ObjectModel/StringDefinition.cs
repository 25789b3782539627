/*
 * Defines the string type, aliased "string" and based on object, and exports it through MEF.
 * Instances load only from CLR strings, which are stored unchanged as the "Value" data. ToString
 * overrides the object version and returns the same instance, and the static Concat joins the
 * values of its two arguments into a new string instance.
 */
using System;
using System.ComponentModel.Composition;

using MEFEditor.ExtensionPoints;

namespace MEFEditor.Interpreting.ObjectModel
{
    [Export(typeof(ITypeDefinition))]
    internal class StringDefinition : DefinitionAbstract
    {
        #region Construction

        public StringDefinition()
        {
            // The base is referred to by the CLR full name of object, System.Object.
            _baseType = typeof(object).FullName;
            _alias = "string";

            var toString = new NativeInvokeInfo(_toString, "string");
            toString.IsOverride = true;

            var concat = new NativeInvokeInfo(_concat, "string", "string", "string");
            // Being static, Concat takes both operands as arguments and has no this instance.
            concat.IsStatic = true;

            _methodDefinitions = new IMethodDefinition[]
            {
                new NativeMethodDefinition("ToString", toString),
                new NativeMethodDefinition("Concat", concat)
            };
        }

        #endregion

        #region IDefinition

        protected override Type WrappedType
        {
            get { return typeof(string); }
        }

        public override bool CanLoadFrom(object data)
        {
            return data is string;
        }

        public override void DirectLoad(IExecInfo info, object data)
        {
            loadFromString(info, data);
        }

        public override bool PreloadRoutines(ITypeLoadingConnector reporter, IAssembly runtime)
        {
            return true;
        }

        #endregion

        #region Private

        IInstance _toString(IExecInfo info)
        {
            return info.This;
        }

        IInstance _concat(IExecInfo info)
        {
            var args = info.CallInfo.Arguments;
            // The first value is cast with as, so a non-string becomes null, which the + operator
            // treats as empty; the second is appended through its string form, so "a" and "b" give
            // "ab".
            string str = (args[0].Instance.Value as string) + args[1].Instance.Value;

            return createInstance(info, str);
        }        

        void loadFromString(IExecInfo info, object data)
        {
            info.SetData("Value", data);
        }
        
        #endregion
    }
}
