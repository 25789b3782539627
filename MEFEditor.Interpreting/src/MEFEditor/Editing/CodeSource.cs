/*
 * Drives interpretation of code in Visual Studio's code model through the DTE automation object.
 * StartExploring finds explore-point attributes, creates an instance of each marked method's class
 * and calls that method on it. CreateInstance keeps one ClassDef per code class for this source.
 * Success reports whether the last exploring run went through all explore points.
 */
using System;
using System.Collections.Generic;
using EnvDTE80;
using MEFEditor.Interpreting;
using MEFEditor.Globals;

namespace MEFEditor.Editing
{
    public partial class CodeSource : ISource
    {
        private DTE2 _dte2;
        /// <summary>
        /// One definition per code class, created on first use and reused by later CreateInstance
        /// calls on this source.
        /// </summary>
        private Dictionary<CodeClass2, IDefinition> _definitions = new Dictionary<CodeClass2, IDefinition>();

        public CodeSource(DTE2 dte2)
        {
            if (dte2 == null)
                throw new NullReferenceException("dte2 cannot be null");
            _dte2 = dte2;
        }

        public IInstance[] ExploredItems
        {
            get;
            private set;
        }

        /// <summary>
        /// Success is cleared first and set only after every explore point has run, so any
        /// exception thrown on the way leaves it false. Each point must sit on a function inside a
        /// non-static class; the class is constructed with no arguments before the method is called
        /// with arguments that getArguments builds from the attribute and the instance.
        /// </summary>
        public void StartExploring()
        {
            Success = false;
            if (_dte2 == null)
                throw new NullReferenceException("_dte2 got null");
            CodeAttribute2[] explPoints = getExplorePointAttr();
            foreach (var expPoint in explPoints)
            {
                CodeFunction2 func = expPoint.Parent as CodeFunction2;
                if (func == null)
                    throw new NotSupportedException("ExplorePoint is supported only on CodeFunction2 element");
                CodeClass2 ownerClass = func.Parent as CodeClass2;
                if (ownerClass == null)
                    throw new NotSupportedException("ExplorePoint is supported only in CodeClass2 element");
                if (ownerClass.IsShared)
                    throw new NotImplementedException("ExplorePoint na staticke tride");
                IInstance instance = CreateInstance(ownerClass, new ArgumentsObject());
                IArguments methodArgs = getArguments(expPoint, instance);
                instance.EvalMethod(func.Name, methodArgs);
            }
            Success = true;
        }

        private CodeAttribute2[] getExplorePointAttr()
        {
            throw new NotImplementedException();
        }

        public bool Success
        {
            get;
            private set;
        }

        public string LastError
        {
            get;
            private set;
        }

        public IInstance CreateInstance(CodeClass2 codeClass, IArguments args)
        {
            if (!_definitions.ContainsKey(codeClass))
                _definitions.Add(codeClass, new ClassDef(this, codeClass));
            return _definitions[codeClass].Construct(args);
        }


        public void ThrowException(string message)
        {
            throw new NotImplementedException();
        }


        public bool IsException { get { throw new NotImplementedException(); } }
    }


}
