using System;
using System.Collections.Generic;
using MEFEditor.ExtensionPoints;
using MEFEditor.Globals.CacheSystem;
using MEFEditor.Globals.ObjectModel.Executing;

namespace MEFEditor.Globals.ObjectModel
{
	/// <summary>
	/// Keeps the languages, parsers and interpreters by language name and runs methods: an invoke
	/// info is converted by parsers until an interpreter takes its language.
	/// </summary>
	public static class ObjectModelManager
	{
		static Dictionary<string, ILanguageDefinition> _languages = new Dictionary<string, ILanguageDefinition>();
		static Dictionary<string, IParser> _parsers = new Dictionary<string, IParser>();
		static Dictionary<string, IInterpreter> _interpreters = new Dictionary<string, IInterpreter>();

		public static void RegisterLanguage(ILanguageDefinition language)
		{
			register(_languages, language.Languages, language);
		}

		public static void RegisterParser(IParser parser)
		{
			register(_parsers, parser.Languages, parser);
		}

		public static void RegisterInterpreter(IInterpreter interpreter)
		{
			register(_interpreters, interpreter.Languages, interpreter);
		}

		/// <summary>
		/// Returns null when no language definition is registered for the language.
		/// </summary>
		public static ILanguageDefinition GetLanguageDefinition(string language)
		{
			ILanguageDefinition definition;
			_languages.TryGetValue(language, out definition);
			return definition;
		}

		/// <summary>
		/// Runs the entry method on the starting instance. An exception thrown while executing
		/// ends the execution and becomes the execution data's Error.
		/// </summary>
		internal static void StartExecuting(Instance thisObj, IMethod method, CallInfo callInfo, CrossCallData ccData)
		{
			thisObj.IsStartingInstance = true;
			try
			{
				CallMethod(thisObj, method, callInfo, ccData);
			}
			catch (Exception ex)
			{
				IPosition position = null;
				if (ex is InterpretingException)
					position = ((InterpretingException)ex).ErrorPosition;
				if (ex is ParsingException)
					position = ((ParsingException)ex).ErrorPosition;
				ccData.ExecutionData.Error = new ErrorEntry(ex.Message, ex.ToString(), position);
			}
		}

		internal static IInstance CallMethod(Instance thisObj, IMethod method, ICallInfo callInfo, CrossCallData ccData)
		{
			if (++ccData.ExecutionData.CallCount > Constants.Limit_Calls)
				throw new CallLimitReachedException();

			var execInfo = new ExecInfo(ccData, thisObj, callInfo);
			var context = new Context(method, ccData);
			execInfo.SetContext(context);
			ccData.SetAnalyzing(method, execInfo);
			ccData.Push(execInfo);
			try
			{
				var invokeInfo = method.InvokeInfo;
				ccData.Register(invokeInfo);
				IInterpreter interpreter;
				while (!_interpreters.TryGetValue(invokeInfo.Language, out interpreter))
				{
					invokeInfo = parse(invokeInfo, execInfo);
					ccData.Register(invokeInfo);
				}
				context.InterpretedInstructions = invokeInfo;
				return interpreter.InterpretMethod(invokeInfo, execInfo);
			}
			finally
			{
				ccData.Pop();
			}
		}

		/// <summary>
		/// One conversion step by the parser of the invoke info's language; the result is cached
		/// while the source's dependencies stay valid.
		/// </summary>
		static IInvokeInfo parse(IInvokeInfo invokeInfo, ExecInfo execInfo)
		{
			var parsed = InvokeInfoCache.ConvertInvokeInfo(invokeInfo);
			if (parsed != null)
				return parsed;

			IParser parser;
			if (!_parsers.TryGetValue(invokeInfo.Language, out parser))
				throw new NotSupportedException("No parser or interpreter is registered for language '" + invokeInfo.Language + "'");
			parsed = parser.ParseMethod(execInfo, invokeInfo);
			if (parsed == null)
				throw new ParsingException("Parsing of '" + execInfo.Context.CalledMethodDeclaration.Signature + "' in language '" + invokeInfo.Language + "' failed");
			InvokeInfoCache.SetConversion(invokeInfo, parsed);
			return parsed;
		}

		static void register<T>(Dictionary<string, T> registry, string[] languages, T item)
		{
			foreach (var language in languages)
				registry[language] = item;
		}
	}
}
