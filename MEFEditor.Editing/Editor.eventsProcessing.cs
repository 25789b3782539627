using System;
using System.Collections.Generic;
using System.Linq;
using EnvDTE80;
using EnvDTE;
using MEFEditor.Globals;
using MEFEditor.Drawing;

namespace MEFEditor.Editing
{
   /// <summary>
   /// Rest part of Editor main class.
   /// Contains code of events processing and proccesing-intertwined methods.
   /// </summary>
   partial class Editor
   {
        /// <summary>
        /// Event handler for line termination.
        /// In the found enmity parañt does traversing through its declared elements
        /// and remove previously buildest form of code.
        /// It's assumed that all of declared fields and members
        /// get exploring while parsing expression.
        /// </summary>
        private static void _events_LineChanged(TextPoint StartPoint, TextPoint EndPoint,int Hint)
        {
            lock (_lockCodeChanges)
            {
                // Only function scopes are searched, so a line outside any method yields an empty
                // list and takes the whole-block path below.
                List<CodeElement> els = StartPoint.FindEnclosingElements(_scopes);
                if (els.Count == 0)
                    try
                    {
                        // The last line number is incremented because the line range is read with
                        // an exclusive end, so EndPoint's own line is included.
                        _source.GetEntity(StartPoint.CreateEditPoint().GetLines(StartPoint.Line, EndPoint.Line + 1))
                            .StartFilling();

                        if (_source.IsException)
                        {
                            _drContext.WriteError(_source.LastError);
                            _source.CatchException();
                        }
                        else
                            _drContext.Redraw(_source);
                    }
                    catch (Exception e)
                    {
                        _drContext.WriteError("Unhandled Exception: " + e.Message);
                    }
                else
                    if (els.First().Guid != Guid.Empty)
                    {
                        // A false result without a recorded error leaves the diagram unchanged.
                        if (_source.Update(els.First().Guid, EndPoint))
                        {
                            _drContext.Redraw(_source);
                        }
                        else
                        {
                            if (_source.IsException)
                            {
                                _drContext.WriteError(_source.LastError);
                                _source.CatchException();
                            }
                        }
                    }
            }
        }
    }
}
