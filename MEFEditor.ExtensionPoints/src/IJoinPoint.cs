/*
 * Connection point that accepts strings of error and warning messages.
 */
namespace MEFEditor.ExtensionPoints
{
	public interface IJoinPoint
	{

		void SetMessages(string errors, string warnings);
	}
}
