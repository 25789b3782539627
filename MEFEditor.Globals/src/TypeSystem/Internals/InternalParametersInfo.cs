/*
 * Wraps each given parameter in a Parameter bound to the supplied TypeSystemInfo and exposes the
 * results as an array in the same order.
 */
using MEFEditor.ExtensionPoints;
using MEFEditor.Globals.TypeSystem.Primitives;
using System.Collections.Generic;
using System.Linq;

namespace MEFEditor.Globals.TypeSystem.Internals
{
    /// <summary>
    /// incializuje parametry
    /// </summary>
    class InternalParametersInfo : IParametersInfo
    {
        public InternalParametersInfo(IParameter[] parameters, TypeSystemInfo typeInfo)
        {
            // A null array is treated as empty, so Parameters is never null.
            if (parameters == null)
                parameters = new IParameter[0];
            List<IParameter> par = new List<IParameter>();

            foreach (IParameter param in parameters)
                par.Add(new Parameter(param, typeInfo));
            Parameters = par.ToArray();
        }



        public IParameter[] Parameters
        {
            get;
            private set;
        }
    }
}
