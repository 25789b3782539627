using System;
using MEFEditor.ExtensionPoints;
using MEFEditor.Globals;
using MEFEditor.Globals.Interpreting;


namespace MEFEditor.Globals.ObjectModel.Executing
{
	/// <summary>
	/// Records, for one interpreted method call, which lines run, which instances each line touches
	/// and where variable scopes begin and end.
	/// </summary>
	internal class Analyzing : IAnalyzing
	{
		private bool _methodOpened = false;
		private InterpretedMethod _intMethod;
		private InterpretingInfo _info;
		private InterpretedLine _currLine;
		private ExecInfo _execInfo;

		public Analyzing(IMethod method, ExecInfo execInfo, InterpretingInfo interpretingInfo)
		{
			_info = interpretingInfo;
			_execInfo = execInfo;
			_intMethod = new InterpretedMethod(execInfo.Context, method);
			ExecutedMethod = method;
		}

		public IMethod ExecutedMethod { get; private set; }


		public IInterpretedMethod InterpretedMethod
		{
			get
			{
				return _intMethod;
			}
		}

		public IInterpretedLine CurrentLine
		{
			get
			{
				if (_currLine == null)
					throw new NullReferenceException("_currLine cannot be null");
				return _currLine;
			}
		}

		public void SetLine(IPosition start, IPosition end)
		{
			// Each new line links back to the previous one, so lines form a chain from the first
			// executed line.
			_currLine = new InterpretedLine(_intMethod, start, end, _currLine);
			// Parameter and "this" scopes open on the first SetLine, because BeginScope needs a
			// current line to start from.
			if (!_methodOpened)
				openMethod(start);
		}

		public void BeginScope(IInstance instance, string variableName)
		{
			_intMethod.BeginScope(instance, variableName, _currLine);
			_info.InstanceAppeared(instance, _intMethod);
		}

		public void EndScope(string variableName)
		{
			_intMethod.EndScope(variableName, _currLine);
		}

		public void AffectedInstance(IInstance instance)
		{
			_currLine.AddAffected(instance);
		}

		internal void SetCurrLine(InterpretedLine currLine)
		{
			_currLine = currLine;
		}

		void openMethod(IPosition start)
		{
			var parameters = ExecutedMethod.ParametersInfo.Parameters;
			// Assumes the call supplies at least as many arguments as the method declares
			// parameters; fewer throws IndexOutOfRangeException.
			for (int i = 0; i < parameters.Length; i++)
			{
				BeginScope(_execInfo.CallInfo.Arguments[i].Instance, parameters[i].Name);
			}

			BeginScope(_execInfo.This, "this");
			// Set only after the scopes open, since BeginScope does not depend on it and a second
			// SetLine must not reopen them.
			_methodOpened = true;
			_intMethod.Start = start;
		}

		public void CloseMethod()
		{
			_intMethod.EndMethod(_currLine);
		}
	}
}
