/*
 * Line decorator that reuses a base line's positions, containing method, borders, outer block and
 * index but overrides one neighbour. AnotherNextLine substitutes the given next line and keeps the
 * base line's previous line, read through the identity transformation at creation; AnotherPrevLine
 * does the converse. GetNext and GetPrevious pass the stored neighbour through the caller's
 * transformation.
 */
using System;

namespace MEFEditor.ExtensionPoints
{
    class TransformedLine : IInterpretedLine
    {
        private IInterpretedLine _baseLine, _next, _previous;

        public IInterpretedLine OuterBlock
        {
            get;
            private set;
        }

        public IInterpretedMethod ContainingMethod
        {
            get;
            private set;
        }

        public object[] Borders
        {
            get;
            private set;
        }

        /// <summary>
        /// Private: instances come only from the two factory methods, which set both neighbours.
        /// </summary>
        private TransformedLine(IInterpretedLine baseLine)
        {
            _baseLine = baseLine;
            ContainingMethod = _baseLine.ContainingMethod;
            Borders = _baseLine.Borders;
            OuterBlock = baseLine.OuterBlock;
        }

        public IPosition GetStart(IEditTransformation transformation)
        {
            return _baseLine.GetStart(transformation);
        }

        public IPosition GetEnd(IEditTransformation transformation)
        {
            return _baseLine.GetEnd(transformation);
        }

        public IInterpretedLine GetPrevious(IEditTransformation transformation)
        {
            // The neighbour was captured at creation, so later changes to the base line's own
            // neighbours are not reflected here.
            return transformation.Map(_previous);
        }

        public IInterpretedLine GetNext(IEditTransformation transformation)
        {
            return transformation.Map(_next);
        }

        public static IInterpretedLine AnotherNextLine(IInterpretedLine baseLine, IInterpretedLine nextLine)
        {
            return new TransformedLine(baseLine) { _next = nextLine, _previous = baseLine.GetPrevious(StandardTransformations.Identity) };
        }

        public static IInterpretedLine AnotherPrevLine(IInterpretedLine baseLine, IInterpretedLine previousLine)
        {
            return new TransformedLine(baseLine) { _next = baseLine.GetNext(StandardTransformations.Identity), _previous = previousLine };
        }

        public int Index
        {
            get { return _baseLine.Index; }
        }
    }
}
