/*
 * Checks how StandardTransformations map positions in a ten-character buffer through a chain: a
 * two-character write at offset 2 on top of Identity, then a remove from 4 to 6 on top of that
 * write. TextLanguage and TextPosition make a minimal language whose Write replaces a span of one
 * shared StringBuilder. Each mapped position is read back through its Offset.
 */
using System;
using System.Text;
using MEFEditor.ExtensionPoints;
using Xunit;

namespace MEFEditor.Tests.ExtensionPoints
{
    /// <summary>
    /// Edit transformations over a text buffer: how positions shift over a write and a remove.
    /// </summary>
    public class TransformationsTests
    {
        [Fact]
        public void PositionsMoveOverWritesAndRemoves()
        {
            var lang = new TextLanguage("0123456789");
            // Offsets before the write point stay where they are. Offset 2 itself moves past the
            // inserted "ab" to 4.
            var write = StandardTransformations.Write(lang.At(2), StandardTransformations.Identity, "ab");
            var remove = StandardTransformations.Remove(lang.At(4), lang.At(6), write);

            Assert.Equal(1, write.Map(lang.At(1)).Offset);
            Assert.Equal(4, write.Map(lang.At(2)).Offset);
            // the remove takes offsets after the write: 7 -> 9 -> 7, and 3 -> 5 lies inside 4..6
            Assert.Equal(7, remove.Map(lang.At(7)).Offset);
            Assert.Equal(4, remove.Map(lang.At(3)).Offset);
            // An empty remove range adds no step, so the call returns the transformation it was
            // built on.
            Assert.Same(write, StandardTransformations.Remove(lang.At(3), lang.At(3), write));
            // A range whose start lies after its end is refused with NotSupportedException.
            Assert.Throws<NotSupportedException>(() => StandardTransformations.Remove(lang.At(6), lang.At(4), write));
        }

        /// <summary>
        /// A language whose source is one text buffer and whose write elements are strings.
        /// </summary>
        class TextLanguage : ILanguageDefinition
        {
            /// <summary>
            /// Every TextPosition exposes this buffer as its Source, so writes and reads work on
            /// the same text.
            /// </summary>
            public readonly StringBuilder Text;
            public TextLanguage(string text) { Text = new StringBuilder(text); }
            public IPosition At(int offset) { return new TextPosition(this, offset); }

            /// <summary>
            /// Cuts length characters at the offset, then inserts data at that same offset when it
            /// is not null, so a null write only removes.
            /// </summary>
            public void Write(object data, IPosition position, int length)
            {
                Text.Remove(position.Offset, length);
                if (data != null) Text.Insert(position.Offset, (string)data);
            }
            /// <summary>
            /// The write element is cast to string, so an element of any other type fails here.
            /// </summary>
            public int Length(object writeElement) { return ((string)writeElement).Length; }
            public string[] Languages { get { return new[] { "text" }; } }
            public bool CanNavigate(IPosition position) { throw new NotImplementedException(); }
            public void Navigate(IPosition position) { throw new NotImplementedException(); }
            public object Read(IPosition position, int length) { return Text.ToString(position.Offset, length); }
            public bool Flush() { return true; }
            public object Line(object writeElement) { throw new NotImplementedException(); }
            public object TypeOf(IType type, IContext context) { throw new NotImplementedException(); }
            public object Call(object calledObject, string functionName, params object[] arguments) { throw new NotImplementedException(); }
            public object Property(object calledObject, string propertyName) { throw new NotImplementedException(); }
            public object AddArgument(object argument, ArgumentKind kind) { throw new NotImplementedException(); }
            public object CreateObject(string varName, IType type, object[] arguments, IContext context) { throw new NotImplementedException(); }
            public object Declaration(string variableName, IType variableType, IContext context) { throw new NotImplementedException(); }
            public object StringLiteral(string stringValue) { throw new NotImplementedException(); }
            public bool GetValue(string text, IParsingServices services, out IInstance instance) { throw new NotImplementedException(); }
        }

        class TextPosition : IPosition
        {
            readonly TextLanguage _lang;
            public TextPosition(TextLanguage lang, int offset) { _lang = lang; Offset = offset; }
            public ILanguageDefinition Language { get { return _lang; } }
            /// <summary>
            /// Builds a new position and leaves this one unchanged, since Offset is set only in the
            /// constructor.
            /// </summary>
            public IPosition Shift(int relativeOffset) { return new TextPosition(_lang, Offset + relativeOffset); }
            public object Source { get { return _lang.Text; } }
            public int Offset { get; private set; }
        }
    }
}
