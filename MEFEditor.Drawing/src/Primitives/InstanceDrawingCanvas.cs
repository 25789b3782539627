using System.Linq;
using System.Windows;
using System.Windows.Controls;
using MEFEditor.Drawing.Compilation;
using MEFEditor.ExtensionPoints;
using MEFEditor.Globals;
using MEFEditor.Globals.Tools;
using System;
using System.Collections.Generic;
using System.Windows.Media;

namespace MEFEditor.Drawing.Primitives
{
	/// <summary>
	/// Drawing panel extension for InstanceCanvas IExtendedCanvas extension point.
	/// This class provide basic functionality for instance drawing.
	/// </summary>
	internal abstract class InstanceDrawingCanvas : InstanceCanvas
	{
		private const int InstanceMargin = 40;

		protected InstanceDrawingCanvas _parentCanvas;
		public readonly IInstance ContainingInstance;

		protected List<Join> _joins = new List<Join>();

		/// <summary>
		/// Set of canvases, which own some sJoins with this canvas.
		/// (One canvas shouldn't be ownered by more canvases with joins.
		/// Why? Because other sJoin redraw logic wouldn't refresh joined drawing).
		/// </summary>
		protected HashSet<InstanceDrawingCanvas> _joinedCanvases = new HashSet<InstanceDrawingCanvas>();

		protected List<InstanceThumb> _thumbs = new List<InstanceThumb>();
		protected HashSet<IInstance> _instances = new HashSet<IInstance>();		// drawed instances

		// Layout variables
		/// <summary>
		/// Client area size for children drawing
		/// </summary>
		private Size _layoutSize;
		/// <summary>
		/// Maximum from requested canvas size for drawing. 
		/// This attribute will be gradually growing
		/// </summary>
		private Size _maxRequestedSize;
		private int _lastZIndex = 0;

		private bool _posInitialized = false;

		// tree layout variables
		/// <summary>
		/// Row type, which should be next instance drawed
		/// </summary>
		private bool _nextBottom = true;
		/// <summary>
		/// Layout starts one margin in from the top-left corner.
		/// </summary>
		private Point _nextPosition = new Point(InstanceMargin, InstanceMargin);
		private Point _lastThumbPosition;



		public InstanceDrawingCanvas(InstanceThumb containingInstance)
		{
			if (containingInstance != null)
			{
				_parentCanvas = containingInstance.ContainingParent;
				this.ContainingInstance = containingInstance.Instance;
			}
		}


		internal void UpdatePosition(InstanceThumb instanceThumb)
		{
			setPosition(instanceThumb);
			RedrawJoins();
		}

		/// <summary>
		/// Removes the drawn instances and joins; their positions stay in the persistent data.
		/// </summary>
		internal void Clear()
		{
			Children.Clear();
			_thumbs.Clear();
			_instances.Clear();
			_joins.Clear();
		}

		/// <summary>
		/// Forgets the layout, so the next measure places the children again.
		/// </summary>
		internal void Refresh()
		{
			_layoutSize = new Size();
			_maxRequestedSize = new Size();
			_lastZIndex = 0;
			_posInitialized = false;
			_nextBottom = true;
			_nextPosition = new Point(InstanceMargin, InstanceMargin);
			InvalidateMeasure();
		}

		/// <summary>
		/// Method which find last position and last Z-index
		/// </summary>
		/// <param name="thumb">Thumb.</param>
		private void setPosition(InstanceThumb thumb)
		{
			var position = getPersistentPosition(thumb);

			// Only instances drawn in this canvas are clamped to its bounds.
			if (_instances.Contains(thumb.Instance))       // ensure, that instances won't go out of border
				position.Offset = CheckBounds(thumb, position.Offset);

			// Every positioning raises the Z-index, so the thumb moved last is drawn on top.
			position.ZIndex = ++_lastZIndex;

			// The stored offset is in transformed space; the inverse render transform turns it
			// into Canvas coordinates.
			var point = thumb.RenderTransform.Inverse.Transform(position.Offset);
			Canvas.SetLeft(thumb, point.X);
			Canvas.SetTop(thumb, point.Y);

			Canvas.SetZIndex(thumb, position.ZIndex);
		}

		private DPosition getPersistentPosition(InstanceThumb thumb)
		{
			return Drawings.GetPersistentData(ContainingInstance).ChildPosition(thumb.Instance);
		}

