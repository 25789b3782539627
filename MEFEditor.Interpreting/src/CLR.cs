/*
 * Caches one ClassDef per source and code class in a static two-level dictionary, and constructs
 * an instance of the class from it with an empty argument list.
 */
using System;
using System.Collections.Generic;
using EnvDTE80;
using MEFEditor.Globals;

namespace MEFEditor.Interpreting
{
    class CLR
    {
        /// <summary>
        /// Keyed first by source, then by code class; entries are created on first request and kept
        /// for the life of the process, so repeated requests share one definition.
        /// </summary>
        static Dictionary<ISource, Dictionary<CodeClass2, IDefinition>> _expPoints = new Dictionary<ISource,Dictionary<CodeClass2,IDefinition>>();

        private static IInstance CreateInstance(ISource source, CodeClass2 codeClass)
        {
            if (codeClass == null)
                throw new NullReferenceException("codeClass cannot be null");
            if (source == null)
                throw new NullReferenceException("point cannot be null");

            if( !_expPoints.ContainsKey(source) )
                _expPoints.Add(source, new Dictionary<CodeClass2,IDefinition>());

            Dictionary<CodeClass2, IDefinition> defDict = _expPoints[source];

            if (!defDict.ContainsKey(codeClass))
                defDict.Add(codeClass, new ClassDef(source, codeClass));

            return defDict[codeClass].Construct( new ArgumentsObject() );
        }
    }
}
