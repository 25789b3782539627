/*
 * Insertion points for generated code; each strip holds a position and writes text there through
 * CodeWriter.
 */
using EnvDTE;
using EnvDTE80;
using System;

namespace MEFEditor.Globals
{
    // base

    public class FunctionBeginStrip : IWritingStrip
    {
        public FunctionBeginStrip(CodeFunction2 function)
        {
            // Zero-length position at offset 1 of the function's code element.
            this.Position = new Position(function as EnvDTE.CodeElement, 1, 0);
        }

        /// <summary>
        /// Explicit implementation, so it is callable only through IWritingStrip.
        /// </summary>
        void IWritingStrip.Write(string data)
        {
            CodeWriter.Write(Position, data);
        }

        public IPosition Position { get; private set; }
    }

    public class ArgumentWritingStrip : IWritingStrip
    {
        INodeAST _node;
        public ArgumentWritingStrip(INodeAST node)
        {
            _node = node;
        }

        public void Write(string data)
        {
            // Only a hierarchy node with no operands is handled, writing at its first token's
            // position. Call nodes and every other kind throw.
            switch (_node.NodeType)
            {
                case NodeTypes.call:
                    throw new NotImplementedException();
                case NodeTypes.hierarchy:
                    if (_node.Operands.Length != 0)
                        throw new NotImplementedException();
                    CodeWriter.Write(_node.StartingToken.Position, data);
                    break;

                default:
                    throw new NotImplementedException();
            }
        }

        public IPosition Position
        {
            get
            {
                return _node.StartingToken.Position;
            }
        }
    }
}
