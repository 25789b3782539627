using MEFEditor.ExtensionPoints;

namespace MEFEditor.Globals.ObjectModel
{
	/// <summary>
	/// One argument of a call.
	/// </summary>
	public class ArgumentInfo : IArgumentInfo
	{
		public ArgumentInfo(IInstance instance)
		{
			Instance = instance;
		}

		public IInstance Instance { get; private set; }
	}
}
