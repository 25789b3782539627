/*
 * Token cursor with an end flag, moving forward, and raising or checking errors.
 */
namespace MEFEditor.Globals
{
    public interface IScanner
    {
        bool End { get; }
        IToken Current { get; }
        IToken Move();
        void ThrowException(string message);
        bool IsException { get; }
    }
}
