/*
 * Removable source span that can be read, with writing strips before and after it.
 */
namespace MEFEditor.Globals
{
    public interface IRemovingStrip
    {
        void Remove();
        string Read();
        IWritingStrip BeforeStrip { get; }
        IWritingStrip AfterStrip { get; }
    }
}
