namespace MEFEditor.ExtensionPoints
{
	/// <summary>
	/// Which kind of change to a target invalidates a dependency.
	/// </summary>
	public enum DependencyType {
		all,

		bodyChange,

		change,

		remove,
	}
}
