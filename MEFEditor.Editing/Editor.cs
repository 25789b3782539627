using System;
using System.Collections.Generic;
using System.Windows.Threading;
using System.Diagnostics;
using MEFEditor.Globals;
using MEFEditor.Drawing;
using EnvDTE80;
using EnvDTE;

namespace MEFEditor.Editing
{
    /// <summary>
    /// Enterprise level class for prepearing sources, pack their events, processing changes.
    /// </summary>
    public static partial class Editor
    {

        #region Private Members

        /// <summary>
        /// Visual Studio connected DTE2.
        /// </summary>
        private static DTE2 _dte2 = null;

        /// <summary>
        /// Drawing context which is used for drawing entities.
        /// </summary>
        private static DrawingContext _drContext = null;

        /// <summary>
        /// Inner source.
        /// </summary>
        private static CodeSource _source = null;

        /// <summary>
        /// Lock for concurent syncronization.
        /// </summary>
        private static object _lockCodeChanges = new object();

        /// <summary>
        /// Scope of code observing.
        /// </summary>
        private static vsCMElement[] _scopes = new vsCMElement[] {  vsCMElement.vsCMElementFunction };

        /// <summary>
        /// Events holder.
        /// </summary>
        private static TextEditorEvents _events;
        
        /// <summary>
        /// Set private, because log of events which changed the source.
        /// </summary>
        private static HashSet<CodeElement> _changed = new HashSet<CodeElement>();
        
        /// <summary>
        /// Set private, because log of events which occured.
        /// </summary>
        private static HashSet<CodeElement> _notify = new HashSet<CodeElement>();

       
        /// <summary>
        /// Optimization timer which provides invoking refreshing procedure in dispatcher thread.
        /// </summary>
        private static DispatcherTimer _timer = new DispatcherTimer();

        /// <summary>
        /// Measuring watch.
        /// </summary>
        private static Stopwatch _watch = new Stopwatch();
        
        #endregion

        /// <summary>
        /// Static constructor.
        /// </summary>
        static Editor()
        {
            
            // Hooks the external refresh request, so a refresh can run even when no timer tick or
            // line change has happened; it reuses the same locked path as all other refreshes.
            ChangesHandler.OnEditorRefresh += new Action(refreshSource);
        }

        /// <summary>
        /// Invokes on timer tick.
        /// </summary>
        private static void _timer_Tick(object sender, EventArgs e)
        {
            // Stopping first makes each tick a single-shot pass; the timer only fires again once
            // something restarts it.
            _timer.Stop();
            //using only _notify means we refresh source only when
            //the moment code has been seen actually changed
            _changed.IntersectWith(_notify);

            // An element changed but never reported through a notification is dropped here and
            // gives no refresh. Example: changed {A, B}, notified {B, C} leaves {B}, so one
            // refresh happens.
            if (_changed.Count > 0)
            {
                // Both sets are emptied before refreshing so notifications gathered so far are not
                // counted again on the next tick.
                _changed.Clear();
                _notify.Clear();
                refreshSource();
            }
        }

        /// <summary>
        /// Method that accepts external warning about code changes 
        /// on specific form of code
        /// </summary>
        public static void AddNotification(CodeElement element)
        {
            // Duplicates fold into one entry because the log is a set.
            _notify.Add(element);
        }

        /// <summary>
        /// Method that provides one-time refreshing architecture
        /// </summary>
        private static void ChangesHandler_OnNotificationEvent(CodeElement element)
        {
            _notify.Add(element);
        }

        /// <summary>
        /// Method that updates entire source
        /// </summary>
        private static void refreshSource()
        {
            Stopwatch watch = new Stopwatch();
            watch.Start();

            // Shares the lock with line-change handling so a full re-read never runs over a
            // partial update of the same source.
            lock (_lockCodeChanges)
            {
                try
                {
                    // A throw here leaves nothing fit to draw, so only the message is shown and
                    // the timing trace is skipped.
                    _source.StartExploring();
                }
                catch (Exception ex)
                {
                    _drContext.WriteError("Unhandled Exception: " + ex.Message);
                    return;
                }

                // Errors met while reading are recorded on the source instead of thrown;
                // CatchException is called after showing one so the same error is not reported
                // again.
                if (_source.IsException)
                {
                    _drContext.WriteError(_source.LastError);
                    _source.CatchException();
                }
                else
                    _drContext.Redraw(_source);
            }

            watch.Stop();
            Trace.WriteLine("Refreshing time: " + watch.Elapsed);
        }
    }
}
