/*
 * Carries the context of a single method execution: the called instance, the call arguments and
 * the cross-call services. It routes data to the this-instance and dependencies to the shared
 * CrossCallData. Analyzing and Context are each set once after construction, and CloseMethod
 * passes the close to the analyzing at most once.
 */
using System;
using MEFEditor.ExtensionPoints;
using MEFEditor.Globals.DependencyHandling;
namespace MEFEditor.Globals.ObjectModel.Executing
{
	internal class ExecInfo : IExecInfo
	{
		private Analyzing _analyzing;
		private Instance _this;
		private CrossCallData _ccData;
		private bool _closed = false;


		public ExecInfo(CrossCallData ccData, Instance thisObject, ICallInfo callInfo)
		{
			_ccData = ccData;
			_this = thisObject;
			CallInfo = callInfo;
		}

		public bool IsException { get; private set; }

		/// <summary>
		/// Only the flag is kept; the message is not stored.
		/// </summary>
		public void ThrowException(string message)
		{
			IsException = true;
		}

		public IEnvironmentInfo EnvironmentInfo
		{
			get
			{
				return _ccData.EnvironmentInfo;
			}
		}

		public ICallInfo CallInfo { get; private set; }

		public IInstanceCreator InstanceCreator
		{
			get
			{
				return _ccData.InstanceCreator;
			}
		}


		public IInstance This
		{
			get
			{
				return _this;
			}
		}

		public object GetData(string name)
		{
			return _this.GetData(name);
		}

		public void SetData(string name, object data)
		{
			_this.SetData(name, data);
		}

		public IContext Context { get; private set; }

		public IAnalyzing Analyzing
		{
			get
			{
				return _analyzing;
			}
		}

		internal void SetAnalyzing(Analyzing analyzing)
		{
			if (_analyzing != null)
				throw new NotSupportedException("Cannot set analyzing twice");
			_analyzing = analyzing;
		}

		internal void SetContext(IContext context)
		{
			if (Context != null)
				throw new NotSupportedException("Cannot set Context twice");
			Context = context;
		}

		/// <summary>
		/// SetAnalyzing must come first. _closed is set only after the call, so if closing throws,
		/// a later call may try again.
		/// </summary>
		internal void CloseMethod()
		{
			if (_closed)
				throw new NotSupportedException("Method can be closed only once");
			_analyzing.CloseMethod();
			_closed = true;
		}

		public IDependency GetDependency(DependencyType type, object dependencyObject)
		{
			return DependencyManager.CreateDependency("execinfo.GetDependency()", type, dependencyObject);
		}

		/// <summary>
		/// Context must already be set and be a Globals.Context, or the cast or the call throws.
		/// </summary>
		public void AddDeclaredVariable(string variable)
		{
			((Globals.Context)Context).AddDeclaredVariable(variable);
		}

		public void AddDependencies(params IDependency[] deps)
		{
			foreach (var dep in deps)
				_ccData.AddDependency(dep);
		}

		public void SetFolderDependency(string folderPath)
		{
			_ccData.AddDependency(ChangesHandling.FileSystemChanges.GetFileDependency(folderPath));
		}
	}
}
