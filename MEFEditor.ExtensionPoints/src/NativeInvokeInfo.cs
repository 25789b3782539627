/*
 * Describes a natively implemented method: it keeps the instructions object and return type and
 * builds one parameter description per given type name. ParameterInfo carries only a name and a
 * type; SetParametric marks the last parameter as params, which MethodTools.Match then lets absorb
 * extra arguments.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace MEFEditor.ExtensionPoints
{
    public class NativeInvokeInfo : IInvokeInfo
    {
        List<ParameterInfo> _parList;

        public IParameter[] Parameters { get; private set; }
        public string ReturnType { get; private set; }
        public string Language { get { return "native_method"; } }
        public object Instructions { get; private set; }
        public bool IsOverride { get; set; }
        public bool IsStatic { get; set; }
        public bool IsConstructor { get; set; }
        public IDependency[] Dependencies { get { return null; } }

        public NativeInvokeInfo(NativeInstructions instructions, string returnType, params string[] paramTypes)
        {
            Instructions = instructions;
            ReturnType = returnType;
            _parList = new List<ParameterInfo>();
            var ind = 1;
            foreach (var type in paramTypes)
            {
                // Names are 1-based: types ("int", "string") give p_1 and p_2.
                _parList.Add(new ParameterInfo(String.Format("p_{0}", ind), type));
                ind++;
            }
            // The array holds the same ParameterInfo objects as _parList, so a later SetParametric
            // is visible through Parameters.
            Parameters = _parList.ToArray();
        }

        public void SetParametric()
        {
            // Needs at least one parameter; with none, index -1 throws.
            _parList[_parList.Count - 1].IsParam = true;
        }


        public bool IsDirty { get; set; }
    }

    class ParameterInfo : IParameter
    {
        public string Name { get; private set; }
        public string Type { get; private set; }
        /// <summary>
        /// Never assigned, so Match treats every such parameter as having no default.
        /// </summary>
        public IInvokeInfo DefaultValueInstructions { get; private set; }
        public bool IsOutput { get; private set; }
        public bool IsRef { get; private set; }
        public bool IsParam { get; internal set; }

        public ParameterInfo(string name, string type)
        {
            Name = name;
            Type = type;
        }
    }
}
