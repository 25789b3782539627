/*
 * Binds a method definition's invoke information and parameters to a method info and to the type
 * that creates it. Construction rejects abstract declarations, which have no invoke info, and
 * takes a numeric ID from definitions that carry one. Both ordering and text come from the method
 * info.
 */
using System;
using MEFEditor.ExtensionPoints;

namespace MEFEditor.Globals
{
    /// <summary>
    /// Represents internal method 
    /// </summary>
    internal class InternalMethod : IMethod, IComparable<IMethod>
    {
        InternalMethodInfo _methodInfo;
        /// <summary>
        /// Initializes new instance of InternalMethod class with given containing type and method information provider
        /// </summary>
        /// <param name="type">Type where this method is declared</param>
        /// <param name="definition">Method definition provider</param>
        /// <param name="methodInfo">Method information provider</param>
        public InternalMethod(InternalType type,IMethodDefinition definition, InternalMethodInfo methodInfo)
        {
            _methodInfo = methodInfo;
            // A null parameter array becomes an empty one, so ParametersInfo.Parameters is never
            // null.
            ParametersInfo = new InternalParametersInfo(definition.Parameters);
            InvokeInfo = definition.InvokeInfo;
            if (InvokeInfo == null)
            {
                // An abstract declaration arrives as a definition with null InvokeInfo.
                // InternalType keeps such methods as must-implement infos and does not create a
                // method for them.
                throw new NullReferenceException("definition.InvokeInfo cannot be null. Possible mistaken meaning of InvokeInfo==null, IMethod cannot be created for abstract method declaration");
            }
            if (MethodInfo == null)
            {
                throw new NullReferenceException("methodInfo cannot be null");
            }

            if (definition is ITraceableMethodDefinition)
            {
                // Definitions without an ID leave MethodID at 0. InternalType.AddMethod treats 0
                // as having no ID and does not index such a method by number.
                MethodID = (definition as ITraceableMethodDefinition).ID;
            }
            ContainingType = type;
        }

        #region IMethod Members

        /// <summary>
        /// Information about method
        /// </summary>
        public IMethodInfo MethodInfo
        {
            get
            {
                return _methodInfo;
            }
        }

        #endregion

        #region IInterpretedMethod Members

        public IInvokeInfo InvokeInfo
        {
            get;
            private set;
        }

        internal int MethodID
        {
            get;
            private set;
        }
        #endregion


        #region IComparable<IMethod> Members

        public int CompareTo(IMethod other)
        {
            // Ordering is taken entirely from the method infos, so two methods with equal infos
            // compare as equal even when their types differ.
            return _methodInfo.CompareTo(other.MethodInfo);
        }

        #endregion

        
        public IType ContainingType
        {
            get;
            private set;
        }

        public override string ToString()
        {
            return _methodInfo.ToString();
        }

        public IParametersInfo ParametersInfo
        {
            get;
            private set;
        }
    }
}