		public override void DrawInstance(IInstance instance)
		{
			var thumb = new InstanceThumb(instance, this);
			// Registered before the definition lookup, so an instance without a definition still
			// counts as drawn.
			Drawings.RegisterDrawedInstance(thumb);
			_instances.Add(instance);

			var definition = Globals.Drawing.DrawingDefinitionsProvider.GetDefinition(instance.Type);
			if (definition == null)
			{
				Log.Error("Drawing definition for instance of type '{0}' hasn't been found.", instance.Type.FullName);
				return;
			}

			var connector = new DrawingConnector(thumb);
			var drawing = definition.GetDrawing(instance, connector);

			setThumbContent(thumb, drawing);

			_thumbs.Add(thumb);
			Children.Add(thumb);
		}

		private void setThumbContent(InstanceThumb thumb, FrameworkElement element)
		{
			var dragable = Drawings.UserInterface.Dragable;
			thumb.Template = dragable;
			// The template must be applied before FindName can find its "Content" grid.
			thumb.ApplyTemplate();         // call loaded method, etc.

			var grid = dragable.FindName("Content", thumb) as Grid;

			grid.Children.Add(element);
		}

		/// <summary>
		/// Method which affects positions for children which position are invalid.
		/// These positions are computes with global tree layout algorithm noted below.
		/// </summary>
		/// <example>
		/// o   o   o
		///  \ /x\ /x\ /
		///   o   o   o
		///    \x/ \x/ \
		///     o   o   o
		///      \ /x\ /x\
		///       o   o   o 
		/// </example>
		private void computeChildrenPositions()
		{
			// Runs once per canvas; later measures keep the first layout.
			if (_posInitialized)
				return;
			_posInitialized = true;

			if (_thumbs.Count == 0)
				return;
			
			// Sorting uses CompareTo, which puts the largest thumbs first.
			_thumbs.Sort();		// We want to have first instances with biggest height (instances are pushing down)
			var firstSize = _thumbs[0].DesiredSize;
			// A wider-than-tall first thumb starts with a horizontal row, otherwise with a
			// vertical column.
			_nextBottom = firstSize.Height < firstSize.Width;                 // determination first order - like paralellogram, etc.

			var unlocated = new List<InstanceThumb>();

			// Thumbs with stored positions go first, so the area they take is known before placing
			// the rest.
			foreach (var child in _thumbs)
			{
				if (needResolvePosition(child))
					unlocated.Add(child);
				else
				{
					affectLayout(child);
					affectMaxRequested(child);
					setPosition(child);
				}
			}

			// Unplaced thumbs get the position taken before the shift that affectLayout just made.
			foreach (var child in unlocated)
			{
				affectLayout(child);
				applyNextPosition(child);
				setPosition(child);
			}


			// Adds the margin on the far right and bottom edges too.
			_layoutSize.Width += InstanceMargin;
			_layoutSize.Height += InstanceMargin;
		}


		private bool needResolvePosition(InstanceThumb thumb)
		{
			return !getPersistentPosition(thumb).IsValid;
		}

		private void affectLayout(InstanceThumb thumb)
		{
			// When the thumb doesn't fit, layout jumps past the used area and switches between
			// rows and columns.
			if (!enoughSpace(thumb))
			{       // shift to right/bottom
				if (_nextBottom)
					_nextPosition = new Point(_layoutSize.Width + InstanceMargin, InstanceMargin);
				else
					_nextPosition = new Point(InstanceMargin, _layoutSize.Height + InstanceMargin);

				_nextBottom = !_nextBottom;         // switch to second group

				enlargeTo(thumb);               // we cannot use first layout
			}

			// set next position for insttance
			shiftNextPosition(thumb);
		}

		private void enlargeTo(InstanceThumb thumb)
		{
			var size = thumb.DesiredSize;
			var w = size.Width + _nextPosition.X;
			var h = size.Height + _nextPosition.Y;

			// The layout area only grows.
			h = Math.Max(h, _layoutSize.Height);
			w = Math.Max(w, _layoutSize.Width);

			_layoutSize.Height = h;
			_layoutSize.Width = w;

			_maxRequestedSize.Width = Math.Max(w, _maxRequestedSize.Width);
			_maxRequestedSize.Height = Math.Max(h, _maxRequestedSize.Height);
		}

