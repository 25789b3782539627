/*
 * Pairs a call with a source offset, both read from a removing reference; used when an instance is
 * added to or removed from a variable.
 */
namespace MEFEditor.Globals
{
    public class Scope
    {
        private int _offset;
        public int Offset
        {
            get { return _offset; }
            private set { _offset = value; }
        }

        private IFuncCall _call;
        public IFuncCall Call
        {
            get { return _call; }
            private set { _call = value; }
        }

        /// <summary>
        /// Call symbolizes function call context
        /// </summary>
        /// <param name="removingReference"></param>
        public Scope(RemovingReference removingReference)
        {
            Call = removingReference.Call;
            // The offset is where the node's ending token starts, so a scope marks the end of that
            // node's text, not its start.
            Offset = removingReference.Node.EndingToken.Position.StartOffset;
        }
    }
}
