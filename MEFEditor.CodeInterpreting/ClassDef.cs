/*
 * Interprets a class from the code model as an object definition. Method calls, property reads,
 * construction and nested-class lookup are answered from the class's code elements, and anything
 * not found there falls through to the ObjectDef base. Method and constructor bodies run through
 * Interpreter.EvalInstance with a FuncCall that carries the source, the receiving instance, the
 * arguments and the method name.
 */
using System;
using System.Linq;
using System.Runtime;
using EnvDTE;
using EnvDTE80;
using MEFEditor.Globals;
using MEFEditor.ObjectModel;
using MEFEditor.CodeParsing;
using System.Collections.Generic;
using System.Diagnostics;


namespace MEFEditor.CodeInterpreting
{
    partial class ClassDef:ObjectDef
    {
        /// <summary>
        /// Code model class whose members supply methods, fields and nested classes; its FullName
        /// is also returned by Type.
        /// </summary>
        CodeClass2 _element;
        ISource _source;

        /// <summary>
        /// Returns every element of the collection that is a T and whose Name matches exactly, in
        /// collection order; an empty array when none match.
        /// </summary>
        CodeElement[] findCodeElements<T>(CodeElements elements, string name)
        {
            var matches = from CodeElement m in elements where (m is T) && m.Name == name select m;

            return matches.ToArray();
        }

        public override IInstance CallMethod(IInstance thisObj, string methodName, IArguments args)
        {
            var call = new FuncCall(_source, thisObj, args, methodName);
            var ret = CallMethod(thisObj, methodName, args, call);
            // A null result means no matching method, a pending parser exception, or an evaluation
            // that yielded null; each of these is handed to the base definition.
            if (ret == null)
                return (base.CallMethod(thisObj, methodName, args));
            return ret;
        }

        public IInstance CallMethod(IInstance thisObj, string methodName, IArguments args, IFuncCall call)
        {
            var method = getMethod(methodName, args);
            if (method == null || Parser.IsException) 
                return null;

            return Interpreter.EvalInstance(call, method);
        }  

        public override IReference CallProperty(IInstance thisObj, string propertyName)
        {
            // Fields declared in code live in the instance's InstanceData; instances whose RawData
            // is something else go straight to the base lookup.
            var data = thisObj.RawData as InstanceData;
            IReference retVal = null;
            if(data!=null)
                retVal = data.GetProperty(propertyName);
            if (retVal == null)
                retVal = base.CallProperty(thisObj, propertyName);
            return retVal;
        }

        public InstanceData GetInstanceData()
        {
            // Each field becomes a Reference named after the field and typed by its full type
            // name, e.g. a field int count gives the key count with type System.Int32;
            // Dictionary.Add throws if a name repeats.
            var variables = from CodeElement el in _element.Members where el is CodeVariable2 select el as CodeVariable2;

            var data = new Dictionary<string, IReference>();

            foreach (var v in variables)
            {
                var reference = new Reference(v.Name, v.Type.AsFullName);
                data.Add(v.Name, reference);
            }

            return new InstanceData(data);
        }

        bool _isComponent;

        public override IInstance Construct(IArguments args)
        {
            var retVal = ImplicitConstruct();
            // The instance is registered with the calling FuncCall before the constructor body
            // runs, so it is recorded even if that body stops with an exception.
            if (_isComponent && args.Call != null)
                args.Call.AddComponent(retVal as InstanceComponent);

            // C# constructors carry the class name, so they are looked up like methods under
            // _element.Name; when none matches the arguments, the instance is returned without a
            // constructor call.
            var construct = getMethod(_element.Name, args);

            if (construct != null)
            {
                var call = new FuncCall(_source, retVal, args, _element.Name);
                Interpreter.EvalInstance(call, construct);
            }

            return retVal;
        }

        public override IDefinition GetDefinition(string childName)
        {
            // Own members are searched before the enclosing class or namespace, so a nested class
            // shadows a sibling of the same name, and the first match wins.
            var elements = new List<CodeElements>();
            elements.Add(_element.Members);
            if (_element.Parent != null)
            {
                if (_element.Parent is CodeClass2)
                    elements.Add((_element.Parent as CodeClass2).Members);
                if (_element.Parent is CodeNamespace)
                    elements.Add((_element.Parent as CodeNamespace).Members);
            }
            
            foreach (var members in elements)
            {
                var classes = findCodeElements<CodeClass2>(members, childName);
                if (classes.Length != 0)
                    return new ClassDef(_source, classes[0] as CodeClass2);
            }

            return base.GetDefinition(childName);
        }

        public override string Type
        {
            get 
            {
                return _element.FullName;
            }
        }
    }
}
