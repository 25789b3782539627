/*
 * Captures a line's span before an edit shifts it, so the line's text can be read again later. The
 * span is normalized by GetNormalizedLine under the pre-shift transformation. The length is end
 * offset minus start offset, and the language is taken from the start position.
 */
namespace MEFEditor.ExtensionPoints {
  class ShiftedLine {
    public readonly ILanguageDefinition Language;

    /// <summary>
    /// Start of line before change
    /// </summary>
    public readonly IPosition LineStart;
    /// <summary>
    /// End of line before change
    /// </summary>
    public readonly IPosition LineEnd;


    public readonly int LineLength;

    public IPosition ShiftedLineStart=null;
    public ShiftedLine(IInterpretedLine line, IEditTransformation beforeShiftTransf) {
      StandardEditations.GetNormalizedLine(line, beforeShiftTransf, out LineStart, out LineEnd);
      LineLength=LineEnd.Offset-LineStart.Offset;
      Language=LineStart.Language;
    }

    public object Readline() {
      return Language.Read(LineStart, LineLength);
    }
  }
}
