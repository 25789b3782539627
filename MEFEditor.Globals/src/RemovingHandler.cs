/*
 * Removes code for an instance or a single reference. Actions collected during removal are
 * deferred until every requested reference has been hard removed.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Composition.Primitives;

namespace MEFEditor.Globals
{
    public static class RemovingHandler
    {
        public static void RemoveInstance(IInstance instance)
        {
            var actions = new List<Action>();
            foreach (var reference in instance.RemovingReferences)
            {
                removeReference(reference, actions);
            }
            // Actions run only after all references are removed, not between them.
            foreach (var action in actions) action.Invoke();
        }

        public static void RemoveReference(RemovingReference reference)
        {
            var actions = new List<Action>();
            removeReference(reference, actions);
            foreach (var action in actions) action.Invoke();
        }

        static RemovingReference findTopParent(RemovingReference reference)
        {
            // Stops at the first optional reference, the starting one included, or at the root if
            // none is optional.
            while(!reference.IsOptional &&  reference.Parent != null)
                reference = reference.Parent;
            return reference;
        }

        static void removeReference(RemovingReference reference, List<Action> actions)
        {
            // Skipping removed references makes repeated or shared references harmless.
            if (reference.WasRemoved)
                return;

            reference.HasSideEffect = false;
            var topParent = findTopParent(reference);
            topParent.BeforeRemove(topParent.StartStrip(), actions);
            topParent.HardRemove();
        }
    }
}
