/*
 * Edits offered on composition code. Each edit carries a description, an optional source position
 * and the call it belongs to, and gains one capability through an interface: running an action,
 * removing a reference, accepting another instance or writing text. CreationEdits is a static
 * registry of constructor parameter lists by class name, which NewObjEditation reads to build a
 * declaration with values asked from the user. ComposeEditation and AcceptEditation create a
 * WrEditation first, so the instance can resolve its variable name for that edit's position before
 * the text is written.
 */
using EnvDTE;
using EnvDTE80;
using Microsoft.VisualBasic;
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition.Primitives;
using System.Linq;
using System.Text;
using System.Windows.Forms;

namespace MEFEditor.Globals
{
    // base
    public class Editation : IEditation
    {
        protected Editation()
        { 
            // Edits are public by default; AcceptEditation turns this off in its constructor.
            IsPublic = true;
        }

        public bool IsPublic { get; set; }

        public string OldValue { get; set; }
        public string Description { get; protected set; }

        public IPosition Position { get; protected set; }

        public IFuncCall Call { get; protected set; }

        /// <summary>
        /// Allows any parent by default; ExcludeEditation narrows this with its condition delegate.
        /// </summary>
        public virtual bool AcceptParent(object parent)
        {
            return true;
        }
    }

    public static class CreationEdits
    {
        /// <summary>
        /// Each call appends another list, so registering the same class twice gives it two
        /// parameter lists instead of replacing the first.
        /// </summary>
        public static void Register(string className, parameter[] parameters)
        {
            if (!_classes.ContainsKey(className))
                _classes.Add(className, new List<parameter[]>());
            _classes[className].Add(parameters);
        }

        public static string[] Classes { get { return _classes.Keys.ToArray(); } }

        static Dictionary<string, List<parameter[]>> _classes = new Dictionary<string, List<parameter[]>>();
        /// <summary>
        /// Returns null for an unregistered class, otherwise an array of its lists in registration
        /// order.
        /// </summary>
        public static parameter[][] Parameters(string className)
        {
            if (!_classes.ContainsKey(className))
                return null;
            return _classes[className].ToArray();
        }
    }

    // others
    public class ComposeEditation : Editation, IActionable
    {
        IInstance _catalog;
        public ComposeEditation(IFuncCall call, IInstance catalog)
        {
            Call = call;
            Description = "Add to composition";
            _catalog = catalog;
        }

        public void RunAction()
        {
            // Writes after the catalog's last removing reference. The user picks the container
            // name, e.g. compositioncontainer1_obj, giving "var compositioncontainer1_obj = new
            // CompositionContainer(src);".
            var strip = _catalog.LastRemovingReference.RemovingStrip.AfterStrip;
            var edit = new WrEditation(strip, Call, "WriteCompose");
            var src = _catalog.GetScopeNameFor(edit);
            var name = ValueProviders.NameProvider("CompositionContainer", Call);
            edit.Write("var " + name + " = new CompositionContainer(" + src + ");" + Environment.NewLine);
        }
    }
    
    // exclude
    public class ExcludeEditation : Editation, IRemoveable
    {
        RemovingReference _ref;
        Condition _condition;
        /// <summary>
        /// Works on the parent reference, not the given one. It flags the given reference as having
        /// a side effect, stores the parent and sits after the parent's strip. A reference without
        /// a parent throws.
        /// </summary>
        public ExcludeEditation(RemovingReference reference, IFuncCall call, Condition condition)
        {
            if (reference.Parent == null)
                throw new NotImplementedException();

            reference.HasSideEffect = true;

            var strip = reference.Parent.RemovingStrip;
            _ref = reference.Parent;
            Call = call;
            Position = strip.AfterStrip.Position;
            Description = "Exclude";
            _condition = condition;
        }

        public override bool AcceptParent(object parent)
        {
            return _condition(parent);
        }

        public void Remove()
        {
            // RemovingHandler climbs from this reference to its first optional ancestor, so more
            // than the parent itself may be removed.
            RemovingHandler.RemoveReference(_ref);
        }
    }

    // accept
    public class AcceptEditation : Editation, IAcceptable
    {
        private string _member;
        private IInstance _instance;
        private Condition _condition;
        public AcceptEditation(IFuncCall call, IInstance instance, string acceptingMember, Condition condition)
        {
            Call = call;
            Description = "Accept";
            _condition = condition;
            _instance = instance;
            _member = acceptingMember;
            IsPublic = false;
        }

        /// <summary>
        /// Returns a write edit holding the accept statement, or null. Both instances are located
        /// by their first removing reference and must share a source element. The statement goes
        /// after whichever appears later: offsets 120 for the accepting instance and 40 for the
        /// other pick the accepting strip, while equal offsets pick the inspected one. Null also
        /// results when either instance has no scope name for the edit.
        /// </summary>
        IWriteable getStrip(IInstance instance)
        {
            var acceptingStrip = _instance.RemovingReferences[0].RemovingStrip.AfterStrip;
            var inspected = instance.RemovingReferences[0].RemovingStrip;

            var inspectedStrip = inspected.AfterStrip;

            if (inspectedStrip.Position.SourceElement != acceptingStrip.Position.SourceElement)
                return null;


            IWritingStrip strip;

            if (inspectedStrip.Position.StartOffset < acceptingStrip.Position.StartOffset)
            {
                strip = acceptingStrip;
            }
              else
            {
                strip = inspectedStrip;
            }

            var newEdit = new WrEditation(
                strip,
                Call,
                "Accept");

            var acceptedName = instance.GetScopeNameFor(newEdit);
            var acceptingName = _instance.GetScopeNameFor(newEdit);

            if (acceptedName == null || acceptingName == null)
                return null;

            // Produces text of the form "<accepting><member>(<accepted>);", where the member string is
            // expected to carry its own access, such as ".Add".
            newEdit.Value = acceptingName + _member + "(" + acceptedName + ");\n";
            return newEdit;
        }
        
