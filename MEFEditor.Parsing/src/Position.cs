/*
 * A character offset into a code element's text, together with the language used to read text at
 * that point.
 */
using System;
using MEFEditor.ExtensionPoints;
using System.Text.RegularExpressions;
using EnvDTE;

namespace MEFEditor.Parsing
{
    public class Position : IPosition
    {
        public Position(CodeElement element, Match match, ILanguageDefinition language)
        {
            Source = element;
            // The offset is the match's index within the scanned text.
            Offset = match.Index;
            Language = language;
        }


        internal Position(CodeElement source, int offset, ILanguageDefinition language)
        {
            Offset = offset;
            Source = source;
            Language = language;
        }

        public int Offset { get; private set; }

        public object Source { get; private set; }

        public ILanguageDefinition Language { get; private set; }

        public IPosition Shift(int offset)
        {
            // Returns a new position and leaves this one unchanged.
            return new Position(Source as CodeElement, Offset + offset, Language );
        }


        /// <summary>
        /// Shows six characters that start three before the offset, so offset 10 reads characters 7
        /// through 12. If the shifted offset is zero or less, reading starts at this position
        /// instead.
        /// </summary>
        public override string ToString()
        {

            IPosition pos = Shift(-3);
            if (pos.Offset <= 0) pos = this;
            return Language.Read(pos, 6).ToString();
        }
    }
}
