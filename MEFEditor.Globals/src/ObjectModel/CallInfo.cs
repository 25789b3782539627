using MEFEditor.ExtensionPoints;

namespace MEFEditor.Globals.ObjectModel
{
	/// <summary>
	/// Arguments of one call, with the editations of the call site and the context of the calling
	/// method; both are null for calls that have no call site in source.
	/// </summary>
	public class CallInfo : ICallInfo
	{
		public CallInfo(params IInstance[] args)
		{
			Arguments = new IArgumentInfo[args.Length];
			for (int i = 0; i < args.Length; i++)
				Arguments[i] = new ArgumentInfo(args[i]);
		}

		public CallInfo(IArgumentInfo[] args, ICallEditations callEditations, IContext callingMethodContext)
		{
			Arguments = args;
			CallEditations = callEditations;
			CallingMethodContext = callingMethodContext;
		}

		public IArgumentInfo[] Arguments { get; private set; }

		public ICallEditations CallEditations { get; private set; }

		public IContext CallingMethodContext { get; private set; }
	}
}