        /// <summary>
        /// Runs the same checks as Accept without writing. An instance never accepts itself
        /// (compared by RawData), then the condition must hold, then a statement must be placeable.
        /// </summary>
        public bool CanAccept(IInstance instance)
        {
            if (_instance.RawData == instance.RawData)
                return false;

            if (!_condition(instance))
                return false;
                        
            return getStrip(instance) != null;
        }

        public void Accept(IInstance instance)
        {
            // Repeats every check itself instead of relying on an earlier CanAccept, and does
            // nothing when one fails.
            if (_instance.RawData == instance.RawData)
                return;

            if (!_condition(instance))
                return;

            var writeable = getStrip(instance);

            if (writeable == null)
                return;

            // Value was set in getStrip, so ValueProvider returns that statement unchanged.
            writeable.Write(writeable.ValueProvider());
        }
    }

    public class NewObjEditation : Editation, IWriteable
    {
        private IWritingStrip _strip;
        private string _className;

        public NewObjEditation(IWritingStrip strip, IFuncCall call, string description, string className)
        {
            Call = call;
            Position = strip.Position;
            Description = description;
            _strip = strip;
            _className = className;

            if (className == null)
                throw new NullReferenceException("class name cannot be null");
        }

        public void Write(string data)
        {
            _strip.Write(data);
        }

        // value provider
        public string ValueProvider()
        {
            // Asks for the variable name first, then for each argument. Only a class registered
            // with exactly one parameter list is handled; otherwise it throws.
            var name = ValueProviders.NameProvider(_className, Call);

            var parameters = CreationEdits.Parameters(_className);
            if (parameters.Length != 1)
                throw new NotImplementedException();

            var argumentList = new StringBuilder("(");
            foreach (var p in parameters[0])
            {
                string arg = "";
                // The optional and params flags are stripped so only the value kind picks the
                // prompt. A path becomes a verbatim literal, a component becomes typeof(...), and
                // a string becomes an escaped literal.
                parameter kind = p;
                if (kind.HasFlag(parameter.p_optional))
                    kind &= ~parameter.p_optional;
                if (kind.HasFlag(parameter.p_param))
                    kind &= ~parameter.p_param;

                switch (kind)
                {
                    case parameter.v_path:
                        arg = ValueProviders.PathProvider("");
                        break;
                    case parameter.v_component:
                        arg = ValueProviders.ComponentTypeProvider(Call);
                        break;
                    case parameter.t_string:
                        arg = ValueProviders.StringProvider("");
                        break;

                    default:
                        throw new NotSupportedException("Not supported parameter:" + kind);
                }

                // Length 1 means only "(" is present, so no comma goes before the first argument.
                if (argumentList.Length == 1)
                    argumentList.Append(arg);
                else
                {
                    argumentList.Append(",");
                    argumentList.Append(arg);
                }
            }

            argumentList.Append(")");
            // Produces e.g. "Foo foo1_obj = new Foo(args);" plus a newline.
            return _className + " " + name + " = new " + _className + argumentList.ToString() + ";" + Environment.NewLine;
        }
    }

    public class WrEditation : Editation, IWriteable
    {
        private IWritingStrip _strip;
        private ValueProvider _provider;

        /// <summary>
        /// With no value given, ValueProvider returns null, since this overload sets no provider.
        /// </summary>
        public WrEditation(IWritingStrip strip, IFuncCall call, string description, string value = null)
        {
            Call = call;
            this.Position = strip.Position;
            Description = description;
            _strip = strip;
            Value = value;
        }

        /// <summary>
        /// The text is computed on demand from OldValue, unless Value is assigned later, which
        /// takes precedence.
        /// </summary>
        public WrEditation(IWritingStrip strip, IFuncCall call, string description, ValueProvider provider)
        {
            Call = call;
            Position = strip.Position;
            Description = description;
            _strip = strip;
            _provider = provider;
        }
        
        public void Write(string data)
        {
            _strip.Write(data);
        }

        // value
        public String Value { get; set; }
        /// <summary>
        /// Precedence: an explicit Value, then the provider called with OldValue, then null.
        /// </summary>
        public string ValueProvider()
        {
            if (Value != null)
                return Value;
            if (_provider == null)
                return null;

            return _provider(OldValue);
        }
    }

    public class ActEditation : Editation, IActionable
    {
        private Action _action;
        public ActEditation(Action action, string description)
        {
            Description = description;
            _action = action;
        }

        public void RunAction()
        {
            // Runs at most once, because the delegate is dropped after a successful invoke. If the
            // action throws, it stays set.
            if (_action == null)
                return;

            _action.Invoke();
            _action = null;
        }
    }
}
