/*
 * Writing strip bound to one position; each write is staged in CodeWriter until Commit applies it
 * or Abort drops it.
 */
namespace MEFEditor.Globals
{
    public class WritingStrip:IWritingStrip
    {
        private IPosition _position;
        public IPosition Position
        {
            get { return _position; }
            private set { _position = value; }
        }

        public WritingStrip(IPosition position)
        {
            Position = position;
        }

        public void Write(string data)
        {
            // Null data or a position without a source element makes CodeWriter throw.
            CodeWriter.Write(Position, data);
        }
    }
}
