/*
 * Keeps process-wide registries of component types and composition point handlers, and exposes
 * each as an array copy that is rebuilt after every change. Internal code registers or unregisters
 * types and reports affected composition points. Subscribers to Change are notified only after the
 * composition point array has been rebuilt, so they can read CompositionPoints from the handler.
 */
using MEFEditor.ExtensionPoints;
using MEFEditor.Globals.TypeSystem.Internals;
using System;
using System.Collections.Generic;
using System.Linq;

namespace MEFEditor.Globals.ComponentModel
{
    public static class ComponentProvider
    {
        private static HashSet<Component> _components = new HashSet<Component>();
        private static HashSet<IType> _types = new HashSet<IType>();
        private static HashSet<CompositionPointHandler> _comPoints = new HashSet<CompositionPointHandler>();

        public static event CompositionPointsChange Change = null;
        
        /// <summary>
        /// Null until the first CompositionPointsChange call, because the array is only built
        /// there.
        /// </summary>
        public static ICompositionPointHandler[] CompositionPoints
        {
            get;
            private set;
        }

        /// <summary>
        /// Null until a type is first registered or unregistered; readers get a copy, not the live
        /// set.
        /// </summary>
        public static IType[] Components
        {
            get;
            private set;
        }

        public static bool IsComponent(IType type)
        {
            return _types.Contains(type);
        }

        /// <summary>
        /// Toggles membership: each affected point is removed if present and added otherwise. A
        /// point listed twice in one call is added and then removed again, which leaves the set
        /// unchanged.
        /// </summary>
        internal static void CompositionPointsChange(IEnumerable<CompositionPointHandler> affectedPoints)
        {
            foreach (var item in affectedPoints)
            {
                if (_comPoints.Contains(item))
                {
                    _comPoints.Remove(item);
                }
                else
                {
                    _comPoints.Add(item);
                }
            }
            CompositionPoints = _comPoints.ToArray();
            fireChange();
        }

        private static void fireChange()
        {
            if (Change != null)
            {
                Change();
            }
        }

        internal static void RegisterComponent(InternalType type)
        {
            _types.Add(type);

            refreshComponents();
        }

        internal static void UnregisterComponent(InternalType type)
        {
            _types.Remove(type);

            refreshComponents();
        }

        private static void refreshComponents()
        {
            Components = _types.ToArray();
        }


    }
}
