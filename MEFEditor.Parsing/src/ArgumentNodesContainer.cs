/*
 * Collects the resolved argument values of one call together with a method-searching pattern named
 * after the call, so the pattern's argument types stay in step with the argument list, one added
 * at a time.
 */
using System.Collections.Generic;
using System.Linq;
using MEFEditor.ExtensionPoints;
using MEFEditor.Parsing.MethodSearching;

namespace MEFEditor.Parsing
{
    class ArgumentNodesContainer
    {
        private MethodSearchingPattern _pattern;
        private List<ICodeValueProvider> _arguments = new List<ICodeValueProvider>();

        public ArgumentNodesContainer(string methodName)
        {
            _pattern = new MethodSearchingPattern(methodName);
        }

        public MethodSearchingPattern Pattern
        {
            get { return _pattern; }
        }

        public void AddArgument(ICodeValueProvider argument)
        {
            // The type goes to the pattern before the value is stored, so a null ReturnedType
            // throws here and nothing is added.
            _pattern.AddArgumentsType(argument.ReturnedType);
            _arguments.Add(argument);
        }

        public ICodeValueProvider[] Arguments
        {
            get { return _arguments.ToArray(); }
        }
    }
}
