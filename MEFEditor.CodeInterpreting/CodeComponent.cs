/*
 * Represents a class from the code model as a composable component, and finds and runs the points
 * from which it is explored. Explore collects methods marked with ExplorePointAttribute and runs
 * each through runCompositionPoint; when there are none it falls back to a parameterless
 * constructor, and when that is missing too it offers an editation that adds one. Only a component
 * built with an ISource can be explored, while one built around an existing IInstance just exposes
 * that instance. Instances are created through a new ClassDef over the given class that shares
 * this component's source.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.ComponentModel.Composition;
using EnvDTE;
using EnvDTE80;
using MEFEditor.Globals;

namespace MEFEditor.CodeInterpreting
{
    public partial class CodeComponent : Composable,IComponent
    {
        ISource _source;
        IInstance _instance;

        /// <summary>
        /// Reset at the start of each Explore; CompositionPoints and Editations hand out array
        /// copies of these lists.
        /// </summary>
        List<IFuncCall> _compositionPoints = new List<IFuncCall>();
        List<IEditation> _editations = new List<IEditation>();

        public CodeComponent(CodeClass2 cls,ISource source)
        {
            SourceClass = cls;
            _source = source;
        }

        /// <summary>
        /// Without a source this component cannot be explored, and Explore throws for it.
        /// </summary>
        public CodeComponent(CodeClass2 cls, IInstance instance)
        {
            SourceClass = cls;
            _source = null;
            _instance = instance;
        }

        public CodeClass2 SourceClass { get;private set; }

        public CodeAttribute2[] CompositionPointAttributes
        {
            get
            {
                var methods = from CodeElement el in SourceClass.Members where el is CodeFunction2 select el as CodeFunction2;
                var attributes = new List<CodeAttribute2>();

                // Only the first ExplorePointAttribute of a method is taken, so each method
                // contributes at most one entry; a method whose attributes cannot be read is
                // skipped by the empty catch.
                foreach (var m in methods)
                    try
                    {
                        foreach (CodeAttribute2 attr in m.Attributes)
                            if (attr.FullName == typeof(ExplorePointAttribute).FullName)
                            {
                                attributes.Add(attr);
                                break;
                            }
                    }
                    catch { }

                return attributes.ToArray();
            }
        }

        public string FullName
        {
            get 
            {
                return SourceClass.FullName;
            }
        }

        public IFuncCall[] CompositionPoints
        {
            get
            {
                return _compositionPoints.ToArray();
            }
        }

        public object GetDrawing
        {
            get { throw new NotImplementedException(); }
        }

        public IEditation[] Editations
        {
            get
            {
                return _editations.ToArray();
            }
        }

        /// <summary>
        /// Finds the first function member named like the class and taking no parameters, which is
        /// the parameterless constructor; returns null if there is none.
        /// </summary>
        private CodeFunction2 defaultCompositionPoint()
        {
            var clsName = SourceClass.Name;
            foreach (var member in SourceClass.Members)
            {
                if (!(member is CodeFunction2))
                    continue;

                var func = member as CodeFunction2;

                if (func.Name != clsName)
                    continue;

                if (func.Parameters.Count != 0)
                    continue;

                return func;
            }
            
            return null;
        }

        public void Explore()
        {
            if (_source == null)
                throw new NullReferenceException("Cannot explore this component");

            // Composition points from an earlier exploration are discarded before the checks
            // below, so a call that then throws leaves none of them behind.
            _compositionPoints.Clear();
            if (SourceClass == null)
                throw new NotSupportedException("Component isn´t CodeClass2");

            if (SourceClass.IsShared)
                throw new NotImplementedException("Component on static class");

            var noCompositionPoints = true;
            _editations.Clear();
            foreach (var attr in CompositionPointAttributes)
            {
                var funcParent = attr.Parent as CodeFunction2;
                // The attributes come from CompositionPointAttributes, which reads them from
                // function members, so their parent is expected to be a CodeFunction2.
                if (funcParent == null)
                    throw new NotSupportedException("ExplorePoint is supported only on CodeFunction2 element");

                runCompositionPoint(attr, funcParent);

                noCompositionPoints = false;
            }

            CodeFunction2 defaultPoint;
            // The default point is tried only when no attribute-marked point exists, so explicit
            // points take precedence over the constructor.
            if (noCompositionPoints)
            {
                defaultPoint = defaultCompositionPoint();
                if (defaultPoint != null)
                    runCompositionPoint(null, defaultPoint);
            }
            else
                defaultPoint = null;

            // The editation adds a public constructor named after the class with no parameters,
            // which a later exploration would pick up as the default point.
            if ((defaultPoint == null) && noCompositionPoints)
                _editations.Add(new ActEditation(() => SourceClass.AddFunction(SourceClass.Name, vsCMFunction.vsCMFunctionConstructor, null, Type.Missing, vsCMAccess.vsCMAccessPublic, System.Reflection.Missing.Value), "Add default composition point"));
        }

        /// <summary>
        /// The out parameter gives callers the ClassDef used for construction along with the new
        /// instance.
        /// </summary>
        IInstance createInstance(CodeClass2 codeClass,IArguments args, out ClassDef definition)
        {
            definition = new ClassDef(_source, codeClass);
            return definition.Construct(args);
        }

        public IInstance CreateInstance(CodeClass2 codeClass,IArguments args)
        {
            ClassDef def;
            return createInstance(codeClass, args, out def);
        }

        public IInstance Instance
        {
            get { return _instance; }
        }

        public override ComposableDescription[] Description
        {
            get
            {
                return new ComposableDescription[] { new ComposableDescription("Name", SourceClass.FullName) };
            }
        }
    }
}
