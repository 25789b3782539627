/*
 * Export metadata stored as keys mapped to sequences of instances, with a check for whether a key
 * allows several values.
 */
namespace MEFEditor.ExtensionPoints
{
	using System.Collections.Generic;

	public interface IMetaExport
	{
		bool IsMultiple(string key);

		IDictionary<string, IEnumerable<IInstance>> Data { get; }
	}
}
