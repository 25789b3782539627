/*
 * Factory for edit transformations, and the concrete write, remove and identity edits. Each
 * transformation wraps the one it was built on. Map first maps through the inner transformation
 * and then applies its own offset change. Apply first applies the inner transformation and then
 * makes its own text change, so a chain replays in the order it was built. GetShifting searches
 * outward through enclosing blocks for a ShiftingTranformation that can move one line up to
 * another.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace MEFEditor.ExtensionPoints {
  public static class StandardTransformations {
    public static readonly IEditTransformation Identity=new Identity();

    /// <summary>
    /// An empty range returns the original transformation, because RemoveTransformation rejects a
    /// start equal to the end.
    /// </summary>
    public static IEditTransformation Remove(IPosition start, IPosition end, IEditTransformation origTransformation) {
      if(start.Offset==end.Offset)
        return origTransformation;
      return new RemoveTransformation(start, end, origTransformation);
    }

    public static IEditTransformation Write(IPosition position, IEditTransformation origTransformation, params object[] data) {
      return new WriteTransformation(position, origTransformation, data);
    }

    public static IEditTransformation AddObject(IPosition start, IType createdType, ArgsCreator creator, IContext context) {
      return new CreateObjectTransformation(start, createdType, creator, context);
    }

    /// <summary>
    /// Tries line1 and then each of its enclosing blocks against line2, then line1 against each
    /// enclosing block of line2. The first success wins; otherwise the result is null.
    /// </summary>
    public static IEditTransformation GetShifting(IInterpretedLine line1, IInterpretedLine line2, IEditTransformation origTransformation) {

      IEditTransformation cShift=null;

      IInterpretedLine curLine=line1;
      while(curLine!=null) {
        cShift=getShifting(curLine, line2, origTransformation);

        if(cShift!=null)
          return cShift;

        curLine=origTransformation.Map(curLine.OuterBlock);
      }

      curLine=line2;
      while(curLine!=null) {
        cShift=getShifting(line1, curLine, origTransformation);
        if(cShift!=null)
          return cShift;

        curLine=origTransformation.Map(curLine.OuterBlock);
      }
      return cShift;
    }

    //requires line1 to be previous line than line2 - spacially - eg cusor menus before returning new transformation
    static IEditTransformation getShifting(IInterpretedLine line1, IInterpretedLine line2, IEditTransformation origTransform) {
      // If line2 shares a border with line1, the result is null. Otherwise the husks are line1
      // plus each later line before line2 that shares a border with the growing set. A null result
      // also comes back when the walk runs past the last line without reaching line2.
      HashSet<object> compareSet=new HashSet<object>(line1.Borders);
      if(!emptyIntersection(compareSet, line2.Borders))
        return null;//no line will be added into compareSet

      List<IInterpretedLine> husks=new List<IInterpretedLine>();
      husks.Add(line1);

      //compareSet consists of line1 and subsequent lines which are in different scope.
      var lineEnumerator=line1;
      var line2Start=line2.GetStart(origTransform);
      while((lineEnumerator=nextLine(lineEnumerator, origTransform))!=null) { //while lineEnumerator doesnt exceed line2
        if(StandardEditations.IsLEQ(line2, lineEnumerator, origTransform)) //line2 is higher or at same level then line ann so no other lines will be added to set
          break;

        if(emptyIntersection(compareSet, lineEnumerator.Borders))
          continue;

        foreach(var border in lineEnumerator.Borders)
          compareSet.Add(border);
        husks.Add(lineEnumerator);
      }
      //if line2 not found in line1 borders
      if(lineEnumerator==null)
        return null;

      return new ShiftingTranformation(origTransform, line2, husks);
    }

    /// <summary>
    /// Returns true when no element of set2 is in set1; an empty set2 always gives true.
    /// </summary>
    private static bool emptyIntersection(HashSet<object> set1, object[] set2) {
      foreach(var e in set2)
        if(set1.Contains(e))
          return false;
      return true;
    }

    private static IInterpretedLine nextLine(IInterpretedLine line, IEditTransformation origTransform) {
      return line.GetNext(origTransform);
    }
  }

  /// <summary>
  /// Inserts data at _pos. _dataLength is the sum of the language lengths of all the pieces,
  /// measured once in the constructor.
  /// </summary>
  class WriteTransformation : IEditTransformation {
    private IPosition _pos;
    private object[] _data;
    private int _dataLength=0;
    private ILanguageDefinition _lang;
    private IEditTransformation _origTransf;

    public WriteTransformation(IPosition position, IEditTransformation origTransformation, object[] data) {
      _pos=position;
      _data=data;
      _origTransf=origTransformation;

      _lang=_pos.Language;
      foreach(var value in _data)
        _dataLength+=_lang.Length(value);
    }


    /// <summary>
    /// Positions in the same source at or after the insertion point move by the total written
    /// length. For example, 5 characters written at offset 10 map 10 to 15, while 9 stays 9.
    /// </summary>
    public IPosition Map(IPosition position) {
      position=_origTransf.Map(position);

      if(position.Source!=_pos.Source)
        return position;

      if(position.Offset<_pos.Offset)
        return position;

      return position.Shift(_dataLength);
    }

    /// <summary>
    /// Only positions can be mapped through a write; mapping a line throws NotSupportedException.
    /// </summary>
    public IInterpretedLine Map(IInterpretedLine line) {
      throw new NotSupportedException("Writing transformation can't map lines");
    }

    /// <summary>
    /// Each piece is written at the current position, which then advances by that piece's length,
    /// so the pieces land in order.
    /// </summary>
    public void Apply() {
      _origTransf.Apply();
      foreach(var value in _data) {
        _lang.Write(value, _pos, 0);
        _pos = _pos.Shift(_lang.Length(value));
      }
    }
  }

  class RemoveTransformation : IEditTransformation {
    private IPosition _start, _end;
    private IEditTransformation _origTransform;

    /// <summary>
    /// The end must lie strictly after the start and in the same source; IsLEQ throws on different
    /// sources.
    /// </summary>
    public RemoveTransformation(IPosition start, IPosition end, IEditTransformation origTransform) {
      _start=start;
      _end=end;

      if(StandardEditations.IsLEQ(_end, _start)) // start==end is when text length is equal to zero. need them to create id
        throw new NotSupportedException("Length cannot be negative");

      _origTransform=origTransform;
    }


    /// <summary>
    /// For removal of 10–20: offset 5 and offset 10 stay, 25 maps to 15, and 14, which is inside
    /// the range, collapses to the start at 10.
    /// </summary>
    public IPosition Map(IPosition position) {
      position=_origTransform.Map(position);
      if(position.Source!=_start.Source)
        return position;

      int start=_start.Offset;
      int end=_end.Offset;
      int curOff=position.Offset;
      if(start>=curOff)
        return position;

      if(end<=curOff)
        return position.Shift(start-end);

      return _start;
    }

    /// <summary>
    /// Removed lines map to null. A surviving line next to removed ones is wrapped so that its next
    /// or previous line skips the removed run; the next side is checked first.
    /// </summary>
    public IInterpretedLine Map(IInterpretedLine line) {
      line=_origTransform.Map(line);
      if(line==null || isRemoved(line))
        return null;

      IInterpretedLine nearLine=null;
      IPosition lineEnd=line.GetEnd(_origTransform);
      IPosition lineStart=line.GetStart(_origTransform);

      if(isNearRemove(line, new LineStep((fromLine, transf) => fromLine.GetNext(transf)), out nearLine))
        return TransformedLine.AnotherNextLine(line, nearLine);

      if(isNearRemove(line, new LineStep((fromLine, transf) => fromLine.GetPrevious(transf)), out nearLine))
        return TransformedLine.AnotherPrevLine(line, nearLine);

      return line;
    }

    /// <summary>
    /// Steps from the line until it reaches a line that isn't removed, or null. The result is true
    /// if at least one removed line was skipped.
    /// </summary>
    bool isNearRemove(IInterpretedLine line, LineStep step, out IInterpretedLine inNextStepLine) {
      inNextStepLine=step(line, _origTransform);
      bool isNearRemove=false;

      while(inNextStepLine!=null && isRemoved(inNextStepLine)) {
        isNearRemove=true;
        inNextStepLine=step(inNextStepLine, _origTransform);
      }
      return isNearRemove;
    }

    /// <summary>
    /// Only whole-line containment counts: a line that is partly inside the range isn't treated as
    /// removed.
    /// </summary>
    bool isRemoved(IInterpretedLine line) {
      var lineStart=line.GetStart(_origTransform);
      var lineEnd=line.GetEnd(_origTransform);
      if(lineStart.Offset>=_start.Offset && lineEnd.Offset<=_end.Offset)
        return true;

      return false;
    }

    public void Apply() {
      _origTransform.Apply();
      _start.Language.Write(null, _start, _end.Offset-_start.Offset);
    }
  }

  /// <summary>
  /// Maps everything to itself and changes no text, so it can serve as the innermost link of a
  /// chain.
  /// </summary>
  class Identity : IEditTransformation {
    public Identity() {
    }

    public IPosition Map(IPosition position) {
      return position;
    }

    public IInterpretedLine Map(IInterpretedLine line) {
      return line;
    }

    public void Apply() {
    }
  }
}
