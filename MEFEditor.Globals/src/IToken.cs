/*
 * Token holding its text, its source position and links to the tokens on either side.
 */
namespace MEFEditor.Globals
{
    public interface IToken
    {
        string Value { get; }
        IPosition Position { get; }
        IToken Previous { get; }
        IToken Next { get; }
    }
}
