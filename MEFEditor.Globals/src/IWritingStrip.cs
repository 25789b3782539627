/*
 * Target bound to one position that takes text to write there.
 */
namespace MEFEditor.Globals
{
    public interface IWritingStrip
    {
        void Write(string data);
        IPosition Position { get; }
    }
}
