/*
 * Gathers components from a Visual Studio automation object and drives their exploration. The
 * constructor requires a DTE2 and immediately fills _components through RefreshAttributes.
 * ThrowException sets an error flag and records the message, StartExploring ends after the first
 * component that leaves that flag set, and CatchException clears the flag but keeps LastError and
 * Message.
 */
namespace MEFEditor.Editing {
    using EnvDTE;
    using EnvDTE80;
    using MEFEditor.CodeInterpreting;
    using MEFEditor.Globals;
    using MEFEditor.ObjectModel;
    using System.Collections.Generic;
    using System.Diagnostics;
    using System.ComponentModel.Composition.Hosting;
    using System.ComponentModel.Composition.Primitives;
    using System.Linq;
    using System;


    public partial class CodeSource : ISource {
        private DTE2 _dte2;
        private CodeComponent[] _components;
        private Dictionary<CodeClass, ClassDef> _definitions = new Dictionary<CodeClass, ClassDef>();

        public CodeSource(DTE2 dte2) {
            if (dte2 == null)
                throw new NullReferenceException("dte2 cannot be null");

            this._dte2 = dte2;
            this.RefreshAttributes();
        }

        public void RefreshAttributes() {
            this._components = this.findComponents();
        }

        /// <summary>
        /// Walks the tree depth-first, adding each class before the classes nested inside it and
        /// descending into namespaces.
        /// </summary>
        private void findClasses(CodeElements elements, List<CodeClass2> classes) {
            foreach (object element in elements) {
                if (element is CodeClass2) {
                    CodeClass2 classElement = element as CodeClass2;
                    classes.Add(classElement);
                    this.findClasses(classElement.Members, classes);
                }
                if (element is CodeNamespace)
                    this.findClasses((element as CodeNamespace).Members, classes);
            }
        }

        public void StartExploring() {
            if (_dte2 == null)
                throw new NullReferenceException("_dte2 got null");

            // IsException is checked only after each component, and it is not reset here, so a
            // flag left set from earlier still lets the first component explore.
            foreach (var comp in this._components) {
                comp.Explore();
                if (this.IsException)
                    return;
            }
        }

        public string LastError { get; private set; }

        public void ThrowException(string message) {
            this.IsException = true;
            this.LastError = this.Message = message;
            Trace.WriteLine("CodeSourceException: " + message);
        }

        public string Message { get; private set; }

        public bool IsException { get; private set; }

        public void CatchException() {
            this.IsException = false;
        }


        public IComponent[] Components {
            // ToArray returns a new array, so callers cannot replace entries of _components.
            get { return _components.ToArray(); }
        }
    }
}
