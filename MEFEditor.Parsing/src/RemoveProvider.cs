/*
 * Describes how one parsed node is deleted from source and which text must survive. Each provider
 * has a removal range, which factories may stretch to a neighbouring border, and a read range of
 * the node's own text; providers form a tree. SoftRemove climbs to the nearest optional ancestor
 * or the root and calls RealRemove, which deletes that range and all descendants, then rewrites
 * before the statement the text of side-effecting descendants that were not asked to be removed.
 */
using System.Collections.Generic;
using MEFEditor.ExtensionPoints;

namespace MEFEditor.Parsing
{
    internal class RemoveProvider :  IRemoveProvider
    {
        protected IPosition _remStart;
        protected IPosition _remEnd;
        protected IPosition _readStart;
        protected IPosition _readEnd;
        private INodeAST _removedNode;

        public IPosition RemStart
        {
            get { return _remStart; }
        }
        public IPosition RemEnd
        {
            get { return _remEnd; }
        }
        public IPosition ReadStart
        {
            get { return _readStart; }
        }
        public IPosition ReadEnd
        {
            get { return _readEnd; }
        }


        public AfterRemove AfterRemove { get; internal set; }

        private List<IRemoveProvider> _children = new List<IRemoveProvider>();

        public IRemoveProvider[] Children
        {
            get { return _children.ToArray(); }
        }



        public bool IsOptional { get; set; }

        public bool HasSideEffect { get; set; }

        public IRemoveProvider Parent { get; set;}


        /// <summary>
        /// Both ranges run from the node's first token to just past its last token's text: a first
        /// token at offset 4 and a last ";" at 20 give 4 to 21. A non-null parent must be a
        /// RemoveProvider, as it is cast to add this child.
        /// </summary>
        private RemoveProvider(IRemoveProvider parent, INodeAST removedNode)
        {
            _readStart = _remStart = removedNode.StartingToken.Position;
            
            _removedNode = removedNode;
            var end = _removedNode.EndingToken;
            
            _readEnd = _remEnd = end.Position.Shift(end.Value.Length);

            if (parent != null) ((RemoveProvider)parent).AddChild(this);
        }


        public static RemoveProvider GetLeftRemove(IRemoveProvider parent,INodeAST leftBorder, INodeAST removedNode)
        {
            var res = new RemoveProvider(parent,removedNode);

            var borderEnd = leftBorder.EndingToken;
            // Removal starts right after the left border's text, so the gap before the node is
            // deleted too.
            res._remStart = borderEnd.Position.Shift(borderEnd.Value.Length);

            res.checkBoundaries();
            return res;
        }

        public static RemoveProvider GetRightRemove(IRemoveProvider parent, INodeAST removedNode, INodeAST rightBorder)
        {
            var res = new RemoveProvider(parent,removedNode);
            // Removal runs up to the right border's first token, taking the gap before it.
            res._remEnd = rightBorder.StartingToken.Position;

            res.checkBoundaries();
            return res;
        }

        public static RemoveProvider GetRemove(IRemoveProvider parent,INodeAST removedNode, bool wholeLine=false)
        {
            var res = new RemoveProvider(parent,removedNode);

            // With wholeLine the removal reaches the token after the node's last one.
            if(wholeLine) res._remEnd = removedNode.EndingToken.Next.Position;

            res.checkBoundaries();
            return res;
        }


        private void checkBoundaries()
        {
            // Both ranges must be non-empty; an end at or before its start throws
            // NotSupportedException.
            if (StandardEditations.IsLEQ( _remEnd,_remStart)) throw new System.NotSupportedException("remove length has to be greater than zero");
            if (StandardEditations.IsLEQ(_readEnd, _readStart)) throw new System.NotSupportedException("remove length has to be greater than zero");
        }


        public IRemovingProtocol SoftRemove(IEditTransformation transformation, HashSet<IRemoveProvider> forceRemove)
        {
            // Listing this provider in forceRemove means RealRemove does not keep its text, even
            // with side effects.
            forceRemove.Add(this);

            if (IsOptional || Parent==null)
            {
                return RealRemove(transformation, forceRemove);
            }
            else return ((RemoveProvider)Parent).SoftRemove(transformation, forceRemove);
        }

        public IRemovingProtocol RealRemove(IEditTransformation transformation, HashSet<IRemoveProvider> forceRemove)
        {
            IPosition start = transformation.Map(_remStart);
            IPosition end = transformation.Map(_remEnd);
            List<IRemoveProvider> removed = new List<IRemoveProvider>();

            Queue<IRemoveProvider> toRemove = new Queue<IRemoveProvider>();
            toRemove.Enqueue(this);

            while (toRemove.Count > 0)
            {
                IRemoveProvider rem = toRemove.Dequeue();

                foreach (var child in rem.Children)
                {
                    toRemove.Enqueue(child);
                }
               removed.Add(rem);
            }

            var readLater = new List<object>();
            foreach (var rem in removed )
            {
                // Only side-effecting providers missing from forceRemove keep their text, read
                // from the read range before the removal edit is built.
                if (forceRemove.Contains(rem) || !rem.HasSideEffect) continue;
                readLater.Add(rem.Read());
            }

            var editor = StandardTransformations.Remove(start, end, transformation);

            var beforeLine = BeforeLinePosition(editor);
            var languageService = beforeLine.Language;
            for (int i = 0; i < readLater.Count; i++)
            {
                readLater[i] = languageService.Line(readLater[i]);
            }

            // Kept texts become lines and are written at the root statement's start, mapped
            // through the removal edit.
            if (readLater.Count > 0) editor = StandardTransformations.Write(beforeLine, editor, readLater.ToArray());

            return new Primitives.RemoveProtocol(editor, removed);
        }

        public IPosition BeforeLinePosition(IEditTransformation transf)
        {
            // Walks up Parent links to the outermost node and maps its first token's position
            // through transf.
            var statement = _removedNode;
            while (statement.Parent!=null) {statement = statement.Parent;}
            return transf.Map(statement.StartingToken.Position);
        }


        #region IRemoveProvider Members



        public void AddChild(RemoveProvider child)
        {
            _children.Add(child);
            child.Parent = this;
        }


        public object Read()
        {
            var prefferedLanguage = _readStart.Language;
            // Reads ReadEnd.Offset minus ReadStart.Offset characters, for example 15 for a range
            // from 10 to 25.
            return prefferedLanguage.Read(_readStart, _readEnd.Offset - _readStart.Offset);
        }

        #endregion
    }
}
