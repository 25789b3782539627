/*
 * Three access levels used by IType, IMethodInfo and IMethodDefinition.
 */
namespace MEFEditor.ExtensionPoints
{
	public enum Access {
		Public,
	
		Internal,
	
		Private
	}
} 
