using MEFEditor.ExtensionPoints;

namespace MEFEditor.Globals.ObjectModel
{
	/// <summary>
	/// Editations of a call site, given by the interpreter that parsed it; the arrays are indexed
	/// like the call's arguments.
	/// </summary>
	public class CallEditations : ICallEditations
	{
		private IInstanceAccepter _argumentAccepter;
		private IRemoveProvider[] _argumentRemovers;
		private IWriter[] _argumentWriters;

		public CallEditations(IInstanceAccepter argumentAccepter, IRemoveProvider[] argumentRemovers, IWriter[] argumentWriters, IRemoveProvider callRemover)
		{
			_argumentAccepter = argumentAccepter;
			_argumentRemovers = argumentRemovers;
			_argumentWriters = argumentWriters;
			CallRemover = callRemover;
		}

		public IInstanceAccepter ArgumentAccepter()
		{
			return _argumentAccepter;
		}

		public IRemoveProvider ArgumentRemover(int index)
		{
			return _argumentRemovers[index];
		}

		public IWriter ArgumentWriter(int index)
		{
			return _argumentWriters[index];
		}

		public IRemoveProvider CallRemover { get; private set; }
	}
}
