/*
 * Collects pending changes as a two-way index: _cache maps each parent to its children and
 * _children maps each child back to its one parent, and add keeps both in step. The public Add
 * overloads only pick the parent before calling add: the solution for a project, the containing
 * project for a project item or a renamed item, and the code model parent for a code element. An
 * element is recorded once, under the first parent it was added with. FireHandlers and
 * FireRemoveHandlers later walk from parent to child and hand every pair to the given handler
 * managers.
 */
using EnvDTE;
using EnvDTE80;
using System;
using System.Collections.Generic;

namespace MEFEditor.Globals
{
    internal class ChangesCache
    {
        /// <summary>
        /// key: parent element; value: child elements
        /// </summary>
        private Dictionary<object, HashSet<object>> _cache =
            new Dictionary<object, HashSet<object>>();

        /// <summary>
        /// key: element; value: parent
        /// </summary>
        private Dictionary<object, object> _children = new Dictionary<object, object>();

        public bool Contains(object element)
        {
            return _children.ContainsKey(element);
        }

        public void Add(object parent, object element)
        {
            if(_children.ContainsKey(element))
            {
                return;
            }
            string name = "unknown";
            if(element is CodeElement)
            {
                name = (element as CodeElement).Name;
            }                        
            // A null parent is logged and dropped here, while the CodeElement overload throws
            // instead.
            if(parent == null)
            {
                Log.Warning(string.Format("parent of removed element: {0} is null", name));
                return;
            }
            add(parent, element);
        }

        public void Add(Project project)
        {
            add(project.DTE.Solution, project);
        }

        public void Add(ProjectItem projectItem)
        {
            add(projectItem.ContainingProject, projectItem);
        }

        public void Add(string oldName, ProjectItem projectItem)
        {
            // The item is stored inside a NamedChange carrying oldName, so handlers receive the
            // wrapper rather than the item itself.
            add(projectItem.ContainingProject, new NamedChange(oldName, projectItem));
        }

        public void Add(CodeElement element)
        {
            if(_children.ContainsKey(element))
            {
                return;
            }
            var parent = element.GetParent();
            if(parent == null)
            {
                throw new NullReferenceException("Parent cannot be null");
            }
            add(parent, element);
            
        }

        private void add(object parent, object element)
        {
            if(_children.ContainsKey(element))
            {
                return;
            }
            // A parent gets its child set only when its first child arrives.
            if(!_cache.ContainsKey(parent))
            {
                _cache[parent] = new HashSet<object>();
            }
            _children.Add(element, parent);
            _cache[parent].Add(element);
        }

        public void Remove(CodeElement element)
        {
            if(!_children.ContainsKey(element))
            {
                return;
            }
            object parent = _children[element];
            // The parent key stays even when its set becomes empty; an empty set simply produces
            // no handler calls when firing.
            _cache[parent].Remove(element);           
            _children.Remove(element);
        }

        public void Clear()
        {            
            _cache.Clear();
            _children.Clear();
        }

        public void FireHandlers(HandlersManager handler)
        {
            foreach(var parent in _cache.Keys)
            {                
                foreach(var element in _cache[parent])
                {                    
                    handler.Fire(parent, element);
                }
            }
        }

        public void FireRemoveHandlers(HandlersManager remove, HandlersManager add, HandlersManager change)
        {            
            foreach(var parent in _cache.Keys)
            {
                foreach(var element in _cache[parent])
                {
                    // Each pair is fired on the remove manager first, then the element is passed
                    // to Remove on the remove, add and change managers.
                    remove.Fire(parent, element);
                    remove.Remove(element);
                    add.Remove(element);
                    change.Remove(element);
                }
            }
        }
    }
}
