using System.Collections.Generic;
using System.Linq;
using EnvDTE;
using EnvDTE80;
using MEFEditor.Globals.DependencyHandling;

namespace MEFEditor.Globals.ChangesHandling
{
    /// <summary>
    /// Turns the code model and text editor events of Visual Studio into dependency notifications.
    /// Changes are handled as they are reported.
    /// </summary>
    internal static class ElementEventManager
    {
        private static DTE2 _dte2;
        private static CodeModelEvents _codeModelEvents;
        private static TextEditorEvents _textEdEvents;

        /// <summary>
        /// Snapshots of watched elements, checked for removal and renames when an element is deleted
        /// </summary>
        private static Dictionary<CodeElement, FakeCodeElement> _watched = new Dictionary<CodeElement, FakeCodeElement>();

        /// <summary>
        /// Registers callbacks in Visual Studio; callbacks of a previous DTE are removed.
        /// </summary>
        internal static void SetDTE(DTE2 dte)
        {
            if (_codeModelEvents != null)
            {
                _codeModelEvents.ElementAdded -= onElementAdded;
                _codeModelEvents.ElementChanged -= onElementChanged;
                _codeModelEvents.ElementDeleted -= onElementRemoved;
                _textEdEvents.LineChanged -= onLineChanged;
            }
            _dte2 = dte;
            var events = (Events2)dte.Events;
            _codeModelEvents = events.get_CodeModelEvents(null);
            _textEdEvents = events.get_TextEditorEvents(null);
            _codeModelEvents.ElementAdded += onElementAdded;
            _codeModelEvents.ElementChanged += onElementChanged;
            _codeModelEvents.ElementDeleted += onElementRemoved;
            _textEdEvents.LineChanged += onLineChanged;
        }

        /// <summary>
        /// Element whose removal or rename has to be noticed.
        /// </summary>
        internal static void WatchChanges(CodeElement element)
        {
            if (!_watched.ContainsKey(element))
                _watched[element] = new FakeCodeElement(element);
        }

        /// <summary>
        /// New types are added to their project; any other element changes its parent.
        /// </summary>
        private static void onElementAdded(CodeElement element)
        {
            if (element is CodeClass2 || element is CodeInterface2 || element is CodeNamespace)
            {
                CodeModelManager.OnAdd(element);
                DependencyManager.OnStructure(element.FullName);
                return;
            }
            var parent = element.GetParent();
            if (parent != null)
                onElementChanged(parent as CodeElement, vsCMChangeKind.vsCMChangeKindUnknown);
        }

        /// <summary>
        /// Watched elements that can no longer be read, or were renamed, are removed.
        /// </summary>
        private static void onElementRemoved(object parent, CodeElement element)
        {
            foreach (var fake in _watched.Values.Where(f => f.IsDirty).ToArray())
            {
                _watched.Remove(fake.OriginElement);
                DependencyManager.OnRemove(fake.OriginElement);
                if (fake.WasRenamed)
                    onElementAdded(fake.OriginElement);
            }
            var parentElement = parent as CodeElement;
            if (parentElement != null)
                onElementChanged(parentElement, vsCMChangeKind.vsCMChangeKindUnknown);
        }

        /// <summary>
        /// A change of a member changes the structure of its class too.
        /// </summary>
        private static void onElementChanged(CodeElement element, vsCMChangeKind change)
        {
            if (element == null)
                return;
            if (change == vsCMChangeKind.vsCMChangeKindRename)
            {
                onElementRemoved(null, element);
                return;
            }
            DependencyManager.OnBodyChange(element);
            DependencyManager.OnChange(element);
            DependencyManager.OnStructure(element);
            var parent = element.GetParent() as CodeElement;
            if (parent != null && !(parent is CodeNamespace))
                DependencyManager.OnStructure(parent);
        }

        /// <summary>
        /// A change inside a line is reported for the function holding the caret.
        /// </summary>
        private static void onLineChanged(TextPoint StartPoint, TextPoint EndPoint, int Hint)
        {
            if (_dte2.ActiveDocument == null)
                return;
            var sel = _dte2.ActiveDocument.Selection as TextSelection;
            if (sel == null)
                return;
            var element = sel.ActivePoint.CodeElement[vsCMElement.vsCMElementFunction];
            if (element != null)
                DependencyManager.OnBodyChange(element);
        }
    }
}