		private void shiftNextPosition(InstanceThumb thumb)
		{
			// Saved before shifting; this is where the current thumb goes.
			_lastThumbPosition = _nextPosition;
			var size = thumb.DesiredSize;

			// E.g. at X 40 a 100 wide thumb moves the next slot to X 180, with a 40 margin.
			if (_nextBottom)
				_nextPosition.X += size.Width + InstanceMargin;
			else
				_nextPosition.Y += size.Height + InstanceMargin;

		}

		private void applyNextPosition(InstanceThumb thumb)
		{
			var position = getPersistentPosition(thumb);
			position.Offset = _lastThumbPosition;
			position.IsValid = true;
		}

		private bool enoughSpace(InstanceThumb thumb)
		{
			var size = thumb.DesiredSize;
			var w = size.Width + _nextPosition.X;
			var h = size.Height + _nextPosition.Y;

			return w <= _layoutSize.Width && h <= _layoutSize.Height;
		}

		/// <summary>
		/// Method which ensure, that instance won't go out of canvas bounds
		/// (It can hapen while instance resizing)
		/// </summary>
		/// <returns>The bounds.</returns>
		/// <param name="thumb">Checked instance thumb.</param>
		/// <param name="position">Instance position.</param>
		public virtual Point CheckBounds(InstanceThumb thumb, Point position)
		{
			// A 150 wide thumb in a 400 wide area is limited to X 250; negative results become 0.
			var x = Math.Min(position.X, _maxRequestedSize.Width - thumb.DesiredSize.Width);
			var y = Math.Min(position.Y, _maxRequestedSize.Height - thumb.DesiredSize.Height);

			if (x < 0)
				x = 0;
			if (y < 0)
				y = 0;

			return new Point(x, y);
		}

		/// <summary>
		/// Method enlarge maximum requested size. Size is enlarged to covert instance if 
		/// instance pushed out of bounds.
		/// </summary>
		/// <param name="thumb">Size is enlarged to covert instance.</param>
		public virtual void affectMaxRequested(InstanceThumb thumb)
		{
			var size = thumb.DesiredSize;
			var offset = getPersistentPosition(thumb).Offset;

			var w = size.Width + offset.X;
			var h = size.Height + offset.Y;

			_maxRequestedSize.Width = Math.Max(w, _maxRequestedSize.Width);
			_maxRequestedSize.Height = Math.Max(h, _maxRequestedSize.Height);
		}

		/// <summary>
		/// Method which draws joins.
		/// This method should be ivoked after any change in canvas drawing.
		/// </summary>
		internal void RedrawJoins()
		{
			foreach (var join in _joins)
				join.Redraw();

			if (_parentCanvas != null)
				_parentCanvas.RedrawJoins();
		}

		public override void AddJoin(IJoinPoint start, IJoinPoint end, IJoinLine line)
		{
			var startPoint = start as JoinPoint;
			var endPoint = end as JoinPoint;

			if (startPoint == null || endPoint == null)
				throw new NotSupportedException("Unsupported join points");

			foreach (var endGlyph in endPoint._glyphs)
				foreach (var startGlyph in startPoint._glyphs)
				{
					// One join per pair of start and end glyphs; each pair after the first gets a
					// cloned line, so no drawing is added twice.
					var join = new Join(endGlyph, startGlyph, line, this);

					// .. Add joining line  after instance drawing
					this.Children.Add(line.Drawing);
					// Max Z-index keeps lines above thumbs, whose Z-index only rises.
					Canvas.SetZIndex(line.Drawing, int.MaxValue);                        // keep joins on the top

					_joins.Add(join);

					line = line.Clone();
				}
		}

		protected override Size ArrangeOverride(Size arrangeSize)
		{
			var size = base.ArrangeOverride(arrangeSize);
			// The arranged size replaces the maximum, so it can also shrink here.
			_maxRequestedSize = size;

			// Joins depend on final child positions, so they are redrawn after arranging.
			RedrawJoins();

			return size;
		}

		protected override Size MeasureOverride(Size constraint)
		{
			var childrenSizes = new List<Size>();
			foreach (System.Windows.UIElement child in Children)
			{
				child.Measure(constraint);
				childrenSizes.Add(child.DesiredSize);
			}

			computeChildrenPositions();

			_maxRequestedSize.Width = Math.Max(_maxRequestedSize.Width, _layoutSize.Width);
			_maxRequestedSize.Height = Math.Max(_maxRequestedSize.Height, _layoutSize.Height);

			return _maxRequestedSize;
		}


	} // <--class  InstanceCanvas
}
