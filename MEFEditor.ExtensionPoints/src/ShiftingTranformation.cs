/*
 * Edit transformation, layered on another one, that moves a run of lines to follow a behind line,
 * for lines lying before it in the same source. Removing them pulls the behind line's end back by
 * their total length L, so they are reinserted back to back from offset behindEnd − L. Map
 * translates positions up to the behind line's end into the moved layout; Apply performs the edit.
 */
using System.Linq;
using System.Collections.Generic;
using MEFEditor;

namespace MEFEditor.ExtensionPoints
{
    class ShiftingTranformation : IEditTransformation
    {
        /// <summary>
        /// One moved line: start, end, length and text are recomputed through the outer
        /// transformation on each access, while ShiftedLineStart is set once by the constructor.
        /// </summary>
        private class ShiftedLine
        {
            public IInterpretedLine BaseLine { get; set; }
            public IEditTransformation OuterScope { get; set; }
            public IPosition LineStart { get { return BaseLine.GetStart(OuterScope); } }
            public IPosition LineEnd { get { return BaseLine.GetEnd(OuterScope); } }
            public IPosition ShiftedLineStart { get; set; }
            public int LineLength { get { return LineEnd.Offset - LineStart.Offset; } }
            public object Readline() { return LineStart.Language.Read(LineStart, LineLength); }
            public ILanguageDefinition Language { get { return LineStart.Language;} }

            public ShiftedLine(IInterpretedLine baseLine, IEditTransformation outerScope)
            {
                BaseLine = baseLine;
                OuterScope = outerScope;
            }
        }

        IEditTransformation _origTransf;
        List<ShiftedLine> _mappings;
        int _behindLineOffs;
        IPosition _behindLineEnd;

        public ShiftingTranformation(IEditTransformation origTransf, IInterpretedLine behindLine, List<IInterpretedLine> toShift)
        {
            _origTransf = origTransf;
            _behindLineEnd = behindLine.GetEnd(origTransf);
            var lang = behindLine.GetStart(_origTransf).Language;

            _behindLineOffs = 0;
            _mappings = new List<ShiftedLine>();
            ShiftedLine shiftedLine;
            foreach (var inLine in toShift)
            {
                shiftedLine = new ShiftedLine(inLine, _origTransf);
                _mappings.Add(shiftedLine);
                _behindLineOffs += shiftedLine.LineLength;
            }

            // With the behind line ending at 100 and lines of lengths 10 and 5, the new starts are
            // 85 and 95.
            var nextMapStart = behindLine.GetEnd(_origTransf).Shift(-_behindLineOffs);
            foreach (var mapping in _mappings)
            {
                mapping.ShiftedLineStart = nextMapStart;
                nextMapStart = nextMapStart.Shift(mapping.LineLength);
            }
        }

        bool IsLE(IPosition pos1, IPosition pos2)
        {
            // Strict, so a position exactly at a line's start counts as inside that line rather
            // than before it.
            return pos1.Offset < pos2.Offset;
        }

        bool IsLEQ(IPosition pos1, IPosition pos2)
        {
            return StandardEditations.IsLEQ(pos1, pos2);
        }

        public IPosition Map(IPosition position)
        {
            position = _origTransf.Map(position);
            // Positions in another source or past the behind line's end are not affected by the
            // move.
            if (position.Source != _behindLineEnd.Source) { return position; }
            if (position.Offset > _behindLineEnd.Offset) { return position; }

            return beforeBehindLineMap(position);
        }

        private IPosition beforeBehindLineMap(IPosition position)
        {
            // Walks the lines, which must be in increasing offset order: before a line, the shift
            // so far applies; within it, the line's relocation; past it, the shift drops by its
            // length. Lines [20,30) and [50,55) moving to 85 and 95 map offset 25 to 90, 40 to 30
            // and 60 to 45.
            int offs = 0;
            foreach (var map in _mappings)
            {
                if (IsLE(position, map.LineStart)) { break; }
                if (IsLEQ(position, map.LineEnd))
                {
                    offs = map.ShiftedLineStart.Offset - map.LineStart.Offset;
                    break;
                }
                offs -= map.LineLength;
            }

            if (offs == 0) { return position; }
            return position.Shift(offs);
        }

        public IInterpretedLine Map(IInterpretedLine line)
        {
            // Lines pass through unchanged; only positions are remapped.
            return line;
        }

        public void Apply()
        {
            // inner behind line changes are retained automatically
            _origTransf.Apply();

            // reading shifted lines
            List<object> lineData = new List<object>();
            // All texts are read before any write, since each removal moves the lines after it.
            foreach (var mapping in _mappings)
            {
                lineData.Add(mapping.Readline());
            }

            // writing from front to back by overwriting
            var shift = 0;
            // With lines at 20 (length 10) and 50, the second is overwritten at offset 40.
            foreach (var mapping in _mappings)
            {
                // Every earlier removal has moved this line back by the removed lengths, which shift
                // accumulates as a negative number.
                var start = mapping.LineStart.Shift(shift);
                mapping.Language.Write(null, start, mapping.LineLength);
                shift -= mapping.LineLength;
            }

            // inserting lines at their shifted positions
            var ind = 0;
            foreach (var mapping in _mappings)
            {
                // Zero-length writes insert each text at its precomputed start, in order, so each
                // lands right after the one inserted before it.
                mapping.Language.Write(lineData[ind], mapping.ShiftedLineStart, 0);
                ind++;
            }
        }
    }
}
