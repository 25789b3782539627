using MEFEditor.ExtensionPoints;

namespace MEFEditor.Parsing.MethodSearching
{
    /// <summary>
    /// Pattern to get single method (getter or setter), which is named only by property name.
    /// </summary>
    class PropertySearchingPattern : IMethodSearchingPattern
    {
        private bool _isStatic;
        private string _name;
        private string _prefixed;
        private PropertySearchingPattern() { }

        /// <summary>
        /// Gets pattern matching setter method for given property
        /// </summary>
        /// <param name="name">name of property to get setter of</param>
        /// <returns></returns>
        public static PropertySearchingPattern SetterPattern(string name, bool isStatic)
        {
            return getPattern("set_", name, isStatic);
        }
        /// <summary>
        /// Gets pattern matching getter method for given property
        /// </summary>
        /// <param name="name">name of property to get getter of</param>
        /// <returns></returns>
        public static PropertySearchingPattern GetterPattern(string name, bool isStatic)
        {
            return getPattern("get_", name, isStatic);
        }
        private static PropertySearchingPattern getPattern(string prefix, string name, bool isStatic)
        {
            // Keeps both spellings so that Match accepts either.
            return new PropertySearchingPattern { _isStatic = isStatic, _name = name, _prefixed = prefix + name };
        }
        public bool Match(IMethodInfo methodInfo)
        {
            // Accepts a signature equal to the bare name or to the prefixed one. Example: "Count"
            // matches "Count" and "get_Count".
            string signature = methodInfo.Signature;
            if (signature == _name || signature == _prefixed)
                return true;
            return false;
        }

        public string Signature
        {
            get { return _prefixed; }
        }

        public bool IsConstructor
        {
            get { return false; }
        }

        public bool IsStatic
        {
            get { return _isStatic; }
        }

        /// <summary>
        /// Argument and return types are not matched.
        /// </summary>
        public IType[] ArgumentTypes
        {
            get { return null; }
        }

        public string ReturnType
        {
            get { return null; }
        }
    }
}
