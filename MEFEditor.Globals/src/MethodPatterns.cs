/*
 * Wraps predicates as method-searching patterns; the shared StaticConstructor pattern matches a
 * static constructor with zero parameters, and Match only runs the stored predicate on the given
 * method info.
 */
using MEFEditor.ExtensionPoints;

namespace MEFEditor.Globals
{
	internal delegate bool MethodPatternPredicate(IMethodInfo info);

	internal static class MethodPatterns
	{
		public static IMethodSearchingPattern StaticConstructor { get { return _staticConstructor; } }

		static ConfigurablePattern _staticConstructor = new ConfigurablePattern(mInfo => mInfo.IsStatic && mInfo.IsConstructor && mInfo.ParametersInfo.Parameters.Length == 0);
	}

	internal class ConfigurablePattern : IMethodSearchingPattern
	{
		MethodPatternPredicate _predicate;
		public ConfigurablePattern(MethodPatternPredicate predicate)
		{
			_predicate = predicate;
		}

		public bool Match(IMethodInfo methodInfo)
		{
			return _predicate(methodInfo);
		}
	}
}
