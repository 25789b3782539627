/*
 * Describes a wanted method by name, static and constructor flags and the types of the supplied
 * arguments, and tests candidate methods against that description. Argument types are appended one
 * at a time before Match is called. A trailing parameter marked IsParam may absorb any number of
 * extra arguments or be left unfilled; every other parameter needs exactly one argument whose type
 * satisfies Is against the parameter's type.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using MEFEditor.ExtensionPoints;

namespace MEFEditor.Parsing.MethodSearching
{
    public class MethodSearchingPattern : IMethodSearchingPattern
    {
        string _methodName;
        bool _isConstructor;
        bool _isStatic;

        List<IType> _types = new List<IType>();
        public MethodSearchingPattern(string methodName)
        {
            _methodName = methodName;
        }

        public void AddArgumentsType(IType type)
        {
            if (type == null)
                throw new ArgumentNullException("type");
            _types.Add(type);
        }

        public bool Match(IMethodInfo info)
        {
            IParameter[] parameters = info.ParametersInfo.Parameters;
            if (info.IsConstructor != IsConstructor)
                return false;
            if (info.IsStatic != IsStatic)
                return false;
            if (IsConstructor == false)
            {
                // Constructors are matched by flags and argument types only, never by name.
                if (_methodName != info.Signature)
                    return false;
            }
            if (parameters.Length == 0 && _types.Count > 0)
                return false;
            // One argument fewer than parameters still passes here, for a trailing params
            // parameter left empty; the check after the loop decides whether it really is one.
            if (_types.Count < parameters.Length - 1) // less types than count of user arguments
                return false;

            int i;

            int lastParamIndex = -1;
            // Surplus arguments past the last parameter are all checked against that last
            // parameter, which must be IsParam. Example: parameters (int, params P) with argument
            // types int, x, y map to indices 0, 1, 1.
            for (i = 0; i < _types.Count; i++)
            {
                if (parameters.Length > i)
                    lastParamIndex = i;
                else if (parameters[lastParamIndex].IsParam == false)
                    return false;

                if (_types[i].Is(parameters[lastParamIndex].Type) == false)
                    return false;
            }

            // all parameters were prepared by user, now decide if the rest of them is param
            if (lastParamIndex + 1 != parameters.Length)
            {
                if (parameters[lastParamIndex + 1].IsParam)
                    return true;
                return false;
            }
            return true;
        }

        public bool IsConstructor
        {
            get { return this._isConstructor; }
            set { this._isConstructor = value; }
        }

        public bool IsStatic
        {
            get { return this._isStatic; }
            set { this._isStatic = value; }
        }

        public string Signature
        {
            get { return _methodName; }
        }

        public IType[] ArgumentTypes
        {
            get { return _types.ToArray(); }
        }

        /// <summary>
        /// Any return type matches.
        /// </summary>
        public string ReturnType
        {
            get { return null; }
        }
    }
}
