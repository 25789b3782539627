namespace MEFEditor.ExtensionPoints
{
	/// <summary>
	/// Internal delegate, since it has no access modifier, that steps from one line to another
	/// under a transformation.
	/// </summary>
	delegate IInterpretedLine LineStep(IInterpretedLine line, IEditTransformation origTransformation);
}
