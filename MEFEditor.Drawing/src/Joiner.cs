using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;

namespace MEFEditor.Drawing
{
    /// <summary>
    /// A pair of joined elements waiting to be drawn, with the panel they share or null.
    /// </summary>
    class Connection
    {
        public FrameworkElement From { get; private set; }
        public FrameworkElement To { get; private set; }
        public Panel Parent { get; private set; }

        public Connection(FrameworkElement from, FrameworkElement to, Panel parent)
        {
            From = from;
            To = to;
            Parent = parent;
        }
    }


    /// <summary>
    /// Handles connections between joined objects
    /// </summary>
    class ConnectionHandler
    {
        /// <summary>
        /// Dictionary which contains binding between spot and its connection element
        /// </summary>
        private Dictionary<object,FrameworkElement> _objToElement = new Dictionary<object,FrameworkElement>();

        /// <summary>
        /// Registers object with element
        /// </summary>
        /// <param name="bindObj">specifies spot e.g. exports, imports etc.</param>
        /// <param name="element">Element from which connections will go out</param>
        public void Register(object bindObj, FrameworkElement element)
        {
            // The first registration wins, and later elements for the same object are ignored.
            if (_objToElement.ContainsKey(bindObj))
                return;

            _objToElement.Add(bindObj, element);
        }

        /// <summary>
        /// Draws connection between two registered objects
        /// </summary>
        /// <param name="from">Element representing origin</param>
        /// <param name="to">Element representing destination</param>
        public void DrawJoin(object from, object to)
        {
            // A join with either end unregistered is dropped with no error.
            if (!_objToElement.ContainsKey(from) || !_objToElement.ContainsKey(to))
                return;

            var fromElement = _objToElement[from];
            var toElement = _objToElement[to];

            var commonParent = findCommonParent(fromElement, toElement);

            DrawingsFactory.CacheConnection(new Connection(fromElement, toElement, commonParent as Panel));
        }

        /// <summary>
        /// Goes up the chain of parents and finds common parent for entered objects
        /// </summary>
        private FrameworkElement findCommonParent(FrameworkElement first, FrameworkElement second)
        {
            // The search runs in both directions because commonParent only finds a parent when the
            // second element's direct parent is an ancestor of the first.
            var parent = commonParent(first, second);
            if (parent == null)
                return commonParent(second, first);
            else
                return parent;
        }

        /// <summary>
        /// Climbs from older's parent until it reaches younger's direct parent, and returns null if
        /// none is found.
        /// </summary>
        private FrameworkElement commonParent(FrameworkElement older, FrameworkElement younger)
        {
            DependencyObject parent2 = younger.Parent;
            var parent1 = older.Parent as FrameworkElement;

            while (parent1 != parent2 && parent1 != null)
                parent1 = parent1.Parent as FrameworkElement;

            return parent1;
        }
    }
}
