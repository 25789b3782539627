using System;
using System.Collections.Generic;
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
		private bool _jumped = false;
		private Stack<InterpretedLine> _blocks = new Stack<InterpretedLine>();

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
			// After a jump the new line does not follow the current one in the source.
			_currLine = new InterpretedLine(_intMethod, start, end, _jumped ? null : _currLine);
			_currLine.OuterBlock = outerBlock();
			_jumped = false;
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

		public void SetJump()
		{
			_jumped = true;
		}

		/// <summary>
		/// The block is kept as a line of its own, which becomes OuterBlock of the lines set until
		/// the matching PopBlock.
		/// </summary>
		public void PushBlock(IPosition start, IPosition end)
		{
			var block = new InterpretedLine(_intMethod, start, end, null);
			block.OuterBlock = outerBlock();
			_blocks.Push(block);
		}

		public void PopBlock()
		{
			_blocks.Pop();
		}

		public void AddBorder(object border)
		{
			_currLine.AddBorder(border);
		}

		/// <summary>
		/// The remove provider, if any, is offered to the instance's remove editation on the current line.
		/// </summary>
		public void AffectedInstance(IInstance instance, IRemoveProvider removeProvider)
		{
			_currLine.AddAffected(instance);
			if (removeProvider != null)
				instance.Editations.AddRemoveProvider(removeProvider, _currLine);
		}

		InterpretedLine outerBlock()
		{
			return _blocks.Count == 0 ? null : _blocks.Peek();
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
