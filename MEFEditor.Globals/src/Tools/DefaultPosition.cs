/*
 * Immutable offset within a source for a given language; Shift returns a new position, so offset
 * 10 shifted by 5 gives 15 with the same source and language.
 */
using MEFEditor.ExtensionPoints;

namespace MEFEditor.Globals.Tools {
    internal class DefaultPosition : IPosition {
        public DefaultPosition(ILanguageDefinition language, int offset, object source) {
            Source = source; 
            Offset = offset; 
            Language = language;
        }

        public object Source { 
            get;
            private set;
        }

        public int Offset { 
            get;
            private set;
        }

        public ILanguageDefinition Language { 
            get;
            private set;
        }

        public IPosition Shift(int offset) {
            return new DefaultPosition(Language, Offset + offset, Source);
        }
    }
}
