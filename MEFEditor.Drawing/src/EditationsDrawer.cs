/*
 * Extension methods that attach editing behavior to drawn elements: context-menu items for
 * editations, a Remove item, and drag and drop of instances between elements. A drag starts when a
 * mouse press recorded by clickCheck is followed by a move beyond the system drag distance. The
 * payload travels under the "instance" format, and the target's IAcceptable decides whether to
 * take it. Every executed edit, drop or removal ends with CodeWriter.Commit. The press point and
 * IsDragged are static, so all elements share them.
 */
using System;
using System.Collections.Generic;
using MEFEditor.Globals;
using System.Windows.Controls;
using System.Windows;
using Microsoft.VisualBasic;
using System.Windows.Input;

namespace MEFEditor.Drawing
{
    class Dropable
    {
        public Dropable(UIElement element, IInstance instance, IEditation editation)
        {
            Editation = editation;
            Instance = instance;
            Element = element;
        }

        public UIElement Element { get; private set; }
        public IInstance Instance { get; private set; }
        public IEditation Editation { get; private set; }
    }
    static class EditationsDrawer
    {
        /// <summary>
        /// Set on every left press on an element wired by setDrag; a later press on any such
        /// element overwrites it.
        /// </summary>
        private static Point _dragPoint;
        /// <summary>
        /// True while DoDragDrop runs, so mouse moves during an ongoing drag do not start another
        /// drag.
        /// </summary>
        public static bool IsDragged { get; private set; }

        /// <summary>
        /// An empty menu is hidden so that a right-click shows no empty popup; a null menu is left
        /// alone.
        /// </summary>
        public static void SetMenuVisibilty(this UIElement element, ContextMenu menu)
        {
            if (menu == null)
                return;

            if (menu.Items.Count == 0)
                menu.Visibility = Visibility.Hidden;
            else
                menu.Visibility = Visibility.Visible;
        }
        public static void SetRemoveItem(this UIElement element, IInstance instance, ContextMenu menu)
        {
            // Requires a non-null instance; the item appears only when RemovingReferences is
            // non-null.
            if (instance.RemovingReferences != null)
                menu.Items.Add(getRemovingItem(instance));

            element.SetMenuVisibilty(menu);
        }
        public static void SetEditationItems(this UIElement element, IEditation[] editations, object parent, ContextMenu menu)
        {
            if (editations != null)
                foreach (var edit in editations)
                {
                    // An editation becomes an item only if it accepts this parent and is public; a
                    // null array adds nothing, but visibility is still updated.
                    if (!edit.AcceptParent(parent))
                        continue;
                    if (edit.IsPublic)
                        menu.Items.Add(getItem(edit));
                }
            element.SetMenuVisibilty(menu);
        }

        public static void SetDragDrop(this UIElement element, IInstance sourceInstance, object parent)
        {
            IEditation[] editations = null;
            if (sourceInstance != null)
                editations = sourceInstance.Editations;
            bool accepted = false;
            bool removed = false;
            if (editations != null)
                foreach (var edit in editations)
                {
                    if (!edit.AcceptParent(parent))
                        continue;

                    // Editations are told apart by their Description string. "Accept" makes the
                    // element a drop target, and "Exclude" makes it draggable with removal at the
                    // source after a drop. Any other description is ignored here.
                    switch (edit.Description)
                    {

                        case "Accept":
                            accepted = true;
                            element.SetDrop(edit as IAcceptable);
                            break;

                        case "Exclude":
                            removed = true;
                            setDrag(element, sourceInstance, edit as IRemoveable);
                            break;

                        default:
                            break;
                    }
                }
            // With no parent, or directly under a composition point, an instance with no Exclude
            // editation is still draggable, just without a removal step.
            if ((parent == null) || (parent is IFuncCall))
            {
                if (!removed && sourceInstance != null)
                    setDrag(element, sourceInstance, null);
            }
            // Without an Accept editation, the element refuses drops.
            if (!accepted)
                setNoDrop(element);

        }
        private static void setNoDrop(UIElement element)
        {
            element.AllowDrop = false;
        }
        private static void setDrag(UIElement element, IInstance sourceInstance, IRemoveable edit)
        {
            // Handlers are added on each call; each lambda captures the instance and remover for
            // this element.
            element.MouseMove += (sender, e) => dragCheck(sender,e,sourceInstance,edit);
            element.MouseLeftButtonDown += clickCheck;
        }

