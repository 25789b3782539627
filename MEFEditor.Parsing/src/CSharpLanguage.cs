/*
 * Implements C# for the editor. TokenRegex feeds a scanner factory for tokenizing, and source is
 * read and written through CodeWriter. Edits such as calls, object creation, declarations and
 * argument lists are built as plain C# strings. GetValue goes the other way, turning literal token
 * text into interpreter instances through the parsing services' creator.
 */
using System;
using System.ComponentModel.Composition;
using System.Text.RegularExpressions;
using EnvDTE;
using MEFEditor.ExtensionPoints;

namespace MEFEditor.Parsing
{
    /// <summary>
    /// The C# language: reads and writes method bodies through CodeWriter, whose offsets the
    /// scanner's positions use, and builds write elements as C# text.
    /// </summary>
    [Export(typeof(ILanguageDefinition))]
    public class CSharpLanguage : ILanguageDefinition
    {
        /// <summary>
        /// Comments, verbatim and plain strings, characters, words, operator runs, and any other
        /// single character.
        /// </summary>
        public const string TokenRegex = @"//[^\n]*|/\*[\s\S]*?\*/|@""(?:[^""]|"""")*""|""(?:[^""\\\n]|\\.)*""|'(?:[^'\\\n]|\\.)*'|@?\w+|[-+*/%=<>!&|^?~]+|\S";

        public CSharpLanguage(IParsingConnector connector)
        {
            // The scanner factory is made once, from the token pattern and this language.
            ScannerFactory = connector.GetScannerFactory(TokenRegex, this);
        }

        public IScannerFactory ScannerFactory { get; private set; }

        public string[] Languages
        {
            get { return new string[] { CodeModelLanguageConstants.vsCMLanguageCSharp }; }
        }

        public bool CanNavigate(IPosition position)
        {
            return false;
        }

        public void Navigate(IPosition position)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Null data deletes length characters.
        /// </summary>
        public void Write(object data, IPosition position, int length)
        {
            // Data that is not a string is passed on as null as well.
            CodeWriter.Write(position, length, data as string);
        }

        public object Read(IPosition position, int length)
        {
            return CodeWriter.Read(position, length);
        }

        public int Length(object writeElement)
        {
            // Elements that are not strings count as length 0.
            return (writeElement as string ?? "").Length;
        }

        public bool Flush()
        {
            // Flush reports success only when Commit returns null.
            return CodeWriter.Commit() == null;
        }

        public object Line(object writeElement)
        {
            // For example, Line("x.Add(y)") gives "x.Add(y);\n".
            return writeElement + ";\n";
        }

        public object TypeOf(IType type, IContext context)
        {
            return "typeof(" + context.GetFriendlyTypeName(type) + ")";
        }

        public object Call(object calledObject, string functionName, params object[] arguments)
        {
            string prefix = calledObject == null ? "" : calledObject + ".";
            // For example, Call("c", "Add", "a", "b") gives "c.Add(a, b)", and with a null called
            // object it gives "Add(a, b)".
            return prefix + functionName + "(" + string.Join(", ", arguments) + ")";
        }

        public object Property(object calledObject, string propertyName)
        {
            return calledObject + "." + propertyName;
        }

        public object AddArgument(object argument, ArgumentKind kind)
        {
            if (kind == ArgumentKind.alone)
                return argument;
            // Left puts the separator after the argument ("a, "), right puts it before (", a"), so
            // the text joins a neighbour on that side; alone adds none.
            return kind == ArgumentKind.left ? argument + ", " : ", " + argument;
        }

        public object CreateObject(string varName, IType type, object[] arguments, IContext context)
        {
            // For example, CreateObject("cat", T, null) gives "var cat = new T()" with T's
            // friendly name; null arguments become an empty list.
            return "var " + varName + " = new " + Call(null, context.GetFriendlyTypeName(type), arguments ?? new object[0]);
        }

        public object Declaration(string variableName, IType variableType, IContext context)
        {
            return context.GetFriendlyTypeName(variableType) + " " + variableName;
        }

        public object StringLiteral(string stringValue)
        {
            // Quotes are doubled and the text is wrapped as a verbatim literal, so backslashes
            // need no escaping: a"b becomes @"a""b".
            return "@\"" + stringValue.Replace("\"", "\"\"") + "\"";
        }

        /// <summary>
        /// Literals: null, true, false, strings (also verbatim) and integers.
        /// </summary>
        public bool GetValue(string text, IParsingServices services, out IInstance instance)
        {
            IInstanceCreator creator = services.InstanceCreator;
            int number;
            instance = null;
            // The checks run in order; the verbatim branch is reached because text starting with
            // @" does not start with a quote.
            if (text == "null")
                instance = creator.Null;
            else if (text == "true" || text == "false")
                instance = creator.CreateInstance(typeof(bool).FullName, text == "true");
            else if (text.StartsWith("\""))
                instance = creator.CreateInstance(typeof(string).FullName, Regex.Unescape(text.Substring(1, text.Length - 2)));
            else if (text.StartsWith("@\""))
                instance = creator.CreateInstance(typeof(string).FullName, text.Substring(2, text.Length - 3).Replace("\"\"", "\""));
            else if (int.TryParse(text, out number))
                instance = creator.CreateInstance(typeof(int).FullName, number);
            // Text that is no literal, such as a name or a number outside the int range, gives
            // false with a null instance.
            return instance != null;
        }
    }
}
