/*
 * Compares two objects by reference and in order: Equals needs both members to be the same
 * instances. The hash adds both hashes, so neither member may be null.
 */
namespace MEFEditor.Drawing.Primitives
{

	/// <summary>
	/// Class representing two object mapping.
	/// </summary>
	internal class Pair
	{
		public readonly object Obj1, Obj2;

		public Pair(object obj1, object obj2)
		{
			Obj1 = obj1;  Obj2 = obj2;
		}

		public override int GetHashCode()
		{
			return Obj1.GetHashCode() + Obj2.GetHashCode();
		}

		public override bool Equals(object obj)
		{
			var objPair = obj as Pair;
			if (objPair == null)
				return false;

			return objPair.Obj1 == Obj1 && objPair.Obj2 == Obj2;
		}

	} // <--class Pair

}
