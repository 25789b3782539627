/*
 * Keeps a set of change handlers for each watched object and invokes them when that object is
 * reported as changed. A handler is stored once per object however often it is added, and Remove
 * drops all handlers of an object at once. ReHash moves the handlers stored under a wrapper to the
 * wrapped object itself.
 */
using System;
using System.Collections.Generic;

namespace MEFEditor.Globals
{
    internal delegate void ChangeEvent(object affectedObject);
    internal class HandlersManager
    {
        Dictionary<object, HashSet<ChangeEvent>> _handlers = new Dictionary<object, HashSet<ChangeEvent>>();
        public void AddHandler(object element,ChangeEvent handler)
        {

            if (!_handlers.ContainsKey(element))
            {
                _handlers[element] = new HashSet<ChangeEvent>();
            }
            _handlers[element].Add(handler);
        }

        public void Remove(object element)
        {
            if (!_handlers.ContainsKey(element))
            {
                return;
            }
            _handlers.Remove(element);
        }

        public void Clear()
        {
            _handlers.Clear();
        }

        /// <summary>
        /// Calls each handler of element with affectedObject. An element with no handlers is
        /// ignored, and the call order follows the HashSet, not the order in which handlers were
        /// added.
        /// </summary>
        public void Fire(object element,object affectedObject)
        {
            if (!_handlers.ContainsKey(element))
            {
                return;
            }
            foreach (var item in _handlers[element])
            {
                item(affectedObject);
            }
        }

        /// <summary>
        /// Does nothing when no handlers are stored under the wrapper key. When the wrapped object
        /// already has handlers, the two sets are merged, so a handler that is in both sets runs
        /// only once afterwards.
        /// </summary>
        public void ReHash(HashCodeWrapper wrappedObject)
        {
            if (!_handlers.ContainsKey(wrappedObject))
            {
                return;
            }
            //Take handlers..
            HashSet<ChangeEvent> reHashedHandlers = _handlers[wrappedObject];
            //Remove handlers ..
            _handlers.Remove(wrappedObject);
            //test if changed handlers will be accessed by new object or will be joined
            if (!_handlers.ContainsKey(wrappedObject.Object))
            {
                //Add changed handlers
                _handlers[wrappedObject.Object] = reHashedHandlers;
            }
            else
            {
                _handlers[wrappedObject.Object].UnionWith(reHashedHandlers);// Join  
            }

        }
    }
}
