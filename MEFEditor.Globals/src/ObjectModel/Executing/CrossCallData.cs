/*
 * Holds the state shared across one interpreted run: a call stack of ExecInfo entries, the
 * execution results, the instance creator and the dependencies gathered along the way. Push adds a
 * call and makes the first analyzed method the entry method; SetAnalyzing builds the analysis for
 * a call at the current stack depth and carries over the caller's current line; Pop closes the top
 * call. Once a pop empties the stack, IsRunning turns false and further pushes throw, so an
 * instance serves one run only.
 */
using EnvDTE;
using EnvDTE80;
using MEFEditor.ExtensionPoints;
using MEFEditor.Globals.DependencyHandling;
using MEFEditor.Globals.Interpreting;
using MEFEditor.Globals.ObjectModel.Generation;
using MEFEditor.Globals.TypeSystem;
using MEFEditor.Globals.TypeSystem.Internals;
using System;
using System.Collections.Generic;
using System.Linq;


namespace MEFEditor.Globals.ObjectModel.Executing
{
	internal class CrossCallData
	{
		#region vars
		public bool IsRunning { get; private set; }

		public readonly IEnvironmentInfo EnvironmentInfo;
		public readonly InstanceCreator InstanceCreator;
		public readonly ExecutionData ExecutionData;

		public readonly InterpretingInfo InterpretingInfo;

		Stack<ExecInfo> _callStack = new Stack<ExecInfo>();
		/// <summary>
		/// A set, so a dependency registered by several calls is kept once.
		/// </summary>
		HashSet<IDependency> _dependencies = new HashSet<IDependency>();
		#endregion //vars

		#region constructors
		public CrossCallData()
		{
			InterpretingInfo = new InterpretingInfo();
			EnvironmentInfo = new EnvironmentInfo();
			ExecutionData = new ExecutionData();
			// The instance creator gets the instance limit and a back reference to this object.
			InstanceCreator = new InstanceCreator(MEFEditor.ExtensionPoints.Constants.Limit_Instances, this);
			IsRunning = true;
		}
		#endregion //constructors

		#region interface
		#region properties
		#region bool
		public bool Empty { get { return _callStack.Count == 0; } }
		#endregion //bool
		#region others

		public IContext Context
		{
			// Null before the first call, e.g. while the entry call's arguments are created.
			get { return Empty ? null : _callStack.Peek().Context; }
		}
		internal IDependency[] Dependencies
		{
			get { return _dependencies.ToArray(); }
		}
		#endregion //others
		#endregion //properties
		#region methods
		/// <summary>
		/// prepares executing data for interpretation new method, but doesnt start the interpretaion itself
		/// </summary>
		/// <param name="execInfo"></param>
		internal void Push(ExecInfo execInfo)
		{
			if (!IsRunning)
				throw new NotSupportedException("Cannot push call when IsRunning==false");

			// Only the bottom call becomes the entry method, and only if its analysis was already
			// set.
			if (Empty && execInfo.Analyzing != null)
				ExecutionData.EntryMethod = execInfo.Analyzing.InterpretedMethod;
			_callStack.Push(execInfo);
		}
		internal void SetAnalyzing(IMethod method, ExecInfo execInfo)
		{
			if (execInfo.Context == null)
				throw new NullReferenceException("execInfo.Context has to be setted");

			var analyzing = new Analyzing(method, execInfo, InterpretingInfo);
			((InterpretedMethod)analyzing.InterpretedMethod).StackDepth = _callStack.Count;
			if (!Empty)
			{
				var caller = _callStack.Peek();
				if (caller.Analyzing != null)
					analyzing.SetCurrLine(caller.Analyzing.CurrentLine as InterpretedLine);
			}
			execInfo.SetAnalyzing(analyzing);
		}
		internal void Pop()
		{
			// CloseMethod runs on the popped call before IsRunning can change.
			_callStack.Pop().CloseMethod();
			if (Empty)
				IsRunning = false;
		}
		internal void Register(IInvokeInfo invokeInfo)
		{
			// Invoke infos without dependencies add nothing.
			if (invokeInfo.Dependencies == null)
				return;
			foreach (var dep in invokeInfo.Dependencies)
				_dependencies.Add(dep);
		}
		internal void AddDependency(IDependency dep)
		{
			_dependencies.Add(dep);
		}

		/// <summary>
		/// Before the first call, only the runtime's types are found.
		/// </summary>
		internal InternalType FindType(string typeName)
		{
			if (Empty)
				return Services.Runtime.FindTypeInternal(typeName);
			return Context.FindType(typeName) as InternalType;
		}
		#endregion //methods
		#endregion //interface
	}
}
