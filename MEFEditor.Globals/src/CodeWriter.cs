using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using EnvDTE;
using EnvDTE80;

namespace MEFEditor.Globals 
{   
    /// <summary>
    /// Collects insertions and removals for each code element and applies them in one pass on
    /// Commit. State is static, so every caller shares one pending batch.
    /// </summary>
    public static class CodeWriter
    {
        /// <summary>
        /// The Event, when Flip to Editor happened
        /// </summary>
        public static event Action OnFlippedEvent;

        /// <summary>
        /// curentlz aviable editing elements, SortedSet is filled in with incoming Writings, and then with time of calling Commit
        /// they are written down into snippet code, which is then rewritted into code editor 
        /// </summary>
        private static Dictionary<CodeElement, SortedSet<Record>> _elements = new Dictionary<CodeElement, SortedSet<Record>>();
        /// <summary>
        /// A copy of each element's text, taken at its first edit, so offsets in every record refer
        /// to the unedited text.
        /// </summary>
        private static Dictionary<CodeElement, StringBuilder> _buffer = new Dictionary<CodeElement, StringBuilder>();    // text z editoru
        /// <summary>
        /// Insert data string between position.StartOffset, position.Lenght offsets
        /// </summary>
        /// <param name="position"></param>
        /// <param name="data"></param>
        public static void Write(IPosition position, string data)
        {
            if (position == null)
                throw new NotSupportedException("Cannot write on null reference");
            
            if (data == null)
                throw new NotSupportedException("Cannot write null reference into source code");

            if (position.SourceElement == null)
                throw new NotSupportedException("Cannot write to null SourceElement");

            // The record must be registered before the text is buffered. Both have to exist for
            // the element when Commit runs.
            _regRecord(new Record(position, data));
            _bufferText(position.SourceElement);
        }

        /// <summary>
        /// Remove code substring at position.StartOffset ..... position.Lenght
        /// </summary>
        /// <param name="position"></param>
        public static void Remove(IPosition position)
        {
            if (position == null)
                throw new NotSupportedException("Cannot remove from null reference");

            if (position.SourceElement == null)
                throw new NotSupportedException("Cannot write to null SourceElement");

            _regRecord(new Record(position));
            _bufferText(position.SourceElement);
        }

        /// <summary>
        /// Reads snippet of the code, position is positioned from body = StartOffset, Length
        /// </summary>
        /// <param name="position"></param>
        /// <returns></returns>
        public static string Read(IPosition position)
        {
            // read from input
            var body = GetTextFromElement(position.SourceElement);

            // Reads the live element text, not the buffer, so edits staged but not yet committed
            // are not seen.
            return body.Substring(position.StartOffset, position.Length);
        }
      
        /// <summary>
        /// Gets the whole code of the Element
        /// </summary>
        /// <param name="element"></param>
        /// <returns></returns>
        public static string GetTextFromElement(CodeElement element) 
        {
            string text = null;
            if (element is CodeFunction2)
            {
                text = getBody(element as EnvDTE80.CodeFunction2);
                
            }
            if (element is CodeVariable)
            {
                // The dynamic cast turns the property value into a string at run time.
                text = (dynamic)(element as CodeVariable).InitExpression;
            }
            if(element is CodeAttributeArgument)
            {
                text = (element as CodeAttributeArgument).Value;
            }
            // Any other element kind gives null.
            return text;
        }

        /// <summary>
        /// Not to apply changes to the code, but remove buffered sources
        /// </summary>
        public static void Abort()
        {
            _buffer.Clear();
            _elements.Clear();
        }

        /// <summary>
        /// Commiting the changes to the code editor
        /// </summary>
        /// <returns>
        /// null - on success
        /// error message - on failture
        /// </returns>
        public static string Commit()
        {
            string error = null;
            CodeElement element;
            try
            {
                foreach (var entry in _elements)
                {
                    element = entry.Key;
                    // The offset tracking is reset for each element, because records are positioned
                    // within a single element's text.
                    _topPoint = _plusOffset = 0;
                    foreach (var rec in entry.Value)
                    {
                        _writeBuff(element, rec.Position, rec.Data);
                    }

                    // On an error the loop stops, and the remaining elements are dropped by the Clear
                    // below, not kept for a later try.
                    if ((error = _flipBuff(element)) != null)
                    {
                        break;
                    }
                }
            }
            catch (Exception ex)
            {
                // A failed write or replace is returned as the error message.
                error = ex.Message;
            }
            finally
            {
                _elements.Clear();
                _buffer.Clear();
            }

            // The editor is refreshed and listeners are told on every Commit, even when there was
            // nothing to apply.
            ChangesHandler.RefreshEditor();

            if (OnFlippedEvent != null)
                OnFlippedEvent();

            return error;
        }

