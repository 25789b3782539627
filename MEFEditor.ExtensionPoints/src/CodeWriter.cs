/*
 * Buffers text edits to Visual Studio code elements (function bodies, variable initializers and
 * attribute argument values) and writes them back as one undoable change. Write copies an
 * element's current text into a per-element StringBuilder on first touch, then replaces a range by
 * offset. Read serves from that buffer when the element has one, otherwise from the live element.
 * Commit pushes each buffered text into its element through an EditPoint and empties the buffer;
 * Abort discards pending edits. The buffer and the cached DTE are static, so every caller shares
 * one set of pending edits.
 */
using System;
using System.Collections.Generic;
using EnvDTE;
using System.Text;
using EnvDTE80;

namespace MEFEditor.ExtensionPoints
{
    public static class CodeWriter
    {
        /// <summary>
        /// Keyed by position.Source; each value holds the element's whole text with all pending
        /// edits applied, so later offsets index the edited text, not the document's.
        /// </summary>
        private static Dictionary<object, StringBuilder> _buffer = new Dictionary<object, StringBuilder>();
        /// <summary>
        /// Taken from the first element written; Commit needs it to open an undo context, and while
        /// it is null Commit skips the undo context.
        /// </summary>
        private static EnvDTE.DTE _dte;

        public static void Write(IPosition position, int length, string data)
        {
            if (position == null)
                throw new ArgumentNullException("position", "Cannot write on null reference");
            if (position.Source as CodeElement == null)
                throw new NotSupportedException("position.Source has to be valid CodeElement");
            if (_dte == null)
            {
                var element = position.Source as CodeElement;
                _dte = element.DTE;
            }
            // Must run before _writeBuff, which indexes _buffer[element] directly and would throw
            // for an unbuffered element.
            _bufferText(position.Source);
            // Removes length characters at Offset, then inserts data: buffer "abcdef", Offset 2,
            // length 3, data "X" gives "abXf".
            _writeBuff(position.Source as CodeElement, position, length, data);
        }

        public static string Read(IPosition position, int length)
        {
            if (position == null)
                throw new ArgumentNullException("position", "Cannot write on null reference");
            if (position.Source as CodeElement == null)
                throw new NotSupportedException("position.Source has to be valid CodeElement");
            StringBuilder buffered;
            string retVal;
            // Before any Write the document text is read; after one, the pending edits are seen.
            if (!_buffer.TryGetValue(position.Source, out buffered))
            {
                var text = GetTextFromElement(position.Source);
                retVal = text.Substring(position.Offset, length);
            }
            else
            {
                retVal = buffered.ToString(position.Offset, length);
            }
            return retVal;
        }

        public static string GetTextFromElement(object element)
        {
            // Returns null for element kinds other than the three handled; function bodies have
            // "\r" removed, so offsets count only "\n" line breaks.
            string text = null;

            if(element is CodeFunction2)
                text = getBody(element as CodeFunction2);
            if(element is CodeVariable)
                text = (element as CodeVariable).InitExpression as string;
            if (element is CodeAttributeArgument)
                text = (element as CodeAttributeArgument).Value;

            return text;
        }

        public static void Abort()
        {
            _buffer.Clear();
        }

        /// <summary>
        /// Returns an error message, or null on success. The buffer is cleared either way; on an
        /// exception its message is returned.
        /// </summary>
        public static string Commit()
        {
            bool undo = false;
            // An undo context is opened only when none is open, so these edits join a caller's
            // open context; undo records whether this call must close it.
            if (_dte != null && !_dte.UndoContext.IsOpen)
            {
                _dte.UndoContext.Open("MEF Component Architecture Editor Change", false);
                undo = true;
            }
            string msg = null;
            try
            {
                // Stops at the first element whose write reports an error; the edits still
                // buffered for later elements are dropped by the clear below, not applied.
                foreach (CodeElement element in _buffer.Keys)
                {
                    if ((msg = _flipBuff(element)) != null)
                    {
                        break;
                    }
                }
            }
            catch (Exception e)
            {
                msg = e.Message;
            }
            finally
            {
                // Runs on success and failure alike, so a failed commit cannot be retried from the
                // buffer.
                _buffer.Clear();
                if (undo)
                    _dte.UndoContext.Close();
            }
            return msg;
        }

        private static string _flipBuff(CodeElement element)
        {
            var ep = getEditPoint(element);

            if (element.ProjectItem.Document.ReadOnly) return "Document is read only";

            // Replaces from the body start to the element's end point, the same range getBody
            // reads, with autoformatting.
            ep.ReplaceText(element.EndPoint, _buffer[element].ToString(), (int) vsEPReplaceTextOptions.vsEPReplaceTextAutoformat);

            return null;
        }

        private static void _writeBuff(CodeElement element, IPosition pos, int length, string toWrite)
        {
            var buffer = _buffer[element];
            var offset = pos.Offset;
            // Null data turns the write into a pure deletion of length characters.
            var text = toWrite ?? "";
            buffer.Remove(offset, length);
            buffer.Insert(offset, text);
        }

        private static EditPoint getEditPoint(CodeElement element)
        {
            return element.GetStartPoint(vsCMPart.vsCMPartBody).CreateEditPoint();
        }

        private static void _bufferText(object element)
        {
            // Only the first call for an element captures its text, so later writes keep earlier
            // pending edits.
            if (!_buffer.ContainsKey(element))
                _buffer.Add(element, new StringBuilder(GetTextFromElement(element)));
        }

        private static string getBody(EnvDTE.CodeFunction function)
        {
            EnvDTE.EditPoint start = function.GetStartPoint(vsCMPart.vsCMPartBody).CreateEditPoint();
            return start.GetText(function.EndPoint).Replace("\r", "");
        }
    }
}
