/*
 * Turns syntax-tree tokens into text spans so a node can be removed or read, or text written
 * before or after it. Position is a start offset and length within one EnvDTE code element.
 * NodeRemovingStrip builds such spans from token pairs and hands them to CodeWriter; its before
 * and after strips are zero-length positions.
 */
using EnvDTE;
using System;
using System.Collections.Generic;
using System.Linq;

namespace MEFEditor.Globals
{
    class Position : IPosition
    {
        public Position(CodeElement element, int startOffset, int length)
        {
            SourceElement = element;
            Length = length;
            StartOffset = startOffset;
        }

        public int StartOffset { get; private set; }

        public int Length { get; private set; }

        public CodeElement SourceElement { get; private set; }
    }
    
    class NodeRemovingStrip : IRemovingStrip
    {
        INodeAST _node;

        public NodeRemovingStrip(INodeAST node)
        {
            _node = node;
        }

        public void Remove()
        {
            var node = _node;
            // Climb from a hierarchy or call node to a parent that wraps only this node, so the
            // whole wrapping expression is removed and no empty shell is left behind.
            while (node.NodeType == NodeTypes.hierarchy || node.NodeType == NodeTypes.call)
            {
                if (node.Parent != null 
                    && node.Parent.Operands.Length == 1 
                    && node.Parent.Operands[0] == node)
                {
                    node = node.Parent;
                    continue;
                }
                break;
            }

            // The span runs from the node's first token up to, but not including, the token after
            // its last one.
            var from = node.StartingToken;
            var to = node.EndingToken.Next;

            // One neighboring comma goes with the node, the following one preferred. Removing b
            // from (a, b, c) spans "b, " and leaves (a, c).
            if (to.Value == ",")
                to = to.Next;
            else if (from.Previous.Value == ",")
                from = from.Previous;

            // Trailing semicolons are swallowed too, so no empty statement remains.
            while (to.Value == ";")
                to = to.Next;
            
            var position = getPosition(from, to);
            CodeWriter.Remove(position);
        }

        IPosition getPosition(IToken from, IToken to)
        {
            var fromPosition = from.Position;
            var toPosition = to.Position;

            if (fromPosition.SourceElement != toPosition.SourceElement)
                throw new NotSupportedException("Not suported position acros source elements");

            // Length is the gap between the start offsets; 40 and 52 give 12, which excludes the
            // end token.
            return new Position(fromPosition.SourceElement, fromPosition.StartOffset, toPosition.StartOffset - fromPosition.StartOffset); 
        }

        public string Read()
        {
            var position = getPosition(_node.StartingToken, _node.EndingToken.Next);
            return CodeWriter.Read(position);
        }

        public IWritingStrip BeforeStrip
        {
            get
            {
                var position = _node.StartingToken.Position;
                return new WritingStrip(new Position(position.SourceElement, position.StartOffset, 0));
            }
        }

        public IWritingStrip AfterStrip
        {
            get
            {
                // Climbs to the root node so text lands after the whole outermost expression, at
                // the token following it.
                var node = _node;
                while (node.Parent != null)
                    node = node.Parent;

                var position = node.EndingToken.Next.Position;
                return new WritingStrip(new Position(position.SourceElement, position.StartOffset, 0));
            }
        }
    }
}
