namespace MEFEditor.ExtensionPoints
{
	/// <summary>
	/// Delegate that handles a call to a proxied method, given execution info.
	/// </summary>
	public delegate IInstance ProxyMethodCall(IMethodInfo proxiedMethod, IExecInfo info);
}
