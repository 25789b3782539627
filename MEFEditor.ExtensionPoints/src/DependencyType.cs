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

		// Kinds used by the Globals type system and code model tracking.
		BodyDependency,

		ChangeDependency,

		RemoveDependency,

		ElementDependency,

		ElementBody,

		ElementChange,

		ElementHierarchy,

		Life,

		Local,
	}
}
