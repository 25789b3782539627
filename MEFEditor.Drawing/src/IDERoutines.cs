/*
 * Ties IDE lifecycle events to the drawing workspace. Initialize creates the WorkspaceCanvas,
 * hooks the composition point combo box and maps VSEventManager events to IDEStates through
 * setState. Only the active state draws; the other states show a delayed loading message, a
 * restart prompt, an error or an empty workspace. Picking a composition point moves the Change
 * subscription to the chosen handler, which feeds needRedraw. Drawing is queued on the workspace
 * dispatcher, runs the handler and draws the root instances. Edits go through ApplyTransformation,
 * which refuses to run unless the IDE is active and unlocked.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Windows.Threading;
using MEFEditor.ExtensionPoints;
using MEFEditor.Drawing.Primitives;
using MEFEditor.Globals;
using MEFEditor.Globals.ChangesHandling;
using MEFEditor.Globals.ComponentModel;
using MEFEditor.Globals.Tools;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using MEFEditor.Globals.Editations;

namespace MEFEditor.Drawing
{

	/// <summary>
	/// Class controlling the connection between windows forms and WPF application
	/// </summary>
	static class IDERoutines
	{
		#region WIN FORMS UI

		/// <summary>
		/// Delays the loading message. setLoadingBar starts it, and the message appears only if
		/// waiting outlasts the 1000 ms interval set in Initialize; its Tick calls showLoadingBar,
		/// which stops it again.
		/// </summary>
		static System.Windows.Forms.Timer _loadingWait = new System.Windows.Forms.Timer();

		/// <summary>
		/// Its Change event is subscribed to needRedraw only while it is the selected handler.
		/// </summary>
		static ICompositionPointHandler _actHandler = null;
		/// <summary>
		/// A null value means no loading message is pending or displayed.
		/// </summary>
		static string _loadingMessage = null;
		/// <summary>
		/// Stays false while fillCompPointSelector rebuilds the items, so selection changes made by
		/// code neither overwrite _requestedCompPoint nor clear persistent data.
		/// </summary>
		static bool _canAffectRequestedCompPoint = false;
		/// <summary>
		/// Full name of the point the user last picked, used to reselect it after the list is
		/// rebuilt; it is an empty string when the "none" item was picked.
		/// </summary>
		static string _requestedCompPoint = null;
		static IDEStates _currState;

		internal static WorkspaceCanvas _workspace;

		static void setComPointSelector(ComboBox box)
		{
			box.SelectionChanged += onSelect;

			// Each change of the component provider rebuilds the combo box items.
			ComponentProvider.Change += fillCompPointSelector;
		}

		static void setWorkspacePlace(System.Windows.Controls.Grid workspacePlace)
		{
			_workspace = new WorkspaceCanvas();
			workspacePlace.Children.Add(_workspace);
		}

		internal static void SetWorkspaceScale(double scale)
		{
			// Scale requests that arrive before Initialize has created the workspace are ignored.
			if (_workspace == null)
				return;

			_workspace.SetZoom(scale);
		}

		internal static void Initialize()
		{
			var ui = Drawings.UserInterface;

			setComPointSelector(ui.CompositioPointSelector);
			setWorkspacePlace(ui.WorkspacePlace);

			_loadingWait.Interval = 1000;
			_loadingWait.Enabled = false;
			_loadingWait.Tick += (sender, e) => showLoadingBar();

			// Makes the first transition to active draw the composition.
			_needRedraw = true;

			VSEventManager.TypeSystemProceeding += () => setState(IDEStates.typeSystWaiting);
			VSEventManager.ComponentsProceeding += () => setState(IDEStates.compWaiting);
			VSEventManager.ComponentsFinished += () => setState(IDEStates.active);
			VSEventManager.Locked += () => setState(IDEStates.locked);
			VSEventManager.TypeSystemStopped += () => setState(IDEStates.typeSystStopped);
			// A solution change resets to inactive only when no solution remains loaded.
			VSEventManager.SolutionChange += () => { if (!VSEventManager.IsSolutionLoaded) setState(IDEStates.inactive); };
		}

		static void setState(IDEStates state)
		{
			// The state is stored before acting, because drawCompPoint and needRedraw both read
			// _currState.
			_currState = state;

			switch (state)
			{
				case IDEStates.active:
					hideLockedStatus();
					hideLoadingBar();
					// Draws only if something asked for a redraw while the IDE was not active.
					if (_needRedraw)
						drawCompPoint();
					return;
				case IDEStates.compWaiting:
					setLoadingBar("Waiting for proceeding component changes");
					return;
				case IDEStates.locked:
					drawLockedStatus();
					return;
				case IDEStates.typeSystWaiting:
					setLoadingBar("Waiting for proceeding changes in type system");
					return;
				case IDEStates.typeSystStopped:
					handleTypeSystStopped();
					// After the prompt, a later transition to active draws only once needRedraw or
					// RefreshDrawing sets the flag again.
					_needRedraw = false;
					return;
				case IDEStates.inactive:
					_workspace.Clear();
					_needRedraw = false;
					return;
			}
		}

		#region UI API

		static void hideLockedStatus()
		{
		}

		static void drawLockedStatus()
		{
		}

		static void handleTypeSystStopped()
		{
			// A termination error takes precedence over the restart prompt.
			if (Services.TerminationError != null)
			{
				_workspace.ShowError(Services.TerminationError);
				return;
			}

			setPrompt("Type sytem was stopped, because " + VSEventManager.TypeSystemStoppedDescription + ", if you want to continue working with editor, click the button",
				VSEventManager.StartTypeSystem);
		}

		/// <summary>
		/// Replaces the workspace content with a message and an OK button; clicking OK clears the
		/// workspace first and then runs onConfirm.
		/// </summary>
		static void setPrompt(string promptMsg, Action onConfirm)
		{
			var stack = new StackPanel();
			var msg = DrawingRoutines.GetText(promptMsg);
			var okButton = new Button();
			okButton.Content = DrawingRoutines.GetText("OK");
			okButton.Click += (sender, e) => {
										   _workspace.Clear();
										   onConfirm();
									   };

			msg.FontSize = 15;
			msg.FontWeight = FontWeights.DemiBold;

			stack.Children.Add(msg);
			stack.Children.Add(okButton);

			stack.Margin = new Thickness(50);
			okButton.MaxWidth = 30;



			_workspace.Clear();
			_workspace.Children.Add(stack);
		}



		/// <summary>
		/// There are three cases. With nothing pending, the timer starts and the message shows
		/// after a second. While the timer runs, only the text is updated and the Tick shows the
		/// latest text. When the bar is already visible (message set, timer stopped), the new text
		/// is shown at once.
		/// </summary>
		static void setLoadingBar(string msg)
		{
			var wasWaitingForDraw = _loadingWait.Enabled;
			var loadingShowing = _loadingMessage != null && !wasWaitingForDraw;

			_loadingMessage = msg;

			if (loadingShowing)
				showLoadingBar();
			else if (!wasWaitingForDraw)
				_loadingWait.Start();
		}

		/// <summary>
		/// Cancels a pending timer and clears the message; only if the bar was actually visible
		/// does it request a redraw to replace it.
		/// </summary>
		static void hideLoadingBar()
		{
			var wasWaitingForDraw = _loadingWait.Enabled;
			var loadingShowing = _loadingMessage != null && !wasWaitingForDraw;

			_loadingWait.Stop();
			_loadingWait.Enabled = false;
			_loadingMessage = null;

			if (loadingShowing)
				needRedraw();
		}

		/// <summary>
		/// The message is checked again inside the dispatched action, because hideLoadingBar may
		/// clear it before the action runs. Send priority puts the action ahead of other queued
		/// dispatcher work.
		/// </summary>
		static void showLoadingBar()
		{
			_loadingWait.Stop();
			if (_loadingMessage == null)
				return;

			_workspace.Dispatcher.BeginInvoke(new Action(() =>
			{
				if (_loadingMessage == null)
					return;

				_workspace.ShowLoadingBar(_loadingMessage);

				_workspace.InvalidateVisual();
			}), DispatcherPriority.Send);
		}

		#endregion // UI API
		#endregion // WIN FORMS UI



		#region WPF UI

		/// <summary>
		/// Marks the drawing as stale; rawCompPointDrawing clears it.
		/// </summary>
		static bool _needRedraw;

		/// <summary>
		/// Does not draw by itself: it sets the flag and flushes pending events, and drawing then
		/// waits for setState or needRedraw.
		/// </summary>
		internal static void RefreshDrawing()
		{
			_needRedraw = true;
			VSEventManager.Flush();
		}

		
		static void drawCompPoint()
		{
			// Posted to the workspace dispatcher, so drawing runs after the caller returns.
			_workspace.Dispatcher.BeginInvoke(new Action(rawCompPointDrawing));
		}

		static void rawCompPointDrawing()
		{
			var startTime = Stopwatch.StartNew();

			// The state is checked again because it can change between queuing and running.
			if (_currState != IDEStates.active)
			{
				Log.Error("Cannot draw compotion in state {0}", _currState.ToString());
				return;
			}

			_needRedraw = false;

			// The workspace and the drawn-instance registry are cleared before execution, so an
			// early return below leaves an empty workspace.
			_workspace.Clear();
			Drawings.ClearDrawedInstances();

			if (_actHandler == null)
				return;

			// Times only the handler execution; startTime covers the whole refresh for the log
			// line.
			Stopwatch watch = Stopwatch.StartNew();
			var data = _actHandler.Execute();

			var entryMethod = data.EntryMethod;
			if (entryMethod == null)
				return;

			watch.Stop();

			if (data.Error != null)
			{
				_workspace.ShowError(data.Error);
			}
			else
			{
				refreshWorkspace(entryMethod);

				Action redraw = () =>
				{
					// Only instances without a parent are handed to the workspace.
					foreach (var inst in data.WithoutParentInstances)
						_workspace.DrawInstance(inst);
				};


				// Exceptions thrown while drawing are captured, not propagated, and shown after
				// the instance checks.
				var drawingError = redraw.DrawingExceptions("drawing workspace");


				// Also runs when drawing failed, so instances left undrawn are still reported.
				checkDisplayedInstances(data);

				if (drawingError != null)
					_workspace.ShowError(drawingError);
			}
	
			Log.Message("Drawing refreshed in {0}ms (executing: {1}ms, callCount: {2}, instanceCount: {3})", startTime.Elapsed.TotalMilliseconds.ToString(),
			watch.Elapsed.TotalMilliseconds.ToString(), data.CallCount.ToString(), data.InstanceCount.ToString());
		}

		/// <summary>
		/// One instance can log two warnings, one for being dirty and one for not being drawn.
		/// </summary>
		static void checkDisplayedInstances(IExecutionData execData)
		{
			foreach(var inst in execData.ExploredInstances)
			{
				if(inst.IsDirty)
				{	
					var dirty = new LogEntry(LogLevels.warning, "Dirty instance in composition point interpreting.", "During interpreting has appeared dirty instance. It may cause that displayed composition schema is not correct.",
						inst.Editations.CreationPosition);
					Drawings.UserInterface.WriteLog(dirty);
				}

				if(!Drawings.IsDrawed(inst))
				{
					var notDrawn = new LogEntry(LogLevels.warning, "Instance hasn't been drawed in composition scheme",
						"There may be circular relation between logical child and parent. Those instances cannot be displayed.",
						inst.Editations.CreationPosition);
					Drawings.UserInterface.WriteLog(notDrawn);
				}
			}
		}

		static void refreshWorkspace(IInterpretedMethod method)
		{
			// Returns null when the method has no context or language, which removes the workspace
			// menu.
			var context = createStaticEditations(method);


			_workspace.Refresh();

			_workspace.ContextMenu = context;
		}

		static ContextMenu createStaticEditations(IInterpretedMethod method)
		{
			if (method.Context == null || method.Context.Language == null)
				return null;


			var menu = new ContextMenu();
			// Inactive editations are skipped; each remaining item applies its transformation,
			// built over Identity, and requests a redraw.
			foreach (var edit in StaticEditations.GetMainMenuEditations(method))
			{
				if (!edit.IsActive)
					continue;

				var item = new MenuItem { Header = edit.MenuEntry };
				item.Click += (sender, e) => ApplyTransformation(edit.MakeTransformation(StandardTransformations.Identity), true);
				menu.Items.Add(item);
			}

			// The "Add Component" submenu is always appended last.
			menu.Items.Add(componentMenuItem(method));

			return menu;
		}

		static MenuItem componentMenuItem(IInterpretedMethod method)
		{
			var item = new MenuItem { Header = "Add Component" };

			foreach (var edit in StaticEditations.GetAddComponentEditations(method))
			{
				var childItem = new MenuItem { Header = edit.MenuEntry };
				childItem.Click += (sender, e) => ApplyTransformation(edit.MakeTransformation(StandardTransformations.Identity), true);
				item.Items.Add(childItem);
			}

			return item;
		}

		/// <summary>
		/// Method apply transformation to language.
		/// </summary>
		/// <param name="transformation">Transformation.</param>
		/// <param name="redraw">If set to <c>true</c> redraw.</param>
		internal static void ApplyTransformation(IEditTransformation transformation, bool redraw = true)
		{
			// Rejected while locked or not active, so an edit never runs against a stale drawing;
			// the drop handler passes redraw as false.
			if (transformation == null)
				return;

			if(VSEventManager.IsLocked || _currState != IDEStates.active)
			{
				Log.Error("Cannot make editation in state {0}", _currState.ToString());
				return;

			}

			transformation.Apply();
			Services.FlushLanguages();

			if (redraw)
				Drawings.RefreshDrawing();
		}


		static void onSelect(object sender, System.Windows.Controls.SelectionChangedEventArgs e)
		{
			var compItem = Drawings.UserInterface.CompositioPointSelector.SelectedItem as ComboBoxItem;
			if (compItem == null)
				return;

			// The "none" item has no Tag, so selecting it gives a null handler.
			var pointHandler = compItem.Tag as ICompositionPointHandler;

			if (_canAffectRequestedCompPoint)
			{
				_requestedCompPoint = pointHandler == null ? "" : pointHandler.Name;
				Drawings.ClearPersistentData();
			}

			setActCompPoint(pointHandler);
		}

		static void setActCompPoint(ICompositionPointHandler handler)
		{
			// Reselecting the same handler does nothing, which avoids duplicate Change
			// subscriptions.
			if (handler == _actHandler)
				return;

			{
				if (_actHandler != null)
					_actHandler.Change -= needRedraw;
				if (handler != null)
					handler.Change += needRedraw;

				_actHandler = handler;
				needRedraw();
			}
		}

		static void needRedraw()
		{
			// The flag is always set; a draw is queued only when active, otherwise the flag waits
			// for setState(active).
			_needRedraw = true;
			if (_currState == IDEStates.active)
				drawCompPoint();
		}
		#endregion // WPF UI

		#region Functionality

		/// <summary>
		/// Finds the shortest dotted suffix not yet in names and adds it. With "Run" already used,
		/// "A.B.Run" is reversed to [Run, B, A]; "Run" is taken, so it returns "B.Run". Once all
		/// segments are used, the full name is returned even if it is taken.
		/// </summary>
		static string distinguishName(HashSet<string> names, string compPointName)
		{
			var splitted = compPointName.Split('.');
			splitted = splitted.Reverse().ToArray();

			var name = splitted[0];
			int i = 1;


			while (names.Contains(name)
				&& splitted.Length > i)		// protect from infty loop
			{
				name = splitted[i] + "." + name;
				i++;
			}

			names.Add(name);

			return name;
		}

		static void fillCompPointSelector()
		{
			_canAffectRequestedCompPoint = false;

			var pointHandlers = ComponentProvider.CompositionPoints;
			var selector = Drawings.UserInterface.CompositioPointSelector;
			int selectedIndex = 0;
			var used = new HashSet<string>();

			// Index 0 is always the "none" item, followed by one item per point in provider order.
			selector.Items.Clear();
			var noneItem = new ComboBoxItem();
			// Lets keyboard text search match the displayed name.
			noneItem.SetValue(System.Windows.Controls.TextSearch.TextProperty, "none");
			noneItem.Content = "none";
			selector.Items.Add(noneItem);

			if (pointHandlers == null)
				return;

			foreach (var pointHandler in pointHandlers)
			{
				var name = distinguishName(used, pointHandler.Name);

				if (pointHandler.Name == _requestedCompPoint)
				{
					// Items.Count before the Add equals the index this item receives; if several
					// points match the name, the last one wins.
					selectedIndex = selector.Items.Count;
					setActCompPoint(pointHandler);		// need recover selected handler
				}

				var item = new ComboBoxItem();
				item.SetValue(System.Windows.Controls.TextSearch.TextProperty, name);
				item.Tag = pointHandler;
				item.Content = name;
				selector.Items.Add(item);	
			}

			// This raises onSelect, but _canAffectRequestedCompPoint is false, so the requested
			// name survives.
			selector.SelectedIndex = selectedIndex;

			// Clears the active handler when the requested point no longer exists.
			if (selectedIndex == 0)		// be sure that cache would be cleared
				setActCompPoint(null);

			_canAffectRequestedCompPoint = true;
		}

		internal static void WorkspaceReset()
		{
			// Stored drawing data is cleared before the reset, so the redraw below lays the
			// instances out again.
			Drawings.ClearPersistentData();
			_workspace.Reset();
			needRedraw();
		}

		#endregion // Functionality
	} // <--class IDE
}
