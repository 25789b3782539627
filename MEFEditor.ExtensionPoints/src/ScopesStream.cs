/*
 * Cursor over instance scopes whose start and end both resolve under the given transformation;
 * scopes lacking either are dropped at construction. Restart rewinds it for another pass, and
 * Before compares two streams' current scopes.
 */
using System.Collections.Generic;

namespace MEFEditor.ExtensionPoints
{
    class ScopesStream
    {
        IEditTransformation _origTransf;
        int _index;
        List<IInstanceScope> _scopes = new List<IInstanceScope>();

        public bool End { get { return _index >= _scopes.Count; } }
        public IInstanceScope Current { get { return End ? null : _scopes[_index]; } }
        public IInterpretedLine CurrentEnd { get { return End ? null : Current.GetEnd(_origTransf); } }
        public IInterpretedLine CurrentStart { get { return End ? null : Current.GetStart(_origTransf); } }

        public ScopesStream(IInstanceScope[] scopes, IEditTransformation origTransf)
        {
            _origTransf = origTransf;
            foreach(var scope in scopes)
            {
                if (scope.GetEnd(origTransf) == null)
                    continue;
                if (scope.GetStart(origTransf) == null)
                    continue;
                _scopes.Add(scope);
            }
        }

        internal void Restart()
        {
            _index = 0;
        }

        internal void Next()
        {
            _index++;
        }

        internal bool Before(ScopesStream other)
        {
            if (End) return false;
            if (other.End) return true;
            // True when this scope ends at or before the other's start; an ended stream is never
            // before another, and any live stream is before an ended one.
            return StandardEditations.IsLEQ(CurrentEnd, other.CurrentStart, _origTransf);
        }
    }
}
