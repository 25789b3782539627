/*
 * Records for each instance the interpreted methods it appeared in, adding each method at most
 * once, and returns them as arrays.
 */
using System.Collections.Generic;
using MEFEditor.ExtensionPoints;

namespace MEFEditor.Globals.Interpreting
{
	/// <summary>
	/// Remembers for each instance the interpreted methods in which it appeared.
	/// </summary>
	internal class InterpretingInfo : IInterpretingInfo
	{
		private MultiDictionary<IInstance, IInterpretedMethod> _methods = new MultiDictionary<IInstance, IInterpretedMethod>();

		internal void InstanceAppeared(IInstance instance, IInterpretedMethod method)
		{
			var methods = _methods.Get(instance);
			// Get gives null for an instance with no methods yet.
			if (methods == null || !methods.Contains(method))
				_methods.Add(instance, method);
		}

		public IInterpretedMethod[] GetMethods(IInstance instance)
		{
			var methods = _methods.Get(instance);
			// An instance never recorded yields an empty array rather than null.
			if (methods == null)
				return new IInterpretedMethod[0];
			return methods.ToArray();
		}
	}
}
