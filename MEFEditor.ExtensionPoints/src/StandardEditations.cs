/*
 * Static helpers that decide where edits to interpreted code can go and that carry out removals.
 * Comparisons of lines and positions (IsLEQ, IsLE, GetMax, GetMin) underlie the rest.
 * GetCommonScope searches methods shared by two instances for a point after both instances' last
 * modifications where both are in scope. GetLineInScope finds the scope of one instance that
 * covers a line or that a line can be shifted into. Remove climbs to an optional or root provider
 * and deletes it together with its descendants. The transformation is passed through every call,
 * and all positions are compared in its space.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using MEFEditor;
using System.Linq;

namespace MEFEditor.ExtensionPoints {
  public static class StandardEditations {
    /// <summary>
    /// Lines are ordered by end offset in the transformed space. A null first line counts as
    /// earliest, so two nulls give true; a null second line gives false. Lines in different methods
    /// are ordered by the method brackets: ln1 comes first only if its method closes before the
    /// other method opens.
    /// </summary>
    public static bool IsLEQ(IInterpretedLine ln1, IInterpretedLine ln2, IEditTransformation transform) {
      if(ln1==null) return true;
      if(ln2==null) return false;
      if(ln1.ContainingMethod!=ln2.ContainingMethod) return ln1.ContainingMethod.CloseIndex<ln2.ContainingMethod.OpenIndex;
      return ln1.GetEnd(transform).Offset<=ln2.GetEnd(transform).Offset;
    }
    /// <summary>
    /// Strict variant. Across methods it compares only the open indices, so two methods whose
    /// brackets overlap still get an order.
    /// </summary>
    public static bool IsLE(IInterpretedLine ln1, IInterpretedLine ln2, IEditTransformation transform) {
      if(ln1==null) return true;
      if(ln2==null) return false;
      if(ln1.ContainingMethod!=ln2.ContainingMethod) return ln1.ContainingMethod.OpenIndex<ln2.ContainingMethod.OpenIndex;
      return ln1.GetEnd(transform).Offset<ln2.GetEnd(transform).Offset;
    }

    /// <summary>
    /// Positions in different sources can't be ordered, so NotSupportedException is thrown rather
    /// than returning false.
    /// </summary>
    public static bool IsLEQ(IPosition pos1, IPosition pos2) {
      if(pos1.Source!=pos2.Source)
        throw new NotSupportedException("Incompatible sources in positions");
      return pos1.Offset<=pos2.Offset;
    }

    public static bool IsLE(IPosition pos1, IPosition pos2) {
      if(pos1.Source!=pos2.Source)
        throw new NotSupportedException();
      return pos1.Offset<pos2.Offset;
    }

    /// <summary>
    /// Starts with an empty set; softRemove adds every provider it passes on the way up.
    /// </summary>
    public static IRemovingProtocol Remove(this IRemoveProvider provider, IEditTransformation origTransformation) {
      return softRemove(provider, origTransformation, new HashSet<IRemoveProvider>());
    }

    /// <summary>
    /// Read data from InstanceDependantRemove.
    /// </summary>
    public static object Read(this IRemoveProvider provider) {
      // Returns null when either read bound or the start's language is missing; otherwise it reads
      // end offset minus start offset characters from start.
      IPosition start=provider.ReadStart;
      IPosition end=provider.ReadEnd;
      if(start==null|| end==null ||
        start.Language==null)
        return null;
      return start.Language.Read(start, end.Offset-start.Offset);
    }

    /// <summary>
    /// Soft remove is error-resistant version of remove that propagate removing on parents if first version fails.
    /// </summary>
    private static IRemovingProtocol softRemove(this IRemoveProvider provider, IEditTransformation origTransformation, HashSet<IRemoveProvider> forceRemove) {
      // Every provider on the path is recorded, so realRemove drops its side effects instead of
      // saving them. A non-optional provider with a parent is never removed alone: the climb
      // continues until an optional provider or the root is reached.
      forceRemove.Add(provider);
      IRemoveProvider parent = provider.Parent;
      if(provider.IsOptional ||
        parent==null)
        return realRemove(provider, origTransformation, forceRemove);
      return softRemove(parent, origTransformation, forceRemove);
    }

    private static IRemovingProtocol realRemove(this IRemoveProvider provider, IEditTransformation origTransformation, HashSet<IRemoveProvider> forceRemove) {
      // Only the span of the provider actually removed is deleted. Its descendants are visited
      // breadth-first to list them in the protocol and to collect their side-effect text.
      IPosition start=origTransformation.Map(provider.RemStart);
      IPosition end=origTransformation.Map(provider.RemEnd);
      List<IRemoveProvider> removedProviders = new List<IRemoveProvider>();
      Queue<IRemoveProvider> queue=new Queue<IRemoveProvider>();
      List<object> sideEffectDatas=new List<object>();

      queue.Enqueue(provider);
      while(queue.Count>0) {
        IRemoveProvider removedProvider=queue.Dequeue();
        foreach(var child in removedProvider.Children)
          queue.Enqueue(child);

        removedProviders.Add(removedProvider);
        if(!removedProvider.HasSideEffect)
          continue;
        // Providers on the forced path are removed even when they have side effects. Any other
        // descendant with side effects has its text read so it can be written back.
        if(forceRemove.Contains(removedProvider))
          continue;

        sideEffectDatas.Add(removedProvider.Read());
      }
      IEditTransformation transformation=StandardTransformations.Remove(start, end, origTransformation);
      // Saved side-effect text is inserted before the removed provider on top of the removal. If
      // no position or language exists there, the whole removal returns null.
      if(sideEffectDatas.Count>0)
        transformation=writeSideEffectData(provider, sideEffectDatas, transformation);

      if(transformation==null)
        return null;
      return new RemoveProtocol(transformation, removedProviders);
    }

    /// <summary>
    /// Writes side effect data before remove provider.
    /// </summary>
    private static IEditTransformation writeSideEffectData(IRemoveProvider removedProvider, IEnumerable<object> sideEffectData, IEditTransformation origTransf) {
      // Each saved piece becomes its own line in the language of the position before the provider.
      var removedProviderPos=removedProvider.BeforeLinePosition(origTransf);
      if(removedProviderPos==null)
        return null;
      var lang=removedProviderPos.Language;
      if(lang==null)
        return null;
      List<object> lines=new List<object>();
      foreach(var data in sideEffectData)
        lines.Add(lang.Line(data));
      return StandardTransformations.Write(removedProviderPos, origTransf, lines.ToArray());
    }

    /// <summary>
    /// Gets higher of two positions.
    /// </summary>
    public static IPosition GetMax(IPosition p1, IPosition p2) {
      // A null argument yields the other one, and equal positions yield p2. Positions from
      // different sources make IsLEQ throw.
      if(p1==null) return p2;
      if(p2==null) return p1;
      if(IsLEQ(p1, p2)) return p2;
      return p1;
    }

    /// <summary>
    /// Gets higher of two lines.
    /// </summary>
    public static IInterpretedLine GetMax(IInterpretedLine ln1, IInterpretedLine ln2, IEditTransformation origTransformation) {
      // Because IsLEQ treats null as earliest, a null on either side returns the other line.
      if(IsLEQ(ln1, ln2, origTransformation)) return ln2;
      return ln1;
    }

    /// <summary>
    /// Gets lower of two lines.
    /// </summary>
    public static IInterpretedLine GetMin(IInterpretedLine ln1, IInterpretedLine ln2, IEditTransformation origTransformation) {
      // Returns null when either line is null, because IsLEQ ranks null earliest.
      if(IsLEQ(ln1, ln2, origTransformation)) return ln1;
      return ln2;
    }

    /// <summary>
    /// Instance result must contain whole line
    /// </summary>
    public static void GetNormalizedLine(IInterpretedLine line, IEditTransformation transformation, out IPosition start, out IPosition end) {
      // The end is stretched to the next line's start when both share a source. For example, a
      // line spanning 10–20 followed by a line starting at 23 gets end 23. The start moves only if
      // the previous line ends after it.
      end = line.GetEnd(transformation);
      start = line.GetStart(transformation);

      IInterpretedLine prevLine=line.GetPrevious(transformation);
      if(prevLine!=null) {
        var prevLineEnd=prevLine.GetEnd(transformation);
        if(prevLineEnd.Source==start.Source)
          start=GetMax(start, prevLine.GetEnd(transformation));
      }

      IInterpretedLine nextLine=line.GetNext(transformation);
      if(nextLine!=null) {
        var nextLineStart=nextLine.GetStart(transformation);
        if(nextLineStart.Source==end.Source)
          end=GetMax(end, nextLine.GetStart(transformation));
      }
    }

    /// <summary>
    /// A line is inside a scope when it lies between the scope's first and last line, both
    /// inclusive. A scope with no start or end line contains nothing.
    /// </summary>
    public static bool Contains(IInstanceScope scope, IInterpretedLine line, IEditTransformation transformation) {
      IInterpretedLine start=scope.GetStart(transformation);
      IInterpretedLine end=scope.GetEnd(transformation);

      if(start==null||end==null)
        return false;
      return IsLEQ(start, line, transformation) && IsLEQ(line, end, transformation);
    }

    /// <summary>
    /// Gets array of methods relevant to both instances.
    /// </summary>
    public static IInterpretedMethod[] GetCommonMethods(IInstance inst1, IInstance inst2, IInterpretingInfo info) {
      // Set intersection, so the order of the result isn't defined.
      var set1=new HashSet<IInterpretedMethod>(info.GetMethods(inst1));
      var set2=new HashSet<IInterpretedMethod>(info.GetMethods(inst2));

      set1.IntersectWith(set2);

      return set1.ToArray();
    }

    /// <summary>
    /// Drops methods that close before the border line, because a call inserted there would come
    /// before the last modification. A null border is no restriction and drops none.
    /// </summary>
    public static IInterpretedMethod[] FilterOutLesser(IInterpretedMethod[] methods, IInterpretedLine border) {
      // For example, with a border at index 40, a method closing at 35 is dropped and one closing
      // at 40 or later is kept.
      List<IInterpretedMethod> filteredMethods=new List<IInterpretedMethod>();
      foreach(var method in methods)//filter out methods which dont satisfy condition that close index of method must be bigger then border index (methods rapidy before border)
        if(border!=null && method.CloseIndex<border.Index)
          continue;
        else
          filteredMethods.Add(method);
      return filteredMethods.ToArray();
    }

    /// <summary>
    /// Sorts by ascending StackDepth, so GetCommonScope tries shallower methods first. List.Sort is
    /// not stable, so methods of equal depth may come in any order.
    /// </summary>
    public static IInterpretedMethod[] SortToStackDepth(IInterpretedMethod[] methods) {
      List<IInterpretedMethod> filteredMethods=new List<IInterpretedMethod>(methods);
      //sort methods to depth of coresponding scopes
      filteredMethods.Sort((m1, m2) => m1.StackDepth-m2.StackDepth);
      return filteredMethods.ToArray();
    }


    /// <summary>
    /// Advances whichever stream's current scope lies before the other until neither lies before
    /// the other. It then returns true with both streams on overlapping scopes. It returns false
    /// when either stream runs out.
    /// </summary>
    static bool findNextCommonScope(ScopesStream str1, ScopesStream str2) {
      var fiduciaryStr=str1;
      var followingStr=str2;
      while(!str1.End && !str2.End) {//jak dosiahne jednu nekonci, dosiahne druhu nekonci
        if(fiduciaryStr.Before(followingStr))//pokial je fiduciaryStr  pred followingStr, pohnu sa o jednu
          fiduciaryStr.Next();
        else if(followingStr.Before(fiduciaryStr)) {//ak je o nieco v kode pred, swapnem ich
          ScopesStream swp=followingStr;
          followingStr=fiduciaryStr;
          fiduciaryStr=swp;
        }
        else
          return true;
      }
      return false;
    }

    /// <summary>
    /// Gets the commons scope of given instances
    /// </summary>
    public static CommonScopeResult GetCommonScope(IInstance inst1, IInstance inst2, IEditTransformation origTransformation) {
      // The interpreting info of inst1 serves for both instances.
      IInterpretingInfo info=inst1.InterpretingInfo;

      IInterpretedMethod[] commonMethods=GetCommonMethods(inst1, inst2, info);
      // The later of the two instances' last modifications, or null when neither was modified. A
      // new statement must come after it.
      IInterpretedLine restrictiveLine=GetMax(inst1.Editations.GetLastModification(origTransformation), inst2.Editations.GetLastModification(origTransformation), origTransformation);

      IInterpretedMethod[] filteredMethods=FilterOutLesser(commonMethods, restrictiveLine);
      // A method passes the filter if it closes at or after the restrictive line.
      IInterpretedMethod[] sorted=SortToStackDepth(filteredMethods);

      foreach(var method in sorted) {

        ScopesStream str1 = new ScopesStream(method.GetScopes(inst1), origTransformation);
        ScopesStream str2 = new ScopesStream(method.GetScopes(inst2), origTransformation);

        if(findNextCommonScope(str1, str2)) {
          // The two scopes overlap from the later start to the earlier end.
          var maxLine=GetMax(str1.CurrentStart, str2.CurrentStart, origTransformation);
          var minLine=GetMin(str1.CurrentEnd, str2.CurrentEnd, origTransformation);

          // The overlap must start at or before the restrictive line, when there is one, and end
          // after it, or the insertion point would fall outside one of the scopes.
          if(restrictiveLine!=null && IsLE(restrictiveLine, maxLine, origTransformation))
            continue;
          // These continue statements move on to the next method and skip the shifting fallback
          // for this one. With no restrictive line, only a null minLine is rejected.
          if(IsLEQ(minLine, restrictiveLine, origTransformation))
            continue;

          // The insertion goes after the later of the overlap's first line and the restrictive
          // line, when both are in the same source; otherwise it goes after the overlap's first
          // line.
          IPosition restEnd=maxLine.GetEnd(origTransformation);
          IPosition modEnd=restrictiveLine==null ? restEnd : restrictiveLine.GetEnd(origTransformation);
          IPosition transformedLast=restEnd;

          if(restEnd.Source==modEnd.Source)
            transformedLast=GetMax(restEnd, modEnd);

          return new CommonScopeResult(str1.Current, str2.Current, origTransformation, transformedLast);
        }

        // Fallback when the scopes don't overlap. Both streams are walked from the start, trying
        // to shift the later scope's first line up to the earlier scope's end so that the two
        // become adjacent.
        str1.Restart();
        str2.Restart();
        while(!str1.End && !str2.End) {
          var preceedingStr=str1.Before(str2) ? str1 : str2;
          var followingStr=preceedingStr==str1 ? str2 : str1;

          // A null shifting means the lines can't be made adjacent, so the earlier stream moves
          // on.
          var scopeTransformation=StandardTransformations.GetShifting(preceedingStr.CurrentEnd, followingStr.CurrentStart, origTransformation);

          if(scopeTransformation!=null) {

            // The restrictive line must not fall after the shifted start, or the statement would
            // come before the last modification.
            if(!IsLEQ(restrictiveLine, followingStr.CurrentStart, scopeTransformation)) {
              preceedingStr.Next(); // followingScopes i preceedingScopes sa stýkaju v tomto riadku, ale nie je to jej koniec teda nieje to ani zaciatok charakterizujuci
              continue;       //zmenu, ideme dalej v parovani - je to regulerny pripad ked sa rovnaju jendotlive scopes v riadku (end1==start2)
            }

            // The statement is placed after the end of the following scope's first line, in the
            // shifted space.
            var commonPosition=followingStr.CurrentStart.GetEnd(scopeTransformation);
            if(commonPosition==null)
           {
              preceedingStr.Next();
              continue;
            }

            // The scopes are returned in argument order (inst1, inst2), whichever stream came
            // first.
            return new CommonScopeResult(str1.Current, str2.Current, scopeTransformation, commonPosition);
          }
          else
            preceedingStr.Next();
        }
      }
      return null; // Must return whole line!   Any zmeny potrebuju cely riadok
    }


    /// <summary>
    /// Finds the scope of scopeInstance that holds the line, possibly after shifting the line
    /// behind the instance's last modification. Returns the scope with the transformation to use,
    /// or null.
    /// </summary>
    public static LineInScopeResult GetLineInScope(IInstance scopeInstance, IInterpretedLine line, IEditTransformation origTransformation) {
      IInterpretingInfo info=scopeInstance.InterpretingInfo;

      IInterpretedLine lastModification=scopeInstance.Editations.GetLastModification(origTransformation);
      // A line at or before the last modification is shifted relative to it. If GetShifting fails,
      // the transformation becomes null and the lookup fails.
      if(lastModification!=null && IsLEQ(line, lastModification, origTransformation)) {
        origTransformation=StandardTransformations.GetShifting(line, lastModification, origTransformation);
      }
      if(origTransformation==null)
        return null;

      IInterpretedMethod[] methods=info.GetMethods(scopeInstance);

      var method=line.ContainingMethod;
      // The line's method must be one the instance appears in.
      if(!methods.Contains(method))
        return null;

      IEnumerable<IInstanceScope> scopesEnumerable=method.GetScopes(scopeInstance);
      // Scopes are tried last to first, so the latest scope containing the line wins. The reversed
      // sequence is enumerated again, in the same order, by the second loop.
      scopesEnumerable=scopesEnumerable.Reverse();
      foreach(var scope in scopesEnumerable) {
        if(Contains(scope, line, origTransformation)) {
          return new LineInScopeResult(scope, origTransformation);
        }
      }

      foreach(var scope in scopesEnumerable) {

        var end=scope.GetEnd(origTransformation);
        IInterpretedLine preceedingLine;
        IInterpretedLine followingLine;

        // GetShifting takes the earlier line first, so the scope end and the line are put in
        // order.
        if(IsLEQ(end, line, origTransformation)) {
          followingLine=line;
          preceedingLine=end;
        }
        else {
          preceedingLine=line;
          followingLine=end;
        }

        var scopeTransformation=StandardTransformations.GetShifting(preceedingLine, followingLine, origTransformation);

        // The first scope, in last-to-first order, that allows a shift is returned together with
        // that shifting transformation.
        if(scopeTransformation!=null)
          return new LineInScopeResult(scope, scopeTransformation);
      }
      return null;
    }

  }
}
