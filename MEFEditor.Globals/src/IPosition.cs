/*
 * Text span, by start offset and length, inside one code element.
 */
namespace MEFEditor.Globals
{
    public interface IPosition
    {
        int StartOffset { get; }
        int Length { get; }
        EnvDTE.CodeElement SourceElement { get; }
    }
}
