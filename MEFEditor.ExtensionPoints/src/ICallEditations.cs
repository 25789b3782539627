/*
 * Edit handles for one call: an argument accepter, a remover and a writer chosen by argument
 * index, and a remover for the call.
 */
namespace MEFEditor.ExtensionPoints
{
	public interface ICallEditations
	{

		IInstanceAccepter ArgumentAccepter();

		IRemoveProvider ArgumentRemover(int index);

		IWriter ArgumentWriter(int index);

		IRemoveProvider CallRemover { get; }
	}
}
