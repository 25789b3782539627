using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections;


using MEFEditor.ExtensionPoints;

namespace MEFEditor.ExtensionPoints {
  /// <summary>
  /// Array store whose elements are keyed by their joined coordinates, so unset cells read back as
  /// null.
  /// </summary>
  public class ArrayDirectLoad : IArrayDefinition {
    private int[] _dimensionLengths;
    public static ArrayDirectLoad FromEnumerable(IEnumerable<IInstance> instances) {
      ArrayDirectLoad arr=new ArrayDirectLoad();
      int i=0;
      // Items fill a one-dimensional array; the length is set from the item count afterwards.
      foreach(IInstance inst in instances)
        arr.SetItem(inst, i++);//adds instances to _data together with key (i counter)
      arr.DimensionLengths=new int[1] { i };
      return arr;
    }
    public int[] DimensionLengths {
      get => _dimensionLengths;

      set => _dimensionLengths=value;
    }
    //System.Array is abstract class - we use our implementation of Array::Array(t,x)
    Dictionary<string, IInstance> _data=new Dictionary<string, IInstance>();//indexes are key, instances which are part of the array are values

    public IInstance GetItem(params int[] coordinates) {
      IInstance instance=null;
      _data.TryGetValue(GetIndexID(coordinates), out instance);//obtain instances from indexes
      return instance;
    }

    public void SetItem(IInstance item, params int[] coordinates) {
      _data[GetIndexID(coordinates)]=item;
    }

    /// <summary>
    /// For example, coordinates 1,2 give the key "1,2".
    /// </summary>
    public static string GetIndexID(int[] coordinates) {
      return string.Join(",", coordinates);
    }

    /// <summary>
    /// True only when the rank matches and every coordinate lies in 0 to range minus 1.
    /// </summary>
    public static bool MatchRange(int[] coordinates, int[] ranges) {

      if(coordinates.Length!=ranges.Length)
        return false;

      for(int i=0; i<coordinates.Length; i++) {
        int coordinate=coordinates[i];
        if(coordinate<0)
          return false;

        if(!(coordinate<ranges[i]))
          return false;
      }
      return true;
    }
  }
}
