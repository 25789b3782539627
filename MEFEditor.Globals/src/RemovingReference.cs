using System;
using System.Collections.Generic;

namespace MEFEditor.Globals
{
    public class RemovingReference
    {
        public IRemovingStrip RemovingStrip {
            get {
                return new NodeRemovingStrip(Node);
            }
        }

        /// <summary>
        /// pokud je rozdelana promenna, pochod volani je jiz ukoncen a reference hodlame smazat,
        /// je zapotrebi se ujistit, ze nezamene ten kod je i neco delal, proto si zaznam musime opatrit
        /// </summary>
        public bool HasSideEffect = false;
        public bool IsOptional = false;
        public RemovingReference Parent = null;
        public List<RemovingReference> Children = new List<RemovingReference>();

        private Action _onRemove;
        private Action _afterRemoved;

        public RemovingReference(IFuncCall call, INodeAST node)
        {
            Call = call;
            Node = node;
        }

        private INodeAST _node;
        public INodeAST Node
        {
            get { return _node; }
            private set { _node = value; }
        }

        private IFuncCall _call;
        public IFuncCall Call
        {
            get { return _call; }
            private set { _call = value; }
        }

        private bool _wasRemoved = false;
        public bool WasRemoved
        {
            get { return _wasRemoved; }
            set { _wasRemoved = value; }
        }

        public void AddChild(RemovingReference removingReference)
        {
            if (removingReference == null)
                return;

            // Each reference may belong to only one parent, which keeps the tree a tree. Re-adding
            // to the same parent is allowed but adds a duplicate entry.
            if (removingReference.Parent != null && removingReference.Parent != this)
                throw new NotSupportedException("removing reference cannot have more than one parent");
            // The child is added to the list after the parent check, so a rejected child is not
            // kept in Children.
            Children.Add(removingReference);
            removingReference.Parent = this;
        }

        /// <summary>
        /// Walks the children depth first. A child with a side effect keeps its code: its text is
        /// written as a statement before the removed expression, and its own children are left
        /// alone.
        /// </summary>
        internal void BeforeRemove(IWritingStrip beforeStrip, List<Action> afterRemove)
        {
            // before remove means removing the instance using
            // 1) removing reference, which means removing the whole expression path
            foreach (var subRef in Children)
            {
                if (subRef.WasRemoved)
                    continue;
                if (subRef.HasSideEffect)
                {
                    // A hierarchy node is dropped even when it has a side effect.
                    if (subRef.Node.NodeType != NodeTypes.hierarchy)
                        // then global function call, global variable, something like this
                        beforeStrip.Write(subRef.RemovingStrip.Read() + ";" + Environment.NewLine);
                    // continue - not do hard remove
                }
                else
                    subRef.BeforeRemove(beforeStrip, afterRemove);
            }
            // Marked removed before the callbacks run, so a later walk over the same tree skips
            // this node.
            WasRemoved = true;
            // inform user that his references is not valid anymore
            if (_afterRemoved != null)
                afterRemove.Add(this._afterRemoved);

            // inform notifactor, that node was removed
            if (_onRemove != null)
                _onRemove();
        }

        internal void HardRemove()
        {
            RemovingStrip.Remove();
        }

        public RemovingReference TopParent()
        {
            RemovingReference parent = this;
            // The self-parent check stops the loop on a node that names itself as parent.
            // StartStrip below has no such check and would loop forever on it.
            while (parent.Parent != null && parent != parent.Parent)
                parent = parent.Parent;
            return parent;
        }

        public IWritingStrip StartStrip()
        {
            RemovingReference top = this;
            while (top.Parent != null)
                top = top.Parent;
            IPosition topPos = top.Node.StartingToken.Position;
            // A zero-length position at the top node's first token: writing there inserts text
            // before the whole expression.
            return new WritingStrip(new Position(topPos.SourceElement, topPos.StartOffset, 0));
        }

        public event Action OnRemove
        {
            add { _onRemove += value; }
            remove { _onRemove -= value; }
        }

        public event Action AfterRemoved
        {
            add { _afterRemoved += value; }
            remove { _afterRemoved -= value; }
        }

        public void RemovedEvent()
        {
            if (_afterRemoved != null)
                _afterRemoved();
        }
    }
}