        /// <summary>
        /// _plusOffset is the net length change from records already applied, which maps original
        /// offsets onto the buffer. _topPoint is the end of the last applied record in original
        /// offsets.
        /// </summary>
        private static int _plusOffset = 0;
        private static int _topPoint = 0;

        /// <summary>
        /// write from current buffered source to code editor
        /// return error, if any
        /// </summary>
        /// <param name="element"></param>
        private static string _flipBuff(CodeElement element)
        {
            // the buffer of an initializer or an attribute argument holds only its value
            if (element is CodeVariable)
            {
                (element as CodeVariable).InitExpression = _buffer[element].ToString();
                return null;
            }
            if (element is CodeAttributeArgument)
            {
                (element as CodeAttributeArgument).Value = _buffer[element].ToString();
                return null;
            }

            // get edit point at the start of the body
            EditPoint editPoint = getEditPoint(element);

            // write text changes
            editPoint.ReplaceText(element.EndPoint, _buffer[element].ToString(), (int)vsEPReplaceTextOptions.vsEPReplaceTextAutoformat);
            return null;
        }

        /// <summary>
        /// Records arrive sorted by start offset. Example: removing offsets 10 to 14 sets
        /// _plusOffset to -5 and _topPoint to 15, so a later record at original offset 20 lands at
        /// buffer index 15.
        /// </summary>
        private static void _writeBuff(CodeElement element, IPosition position, string value)
        {
            // write in source
            var buff = _buffer[element];
            int index;
            int length;
            // The record starts inside text an earlier record already changed. Only the part past
            // _topPoint is removed, and only when this is a removal; an insertion there throws.
            if (position.StartOffset < _topPoint)
            {
                length = position.StartOffset - _topPoint + position.Length;
                index = _topPoint;
                if (length > 0)
                {
                    if (value != null)
                        throw new NotSupportedException("Neni dovolen zapis do oblasti kde bylo provedeno mazani");
                }
                else return;
            }
            else
            {
                index = position.StartOffset;
                length = position.Length;
            }

            buff.Remove(index + _plusOffset, length);
            if (value != null)
            {
                // The insert uses the record's own start, not the clipped index.
                buff.Insert(position.StartOffset + _plusOffset, value);
                _plusOffset += value.Length - position.Length;
            }
            else
                _plusOffset -= length;
            // _topPoint moves to this record's end even when it ends before the old value, so it
            // can move backwards.
            _topPoint = position.StartOffset + position.Length;
        }

        /// <summary>
        /// Staging the writing element for being written
        /// </summary> 
        /// <param name="rec"></param>
        private static void _regRecord(Record rec)
        {
            CodeElement element = rec.Position.SourceElement;

            if (!_elements.ContainsKey(element))
                _elements.Add(element, new SortedSet<Record>());

            _elements[element].Add(rec);
        }

        /// <summary>
        /// get the editpoint position at the start of the method body
        /// </summary>
        /// <param name="element"></param>
        /// <returns></returns>
        private static EditPoint getEditPoint(CodeElement element)
        {
            // Edits start at the body's start point, so offsets count from the start of the body.
            return element.GetStartPoint(vsCMPart.vsCMPartBody).CreateEditPoint();
        }

        /// <summary>
        /// Buffers the code, so it can be modified, and then recommited into editor
        /// </summary> 
        /// <param name="element"></param>
        private static void _bufferText(CodeElement element)
        {
            if (!_buffer.ContainsKey(element))
                _buffer.Add(element, new StringBuilder(GetTextFromElement(element)));
        }

        /// <summary>
        /// Returns method body, event methods
        /// </summary>
        /// <param name="function"></param>
        /// <returns></returns>
        private static string getBody(CodeFunction2 function)
        {
            // create an edit point at the start of the method body
            var editPoint = function.GetStartPoint(vsCMPart.vsCMPartBody).CreateEditPoint();
            // return all the text of the method body
            return editPoint.GetText(function.EndPoint);
        }
    }

    internal class Record : IComparable<Record>
    {
        /// <summary>
        /// IDs keep the order in which records were created. They are never reset.
        /// </summary>
        private static int _idInc = 1;
        public IPosition Position;
        public string Data;
        public int ID;

        public Record(IPosition position, string data = null)
        {
            ID = _idInc++;
            Position = position;
            Data = data;
        }

        /// <summary>
        /// Ordered by start offset, with ties broken by creation order, so two edits at the same
        /// spot are applied in the order they were written and neither is dropped as a duplicate by
        /// the SortedSet.
        /// </summary>
        public int CompareTo(Record other)
        {
            if (Position.StartOffset == other.Position.StartOffset)
                return ID.CompareTo(other.ID);
            else
                return Position.StartOffset.CompareTo(other.Position.StartOffset);
        }
    }
}
