/*
 * Overload resolution and signature comparison over IMethodInfo descriptions. Match scores how
 * well argument types fit a method's parameters by summing IType.Metric costs, with Int32.MaxValue
 * meaning not applicable. GetOverloadMatch uses that score to pick the cheapest among a type's
 * constructors or named overloads. GetDeclarationMatch and ParametersMatch instead require exact
 * agreement of type names, flags and out markers, to find the method answering a declaration.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace MEFEditor.ExtensionPoints
{
    public static class MethodTools
    {
        /// <summary>
        /// Projects each argument instance to its type, keeping the collection's order.
        /// </summary>
        public static int Match(IMethodInfo info, ICollection<IInstance> args)
        {
            var typesList = new List<IType>();
            foreach (var arg in args) typesList.Add(arg.Type);
            return Match(info, typesList.ToArray());
        }

        public static int Match(IMethodInfo info, IType[] argTypes)
        {
            IParameter[] pms = info.ParametersInfo.Parameters;
            int totalCost = 0;
            int i = 0;
            int j = 0;
            IParameter par;
            IType arg;
            bool fail = false;
            // Pairs parameters with arguments left to right; once arguments run out, a params or
            // defaulted parameter may stay unfilled, while any other parameter fails the match.
            for (i = 0; i < pms.Length && !fail; i++)
            {
                par = pms[i];
                if (j < argTypes.Length)
                {
                    arg = argTypes[j];
                    totalCost += parameterMetric(par, arg, ref fail);
                    j++;
                }
                else
                {
                    if (par.IsParam || par.DefaultValueInstructions != null)
                        continue;
                    fail = true;
                }
            }
            // Leftover arguments all bind to the last parameter, which must be params, else the
            // method is rejected at once. With (int a, params object[] rest) and three arguments,
            // the loop above costs a and rest against the first two, and this loop costs rest
            // against the third.
            while (j < argTypes.Length && !fail)
            {
                if (pms.Length > 0 && (par = pms.Last()).IsParam)
                {
                    arg = argTypes[j];
                    totalCost += parameterMetric(par, arg, ref fail);
                    j++;
                }
                else return Int32.MaxValue;
            }
            // A failed parameter may already have added Int32.MaxValue to the sum; the total is
            // replaced here, so failure always reads as Int32.MaxValue and lower totals mean
            // better fits. No parameters and no arguments cost 0.
            if (fail)
                totalCost = Int32.MaxValue;
            return totalCost;
        }

        /// <summary>
        /// returns metric for applying types to parameter including case of pramas
        /// in case of failure turns fail to true
        /// </summary>
        static int parameterMetric(IParameter par, IType arg, ref bool fail)
        {
            // When no conversion exists, a params parameter gets a second chance: if its type name
            // contains the argument's full name, as "System.Int32[]" contains "System.Int32", the
            // cost is 1.
            var met = arg.Metric(par.Type);
            if (met == Int32.MaxValue)
            {
                if (par.IsParam)
                {
                    if (par.Type.Contains(arg.FullName))
                        met = 1;
                    else fail = true;
                }
                else fail = true;
            }
            return met;
        }

        /// <summary>
        /// Returns the first constructor in type.Constructors order with the requested static flag
        /// and no parameters, or null.
        /// </summary>
        public static IMethodInfo GetParamLessCtor(IType type, bool isStatic)
        {
            foreach (var info in type.Constructors)
            {
                if (info.IsStatic != isStatic)
                    continue;
                if (info.ParametersInfo.Parameters.Length == 0)
                    return info;
            }
            return null;
        }

        public static bool ParametersMatch(IParameter[] p1, IParameter[] p2)
        {
            var p2Resolved = new List<string>();
            foreach (var par in p2)
                p2Resolved.Add(par.Type);
            // p2's declared type names serve as its resolved types.
            return NonResolvedParametersMatch(p1, p2, p2Resolved.ToArray());
        }

        public static bool NonResolvedParametersMatch(IParameter[] p1, IParameter[] p2, string[] resolvedP2)
        {
            // All three arrays must have equal length; then each position must agree on type name
            // and out flag, while names and ref flags are not compared.
            if (p1.Length != p2.Length || resolvedP2.Length != p1.Length)
                return false;
            for (int i = 0; i < p1.Length; i++)
            {
                var par1 = p1[i];
                var par2 = p2[i];
                if (par1.Type != resolvedP2[i] || par1.IsOutput != par2.IsOutput)
                    return false;
            }
            return true;
        }
        
        public static IMethodInfo GetDeclarationMatch(IMethodInfo declaration, IMethodInfo[] methods)
        {
            // Returns the first method agreeing with the declaration on signature, return type,
            // virtual, static and constructor flags and parameters, or null.
            foreach (var info in methods)
            {
                if (info.Signature != declaration.Signature)
                    continue;
                if (info.ReturnType != declaration.ReturnType)
                    continue;
                if (info.IsVirtual != declaration.IsVirtual)
                    continue;
                if (info.IsStatic != declaration.IsStatic)
                    continue;
                if (info.IsConstructor != declaration.IsConstructor)
                    continue;
                if (!ParametersMatch(info.ParametersInfo.Parameters, declaration.ParametersInfo.Parameters))
                    continue;
                return info;
            }
            return null;
        }

        public static IMethodInfo GetOverloadMatch(IType type, IMethodSearchingPattern pattern)
        {
            // Constructors when the pattern asks for one, else overloads of the signature; a null
            // array yields null.
            IMethodInfo[] match = pattern.IsConstructor ? type.Constructors : type.GetOverloads(pattern.Signature);
            IMethodInfo bestMatch = null;
            int cost = Int32.MaxValue;
            if (match != null)
            {
                foreach (var info in match)
                {
                    if (info.IsStatic != pattern.IsStatic)
                        continue;
                    if (pattern.ReturnType != null && pattern.ReturnType != info.ReturnType)
                        continue;
                    int met = Match(info, pattern.ArgumentTypes);
                    // Strict less-than keeps the earlier candidate on ties, and a candidate
                    // costing Int32.MaxValue is never chosen, so null means nothing applies.
                    if (met < cost)
                    {
                        cost = met;
                        bestMatch = info;
                    }
                }
            }
            return bestMatch;
        }
    }
}
