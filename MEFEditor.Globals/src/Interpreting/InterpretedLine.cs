using System;
using System.Collections.Generic;
using System.Linq;
using MEFEditor.ExtensionPoints;

namespace MEFEditor.Globals.Interpreting
{
    /// <summary>
    /// metody vraci pozice ve zdrojaku sestavene aplikaci tranformace
    /// </summary>
    internal class InterpretedLine : IInterpretedLine
    {
        /// <summary>
        /// metoda v ktery se linie nachazi
        /// </summary>
        public IInterpretedMethod ContainingMethod
        {
            get;
            private set;
        }

        /// <summary>
        /// pozice zacatku radku
        /// </summary>
        public IPosition LineStart
        {
            get;
            private set;
        }

        /// <summary>
        /// pozice konce radku
        /// </summary>
        public IPosition LineEnd
        {
            get;
            private set;
        }

        /// <summary>
        /// predchozi radek interpretace
        /// </summary>
        public IInterpretedLine Previous
        {
            get;
            private set;
        }


        HashSet<IInstance> _affected = new HashSet<IInstance>();
        List<object> _borders = new List<object>();

        /// <summary>
        /// Index of the last line created; lines are numbered in the order they are interpreted.
        /// </summary>
        internal static int LastIndex { get; private set; }

        /// <summary>
        /// Running number of the line in the whole interpretation
        /// </summary>
        public int Index { get; private set; }

        /// <summary>
        /// Block line that encloses this line, null outside blocks
        /// </summary>
        public IInterpretedLine OuterBlock { get; internal set; }

        public object[] Borders
        {
            get { return _borders.ToArray(); }
        }

        /// <summary>
        /// Links into a doubly linked chain: the previous line's Next is overwritten to point to
        /// this line.
        /// </summary>
        public InterpretedLine(IInterpretedMethod containingMethod, IPosition lineStart, IPosition lineEnd, InterpretedLine previous)
        {
            // Only the method is checked; null positions are accepted here but make GetStart,
            // GetEnd and ToString fail later.
            if (containingMethod == null)
                throw new ArgumentException("containingMethod cannot be null");
            LineEnd = lineEnd;
            LineStart = lineStart;
            ContainingMethod = containingMethod;
            Previous = previous;
            Index = ++LastIndex;
            if (previous != null)
                previous.Next = this;
        }

        internal void AddAffected(IInstance instance)
        {
            _affected.Add(instance);
        }

        internal void AddBorder(object border)
        {
            _borders.Add(border);
        }
        /// <summary>
        /// zasazene instance
        /// </summary>
        public IInstance[] AffectedInstances
        {
            // Returns a copy, so callers cannot change the affected set through it.
            get { return _affected.ToArray(); }
        }


        /// <summary>
        /// nasledujici radek
        /// </summary>
        public IInterpretedLine Next
        {
            get;
            internal set;
        }

        /// <summary>
        /// Positions are stored as first interpreted and are mapped through the given
        /// transformation to reflect later edits.
        /// </summary>
        public IPosition GetStart(IEditTransformation transformation)
        {
            return transformation.Map(LineStart);
        }

        public IPosition GetEnd(IEditTransformation transformation)
        {
            return transformation.Map(LineEnd);
        }

        public IInterpretedLine GetPrevious(IEditTransformation transformation)
        {
            return transformation.Map(Previous);
        }

        public IInterpretedLine GetNext(IEditTransformation transformation)
        {
            return transformation.Map(Next);
        }


        public override string ToString()
        {
            ILanguageDefinition lang = LineStart.Language;
            // Reads the text between start and end offsets, e.g. offsets 10 and 25 read 15
            // characters.
            return lang.Read(LineStart, LineEnd.Offset - LineStart.Offset).ToString();
        }
    }
}
