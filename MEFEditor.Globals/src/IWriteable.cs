/*
 * Contract for something that takes written data and supplies a value string.
 */
namespace MEFEditor.Globals
{
    public interface IWriteable
    {
        void Write(string data);
        string ValueProvider();
    }
}