        public static void SetDrop(this UIElement element, IAcceptable edit)
        {
            element.AllowDrop = true;
            element.DragOver += (sender, e) => elementDragEnter(sender,e,edit);
            element.Drop += (sender, e) => elementDrop(sender,e,edit);
        }

        private static void elementDrop(object sender, DragEventArgs e, IAcceptable acceptable)
        {
            // A null acceptable, or a payload that is not an IInstance, such as the "noInstance"
            // marker, reports Move without accepting anything; an instance is accepted only when
            // CanAccept allows it.
            if (acceptable == null)
                e.Effects = DragDropEffects.Move;
            else if (e.Data.GetDataPresent("instance"))
            {
                var instance = e.Data.GetData("instance") as IInstance;
                if (instance == null)
                    e.Effects = DragDropEffects.Move;
                else
                    if (acceptable.CanAccept(instance))
                    {
                        acceptable.Accept(instance);
                        e.Effects = DragDropEffects.Move;
                    }
            }
            // Marking the event handled stops it from bubbling to an enclosing element's Drop
            // handler.
            e.Handled = true;
        }
        private static void elementDragEnter(object sender, DragEventArgs e, IAcceptable acceptable)
        {
            // Starting from None, the cursor shows Move under the same conditions that let
            // elementDrop pass the payload through or accept it.
            e.Effects = DragDropEffects.None;

            if (acceptable == null)
                e.Effects = DragDropEffects.Move;
            else if (e.Data.GetDataPresent("instance"))
            {
                var instance = e.Data.GetData("instance") as IInstance;
                if (instance == null)
                    e.Effects = DragDropEffects.Move;
                else
                    if (acceptable.CanAccept(instance))
                        e.Effects = DragDropEffects.Move;
            }
            e.Handled = true;
        }

        private static void clickCheck(object sender, MouseButtonEventArgs e)
        {
            _dragPoint = e.GetPosition(null);
        }
        private static void dragCheck(object sender, MouseEventArgs e, IInstance instance, IRemoveable remove)
        {
            if (IsDragged)
                return;

            if (e.LeftButton == MouseButtonState.Pressed)
            {
                var newPoint = e.GetPosition(null);
                // Movement past the threshold on either axis starts a drag: if the threshold is 4,
                // a press at (100, 100) followed by a move to (103, 106) qualifies through Y.
                if (Math.Abs(newPoint.X - _dragPoint.X) > SystemParameters.MinimumHorizontalDragDistance || Math.Abs(newPoint.Y - _dragPoint.Y) > SystemParameters.MinimumVerticalDragDistance)
                {
                    IsDragged = true;
                    DataObject data;
                    if (instance == null)
                        data = new DataObject("instance", "noInstance");
                    else
                        data = new DataObject("instance", instance);
                    // DoDragDrop blocks until the drop ends and returns the effect the target set;
                    // any effect other than None runs the source remover, if there is one, and
                    // commits.
                    var result = DragDrop.DoDragDrop(sender as UIElement, data, DragDropEffects.Move);
                    if (result != DragDropEffects.None)
                    {
                        if (remove != null)
                            remove.Remove();
                        CodeWriter.Commit();
                    }

                    IsDragged = false;
                }
            }
        }


        private static MenuItem getItem(IEditation editation)
        {
            var item = new MenuItem();
            item.Header = editation.Description;
            item.Click += (sender, e) => runEditation(editation);

            return item;
        }

        private static MenuItem getRemovingItem(IInstance instance)
        {
            var item = new MenuItem();
            item.Header = "Remove";
            item.Click += (sender, e) => { RemovingHandler.RemoveInstance(instance); CodeWriter.Commit(); };

            return item;
        }

        /// <summary>
        /// An editation may implement several of these interfaces; each one present runs in the
        /// order write, remove, action, followed by a single commit.
        /// </summary>
        private static void runEditation(IEditation editation)
        {
            if (editation is IWriteable)
            {
                var writeable = editation as IWriteable;
                var value = writeable.ValueProvider();
                // The user is prompted, with OldValue prefilled, only when the value provider
                // returns null.
                if (value == null)
                    value = Interaction.InputBox("Zadejte hodnotu pro write", "write editation", editation.OldValue);
                writeable.Write(value);
            }
            if (editation is IRemoveable)
                (editation as IRemoveable).Remove();
            if (editation is IActionable)
                (editation as IActionable).RunAction();
            CodeWriter.Commit();
        }
    }
}
