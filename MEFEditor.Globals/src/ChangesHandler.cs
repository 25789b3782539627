using EnvDTE80;
using EnvDTE;
using System;
using System.Collections.Generic;

namespace MEFEditor.Globals
{
    internal static partial class ChangesHandler
    {
        /// <summary>
        /// Edits restart this timer, so queued changes are applied only after a pause with no new
        /// edits.
        /// </summary>
        private static System.Windows.Threading.DispatcherTimer _timer = new System.Windows.Threading.DispatcherTimer();

        private static Events2 _events2;
        private static TextEditorEvents _textEdEvents;
        private static CodeModelEvents _codeModelEvents;
        private static DTE2 _dte2;

        private static HandlersManager _onAdd = new HandlersManager();
        private static HandlersManager _onRemove = new HandlersManager();
        private static HandlersManager _onChange = new HandlersManager();

        private static CodeModelRepairer _repairer = new CodeModelRepairer();
        private static ChangesQueue _queue = new ChangesQueue();
        private static bool _checkDirties = false;
        
        /// <summary>
        /// Set DTE and registers callbacks in Visual Studio
        /// </summary>
        /// <param name="dte"></param>
        internal static void SetDTE(DTE2 dte)
        {
            Log.Message("Setting DTE ChangesHandler");
            _dte2 = dte;            
            // Queued changes and watched elements are cleared before events are subscribed, so
            // nothing from an earlier DTE is applied.
            clearChanges();
            setEvents();            
        }

        /// <summary>
        /// Clear changes caches
        /// </summary>
        private static void clearChanges()
        {            
            _queue.Clear();
            _repairer.Clear();
        }

        private static void timerTick(object sender, EventArgs e)
        {
            // Stopped first so one pause gives exactly one apply.
            _timer.Stop();
            applyChanges();            
        }

        /// <summary>
        /// Apply registered changes to CodeModelManager.
        /// </summary>
        private static void applyChanges()
        {
            // Removals are not reported with a usable element, so watched elements that have
            // become dirty are found here and queued as removals of their origin element.
            if(_checkDirties)
            {
                // we don't know element directly so we'll remove proporties that doesn't exist
                var dirties = _repairer.GetDirtyElements();
                foreach(var dirty in dirties)
                {
                    // Other changes queued for a dirty element are dropped so it is not also
                    // processed after its removal.
                    _queue.RemoveDirty(dirty);
                    _queue.Add(dirty.OriginElement, ChangeType.remove);
                }
                _checkDirties = false;
            }
            // Queued changes of type change match no case and are dropped when the queue is
            // cleared.
            foreach(var change in _queue)
            {                
                switch(change.ChangeType)
                {
                    case ChangeType.add:
                        CodeModelManager.OnAdd(change.Element);
                        break;
                    case ChangeType.remove:
                        CodeModelManager.OnRemove(change.Element);
                        // Removed elements are no longer watched, so they are not reported dirty
                        // again.
                        _repairer.Remove(change.Element);
                        break;
                }
            }
            _queue.Clear();
        }

        /// <summary>
        /// Reset timer to prevent parsing when we are editing text                
        /// </summary>
        private static void changeNoticed()
        {
            // Stop then Start restarts the full interval instead of keeping the time already
            // counted.
            _timer.Stop();
            _timer.Start();
        }

        /// <summary>
        /// Registers add change to queue        
        /// </summary>
        /// <param name="element"></param>
        private static void onElementAdded(CodeElement element)
        {
            changeNoticed();
            _queue.Add(element, ChangeType.add);
        }

        /// <summary>
        /// Registers remove change to queue        
        /// </summary>
        /// <param name="element"></param>
        private static void onElementRemoved(object parent, CodeElement element)
        {
            changeNoticed();
            _checkDirties = true;
        }

        /// <summary>
        /// Registers change to queue
        /// </summary>
        /// <param name="element"></param>
        private static void onElementChanged(CodeElement element, vsCMChangeKind change)
        {
            changeNoticed();
            // A rename is handled as adding the new element plus a dirty check, which removes the
            // element under its old name.
            if(change == vsCMChangeKind.vsCMChangeKindRename)
            {
                onElementAdded(element);
                _checkDirties = true;
                return;                
            }
            _queue.Add(element, ChangeType.change);
        }

        /// <summary>
        /// From any change inside of line could be raised property change or get method change
        /// </summary>        
        private static void onLineChanged(TextPoint StartPoint, TextPoint EndPoint, int Hint)
        {            
            changeNoticed();
            // The change is reported for the function holding the caret, not for the edited range;
            // without an active document or selection only the timer is restarted.
            if(_dte2.ActiveDocument == null) 
            {
                return;
            }
            var selection = _dte2.ActiveDocument.Selection as TextSelection;
            if(selection == null)
            {
                return;
            }
            var point = selection.ActivePoint;
            CodeElement element = null;
            // try search parent property
            element = point[vsCMElement.vsCMElementFunction];
            if(element == null)
            {
                return;
            }
            onElementChanged(element, vsCMChangeKind.vsCMChangeKindUnknown);
        }

        /// <summary>
        /// Register element's children for checking dirty elements.
        /// </summary>
        /// <param name="element">element to watch</param>
        public static void WatchDirty(CodeElement element)
        {
            _repairer.Add(element);
        }

    }
}
