/*
 * Reports the current output path from SourceCodeEnvironment as the code base.
 */
using MEFEditor.ExtensionPoints;

namespace MEFEditor.Globals
{
	class EnvironmentInfo : IEnvironmentInfo
	{
		public string CodeBase { get { return SourceCodeEnvironment.CurrentOutputPath; } }
	}
}
