/*
 * Defines a class found in the Visual Studio code model. Construction makes an instance with empty
 * InstanceData and then runs the class's constructor body through the interpreter. A method call
 * is resolved to a syntax node and evaluated in a new FuncCall on the given instance. Each call
 * builds its own FuncCall from the stored source, the target instance, the arguments and the
 * method name.
 */
using System;
using EnvDTE80;
using MEFEditor.Globals;

namespace MEFEditor.Interpreting
{
    class ClassDef : IDefinition
    {
        CodeClass2 _element;
        ISource _source;

        /// <summary>
        /// Both arguments are required; a null one throws before any field is set.
        /// </summary>
        public ClassDef(ISource source, CodeClass2 codeClass)
        {
            if (source == null || codeClass == null)
                throw new NullReferenceException();
            _element = codeClass;
            _source = source;
        }

        private INodeAST getMethod(string methodName, IArguments args)
        {
            throw new NotImplementedException();
        }

        public IInstance CallMethod(IInstance thisObj, string methodName, IArguments args)
        {
            INodeAST node = getMethod(methodName, args);

            FuncCall call = new FuncCall(_source,thisObj, args, methodName);

             return Interpreter.EvalInstance(call, node);
        }

        /// <summary>
        /// The constructor is looked up under the class name with the given arguments. When none is
        /// found, the bare instance is returned, and the value the constructor body evaluates to is
        /// discarded either way.
        /// </summary>
        public IInstance Construct(IArguments args)
        {
            Instance instance = new Instance(this, new InstanceData());

            INodeAST constructor = getMethod(_element.Name, args);
            if (constructor != null)
            {
                FuncCall call = new FuncCall(_source, instance, args, _element.Name);
                Interpreter.EvalInstance(call, constructor);
            }
            return instance;
        }

        public IReference CallProperty(IInstance thisObj, string propertyName)
        {
            throw new NotImplementedException();
        }

        public IInstance CallBinOperator(IInstance op1, string OperatorName, IInstance op2)
        {
            throw new NotImplementedException();
        }

        public IInstance CallUnOperator(IInstance op1, string OperatorName, bool prefix = true)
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
