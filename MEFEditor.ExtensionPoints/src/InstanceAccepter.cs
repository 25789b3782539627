/*
 * Builds an edit that makes one instance accept another by inserting a call statement. Accept
 * finds a common scope of both instances, builds a call from the caller's variable, an optional
 * property, the method name and the callee's variable, and writes it as a line at the shared
 * position. The call is written through the transformation that comes with the scope, not the one
 * passed in.
 */
using System.Collections.Generic;
using System.Linq;

namespace MEFEditor.ExtensionPoints
{
    public class InstanceAccepter: IInstanceAccepter
    {
        readonly IInterpretingInfo _info;
        readonly string _methName;
        readonly string _property;
        readonly IInstance _instance;

        public InstanceAccepter(IInstance thisObj, string methodName)
        {
            this._info = thisObj.InterpretingInfo;
            this._methName = methodName;
            this._instance = thisObj;
        }
        public InstanceAccepter(IInstance thisObj, string property, string methodName)
        {
            this._info = thisObj.InterpretingInfo;
            this._methName = methodName;
            this._instance = thisObj;
            this._property = property;
        }

        /// <summary>
        /// Intersection of the methods the interpreter reports for this instance and for the
        /// accepted one.
        /// </summary>
        IInterpretedMethod[] commonMethods(IInstance accepted)
        {
            var set=new HashSet<IInterpretedMethod>(_info.GetMethods(_instance));
            set.IntersectWith(_info.GetMethods(accepted));
            return set.ToArray();
        }

        public IEditTransformation Accept(IInstance instance, IEditTransformation origTransformation)
        {
            CommonScopeResult scopeResult=StandardEditations.GetCommonScope(_instance, instance, origTransformation);
            // No point exists where both variables are in scope, so no edit is offered.
            if(scopeResult==null)
                return null;//classes must be used instead

            ILanguageDefinition lang=scopeResult.CommonPosition.Language;

            string callerName=scopeResult.Scope1.VariableName,
                calleName=scopeResult.Scope2.VariableName;

            // The call is assembled by the position's language. For example, caller "a", property
            // "Items", method "Add" and callee "b" go through Property(a, Items) and then
            // Call(..., Add, b).
            object call=callerName;
            if(this._property!=null)
                call=lang.Property(call, this._property);

            call=lang.Call(call, this._methName, calleName);

            object line=lang.Line(call);

            // CommonPosition belongs to the space of scopeResult.Transformation, which may be a
            // shifting transformation rather than origTransformation.
            return StandardTransformations.Write(scopeResult.CommonPosition, scopeResult.Transformation, line);
        }
    }
}
