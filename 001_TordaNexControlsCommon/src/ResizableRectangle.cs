/*
 * Draws a rectangle as Thumb handles on a Canvas: four edges, four corners, and a middle handle
 * that either fills the rectangle or sits as a small box at the anchor. It turns each thumb's raw
 * drag events into this control's own bubbling DragStarted, DragDelta and DragCompleted routed
 * events, tagged with that handle's resize mode. The constructor builds the thumbs once, but
 * SetGeometry is the only place they get geometry and become children, so it must be called before
 * anything shows and again whenever the rectangle, rotation or anchor change. DragDelta steps are
 * rotated by the RotationAngle that SetGeometry stores, and m_dragStarted carries the previous
 * running change from one delta event to the next. Several dependency properties re-raise their
 * changes as bubbling routed events carrying old and new values.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;
using System.Windows.Media;
using System.Windows.Shapes;
using TordaNex.Utilities.Common.Math;
using TordaNex.Utilities.Common.Wpf;

namespace TordaNex.Controls.Common
{
    /// <summary>
    /// Thumbs are never positioned with Canvas.Left or Canvas.Top; each Path.Data holds coordinates
    /// in this canvas's own space, so hit areas follow the geometry alone.
    /// </summary>
    public class ResizableRectangle : Canvas
    {
        #region Routed Event DragCompletedEvent

        /// <summary>
        /// Bubbling, so a container can handle drags from any ResizableRectangle inside it with a
        /// single handler.
        /// </summary>
        public static readonly RoutedEvent DragCompletedEvent = EventManager.RegisterRoutedEvent(
            "DragCompleted", RoutingStrategy.Bubble, typeof(RectangleDragCompletedEventHandler), typeof(ResizableRectangle) );

        public event RectangleDragCompletedEventHandler DragCompleted
        {
            add { this.AddHandler( DragCompletedEvent, value ); }
            remove { this.RemoveHandler( DragCompletedEvent, value ); }
        }

        #endregion

        #region Routed Event DragDeltaEvent

        public static readonly RoutedEvent DragDeltaEvent = EventManager.RegisterRoutedEvent(
            "DragDelta", RoutingStrategy.Bubble, typeof(RectangleDragDeltaEventHandler), typeof(ResizableRectangle) );

        public event RectangleDragDeltaEventHandler DragDelta
        {
            add { this.AddHandler( DragDeltaEvent, value ); }
            remove { this.RemoveHandler( DragDeltaEvent, value ); }
        }

        #endregion

        #region Routed Event DragStartedEvent

        public static readonly RoutedEvent DragStartedEvent = EventManager.RegisterRoutedEvent(
            "DragStarted", RoutingStrategy.Bubble, typeof(RectangleDragStartedEventHandler), typeof(ResizableRectangle) );

        public event RectangleDragStartedEventHandler DragStarted
        {
            add { this.AddHandler( DragStartedEvent, value ); }
            remove { this.RemoveHandler( DragStartedEvent, value ); }
        }

        #endregion

        /// <summary>
        /// Holds the running Horizontal/VerticalChange from the previous DragDelta of the current
        /// drag, not a position. It is reset to the origin when a drag completes, so each drag's
        /// first step is measured from zero.
        /// </summary>
        private Point m_dragStarted;

        /// <summary>
        /// Maps the press point, which the Thumb reports relative to itself, into this canvas's
        /// coordinates. The Vector is cast to a Point so the transform applies translation as well;
        /// transforming a vector would drop the translation.
        /// </summary>
        private RectangleDragStartedEventArgs Convert( Thumb child, DragStartedEventArgs args, RectangleResizeMode mode )
        {
            var offset = new Vector( args.HorizontalOffset, args.VerticalOffset );
            offset = (Vector)child.TransformToAncestor( this ).Transform( (Point)offset );
            return new RectangleDragStartedEventArgs( offset, mode );
        }

        /// <summary>
        /// Turns a cumulative drag change into a single step, rotates it into the rectangle's
        /// frame, and assigns it to the edges that the handle's mode moves.
        /// </summary>
        private RectangleDragDeltaEventArgs Convert( DragDeltaEventArgs args, RectangleResizeMode mode)
        {
            // Subtracts the previous running totals, so successive changes of 3, 7 and 12 come out
            // as steps of 3, 4 and 5; the totals are then stored for the next event.
            Vector offset = new Vector( args.HorizontalChange - m_dragStarted.X, args.VerticalChange - m_dragStarted.Y );
            m_dragStarted.X = args.HorizontalChange;
            m_dragStarted.Y = args.VerticalChange;

            // Rotates the step by minus RotationAngle using polar form: same length, angle reduced
            // by the rotation. With RotationAngle 90 and a step of (0,10), phi is 90°, theta is
            // 0°, and the vector becomes (10,0), so dragging down on screen moves the rectangle's
            // local right side. A zero step gives atan2(0,0) = 0 and length 0, so the vector stays
            // zero.
            double phi = Math.Atan2( offset.Y, offset.X );
            double rTheta = XMath.DegToRad( this.RotationAngle );
            double theta = phi - rTheta;

            var vector = new Vector { X = offset.Length * Math.Cos( theta ), Y = offset.Length * Math.Sin( theta ) };

            // Thickness takes (left, top, right, bottom). Each mode fills only the edges its
            // handle moves, e.g. TopRight puts Y on top and X on right, so handlers should expect
            // most components to be zero.
            switch( mode )
            {
                case RectangleResizeMode.TopLeft:
                    return new RectangleDragDeltaEventArgs( new Thickness( vector.X, vector.Y, 0, 0 ), mode );
                case RectangleResizeMode.TopRight:
                    return new RectangleDragDeltaEventArgs( new Thickness( 0, vector.Y, vector.X, 0 ), mode );
                case RectangleResizeMode.BottomLeft:
                    return new RectangleDragDeltaEventArgs( new Thickness( vector.X, 0, 0, vector.Y ), mode );
                case RectangleResizeMode.BottomRight:
                    return new RectangleDragDeltaEventArgs( new Thickness( 0, 0, vector.X, vector.Y ), mode );
                case RectangleResizeMode.Left:
                    return new RectangleDragDeltaEventArgs( new Thickness( vector.X, 0, 0, 0 ), mode );
                case RectangleResizeMode.Right:
                    return new RectangleDragDeltaEventArgs( new Thickness( 0, 0, vector.X, 0 ), mode );
                case RectangleResizeMode.Top:
                    return new RectangleDragDeltaEventArgs( new Thickness( 0, vector.Y, 0, 0 ), mode );
                case RectangleResizeMode.Bottom:
                    return new RectangleDragDeltaEventArgs( new Thickness( 0, 0, 0, vector.Y ), mode );
                // A move handle reports the unrotated step as a position change, because moving
                // happens in the canvas's own axes rather than the rectangle's.
                case RectangleResizeMode.Center:
                    return new RectangleDragDeltaEventArgs( new Vector( offset.X, offset.Y ), mode );
                default:
                    throw new ArgumentOutOfRangeException( "mode" );
            }
        }

        /// <summary>
        /// Builds the completion arguments from the totals in the Thumb's completed arguments.
        /// Unlike DragDelta, it does not subtract m_dragStarted or apply the RotationAngle
        /// rotation, and it passes the Canceled flag through.
        /// </summary>
        private RectangleDragCompletedEventArgs Convert( DragCompletedEventArgs args, RectangleResizeMode mode )
        {
            // Clears the running totals before the next drag; without this, the first delta of the
            // next drag would be measured against the previous drag's last totals.
            m_dragStarted = new Point();
            switch (mode)
            {
                case RectangleResizeMode.TopLeft:
                    return new RectangleDragCompletedEventArgs( new Thickness( args.HorizontalChange, args.VerticalChange, 0, 0 ),
                                                                args.Canceled, mode );
                case RectangleResizeMode.TopRight:
                    return new RectangleDragCompletedEventArgs( new Thickness( 0, args.VerticalChange, args.HorizontalChange, 0 ),
                                                                args.Canceled, mode );
                case RectangleResizeMode.BottomLeft:
                    return new RectangleDragCompletedEventArgs( new Thickness( args.HorizontalChange, 0, 0, args.VerticalChange ),
                                                                args.Canceled, mode );
                case RectangleResizeMode.BottomRight:
                    return new RectangleDragCompletedEventArgs( new Thickness( 0, 0, args.HorizontalChange, args.VerticalChange ),
                                                                args.Canceled, mode );
                case RectangleResizeMode.Left:
                    return new RectangleDragCompletedEventArgs( new Thickness( args.HorizontalChange, 0, 0, 0 ),
                                                                args.Canceled, mode );
                case RectangleResizeMode.Right:
                    return new RectangleDragCompletedEventArgs( new Thickness( 0, 0, args.HorizontalChange, 0 ),
                                                                args.Canceled, mode );
                case RectangleResizeMode.Top:
                    return new RectangleDragCompletedEventArgs( new Thickness( 0, args.VerticalChange, 0, 0 ),
                                                                args.Canceled, mode );
                case RectangleResizeMode.Bottom:
                    return new RectangleDragCompletedEventArgs( new Thickness( 0, 0, 0, args.VerticalChange ),
                                                                args.Canceled, mode );
                // The move handle again yields a position change, leaving the size Thickness
                // empty.
                case RectangleResizeMode.Center:
                    return new RectangleDragCompletedEventArgs( new Vector( args.HorizontalChange, args.VerticalChange ),
                                                                args.Canceled, mode );
                default:
                    throw new ArgumentOutOfRangeException( "mode" );
            }
        }

        /// <summary>
        /// The angle we rotate the control by...  Required so we can compute deltas in
        /// the WPF coordinates rather than the rotated coordinates
        /// </summary>
        public double RotationAngle { get; set; }

        /// <summary>
        /// All ten thumbs are created here, but none is added to Children; SetGeometry decides
        /// which of them become visible children.
        /// </summary>
        public ResizableRectangle()
        {
            // Both middle variants are built up front so a CenterMode change only swaps which one
            // SetGeometry adds, instead of creating a new thumb.
            PART_centerFill = InitThumb(RectangleResizeMode.Center, RectangleResizeCenterMode.Fill);
            PART_centerCentered = InitThumb(RectangleResizeMode.Center, RectangleResizeCenterMode.Centered);

            PART_topLeft = InitThumb(RectangleResizeMode.TopLeft);
            PART_topRight = InitThumb(RectangleResizeMode.TopRight);
            PART_bottomLeft = InitThumb(RectangleResizeMode.BottomLeft);
            PART_bottomRight = InitThumb(RectangleResizeMode.BottomRight);
            PART_left = InitThumb(RectangleResizeMode.Left);
            PART_right = InitThumb(RectangleResizeMode.Right);
            PART_top = InitThumb(RectangleResizeMode.Top);
            PART_bottom = InitThumb(RectangleResizeMode.Bottom);
        }

        private PathThumb PART_centerFill;
        private PathThumb PART_centerCentered;

        private PathThumb PART_topLeft;
        private PathThumb PART_topRight;
        private PathThumb PART_bottomLeft;
        private PathThumb PART_bottomRight;
        private PathThumb PART_left;
        private PathThumb PART_right;
        private PathThumb PART_top;
        private PathThumb PART_bottom;

        /// <summary>
        /// One semi-transparent brush shared as the edge stroke and as the corner and
        /// centred-handle fill.
        /// </summary>
        private readonly SolidColorBrush contentBorderBrush =
            new SolidColorBrush(Color.FromArgb(170, 0, 0, 102)).MeFrozen();

        /// <summary>
        /// Rebuilds all handle geometry for the rectangle rotated by rotation degrees about anchor,
        /// then repopulates Children. It also stores the rotation so later DragDelta steps are
        /// unrotated with the same angle.
        /// </summary>
        public void SetGeometry(Rect rect, double rotation, Point anchor )
        {
            // Children are cleared first so repeated calls never add the same thumb twice, which
            // WPF rejects for an element that already has a parent.
            this.Children.Clear();

            this.RotationAngle = rotation;

            // The edge lines run 5 units outside the rectangle. With the 10-unit stroke, each
            // edge's grab band spans from the rectangle's border to 10 units outside it. For rect
            // (0,0,100,50) the left line runs along x = -5 from y = -5 to y = 55.
            Rect inflated = rect;
            inflated.Inflate(5, 5);
            // A single rotation about the anchor is shared by every handle geometry, so edges,
            // corners and the fill rotate together.
            Transform rt = new RotateTransform(rotation, anchor.X, anchor.Y);
            this.PART_left.Path.Data = new LineGeometry(inflated.TopLeft, inflated.BottomLeft, rt);
            this.PART_top.Path.Data = new LineGeometry(inflated.TopLeft, inflated.TopRight, rt);
            this.PART_right.Path.Data = new LineGeometry(inflated.TopRight, inflated.BottomRight, rt);
            this.PART_bottom.Path.Data = new LineGeometry(inflated.BottomLeft, inflated.BottomRight, rt);

            // A further 5 units puts the outer corners 10 units out. For rect (0,0,100,50) that
            // gives (-10,-10,120,70). The top-left square then spans (-10,-10) to (0,0), and the
            // top-right square spans (110,-10) to (100,0), because the negative vector extends the
            // square inward.
            inflated.Inflate(5, 5);
            this.PART_topLeft.Path.Data = new RectangleGeometry(new Rect(inflated.TopLeft, new Vector(10, 10)), 0, 0, rt);
            this.PART_topRight.Path.Data = new RectangleGeometry(new Rect(inflated.TopRight, new Vector(-10, 10)), 0, 0, rt);
            this.PART_bottomLeft.Path.Data = new RectangleGeometry(new Rect(inflated.BottomLeft, new Vector(10, -10)), 0, 0, rt);
            this.PART_bottomRight.Path.Data = new RectangleGeometry(new Rect(inflated.BottomRight, new Vector(-10, -10)), 0, 0, rt);

            // The centred handle is a box 10% of the twice-inflated size, centred on the anchor
            // and not rotated. For an inflated size of 120×70 and anchor (50,25), it spans 12×7
            // starting at (44,21.5).
            if (this.CenterMode == RectangleResizeCenterMode.Centered)
            {
                Rect centerHandle = new Rect();
                centerHandle.Width = inflated.Width * 0.1;
                centerHandle.Height = inflated.Height * 0.1;

                centerHandle.X = anchor.X - centerHandle.Width / 2;
                centerHandle.Y = anchor.Y - centerHandle.Height / 2;

                this.PART_centerCentered.Path.Data = new RectangleGeometry(centerHandle);
                this.Children.Add(this.PART_centerCentered);
            }
            else
            {
                // In Fill mode the middle handle is the rectangle itself, rotated like the other
                // handles, so grabbing anywhere inside moves it.
                this.PART_centerFill.Path.Data = new RectangleGeometry(rect, 0, 0, rt);
                this.Children.Add(this.PART_centerFill);
            }

            // Later children draw on top and are hit first. The middle handle goes first so the
            // edges sit above it, and the corners go last so they win where they overlap the edge
            // bands.
            this.Children.Add(this.PART_top);
            this.Children.Add(this.PART_left);
            this.Children.Add(this.PART_bottom);
            this.Children.Add(this.PART_right);

            this.Children.Add(this.PART_topLeft);
            this.Children.Add(this.PART_topRight);
            this.Children.Add(this.PART_bottomLeft);
            this.Children.Add(this.PART_bottomRight);
        }

        #region Dependency Property Mode

        /// <summary>
        /// Defaults to RectangleResizeMode.All. In the shown code, handle drags use the mode each
        /// thumb was built with, not this property.
        /// </summary>
        public static readonly DependencyProperty ModeProperty =
            DependencyProperty.Register("Mode", typeof (RectangleResizeMode), typeof (ResizableRectangle),
                                        new FrameworkPropertyMetadata(
                                                RectangleResizeMode.All, OnModeChanged));

        public RectangleResizeMode Mode
        {
            get { return (RectangleResizeMode) GetValue(ModeProperty); }
            set { SetValue(ModeProperty, value); }
        }

        #endregion

        #region Routed Event ModeChanged

        public static readonly RoutedEvent ModeChangedEvent = EventManager.RegisterRoutedEvent(
            "ModeChanged", RoutingStrategy.Bubble, typeof(RoutedPropertyChangedEventHandler<RectangleResizeMode>),
            typeof(ResizableRectangle));

        public event RoutedPropertyChangedEventHandler<RectangleResizeMode> ModeChanged
        {
            add { AddHandler(ModeChangedEvent, value); }
            remove { RemoveHandler(ModeChangedEvent, value); }
        }

        #endregion

        /// <summary>
        /// The dependency-property callback copies the old and new values into a typed routed-event
        /// argument and raises it from the instance. The Boundary, BoundaryStroke,
        /// BoundaryStrokeThickness and BoundaryBackground properties below follow the same pattern.
        /// </summary>
        private static void OnModeChanged( DependencyObject d, DependencyPropertyChangedEventArgs args )
        {
            var src = (ResizableRectangle) d;
            var evargs = new RoutedPropertyChangedEventArgs<RectangleResizeMode>(
                    (RectangleResizeMode) args.OldValue,
                    (RectangleResizeMode) args.NewValue, ModeChangedEvent );
            src.OnModeChanged( evargs );
        }

        private void OnModeChanged( RoutedPropertyChangedEventArgs<RectangleResizeMode> args )
        {
            this.RaiseEvent( args );
        }

        #region Dependency Property Boundary

        /// <summary>
        /// Defaults to a uniform 20 on every side; a change raises BoundaryChanged.
        /// </summary>
        public static readonly DependencyProperty BoundaryProperty =
            DependencyProperty.Register("Boundary", typeof (Thickness), typeof (ResizableRectangle),
                                        new FrameworkPropertyMetadata(
                                                new Thickness(20), OnBoundaryChanged));

        public Thickness Boundary
        {
            get { return (Thickness) GetValue(BoundaryProperty); }
            set { SetValue(BoundaryProperty, value); }
        }

        #endregion

        #region Routed Event BoundaryChanged

        public static readonly RoutedEvent BoundaryChangedEvent = EventManager.RegisterRoutedEvent(
            "BoundaryChanged", RoutingStrategy.Bubble, typeof(RoutedPropertyChangedEventHandler<Thickness>),
            typeof(ResizableRectangle) );

        public event RoutedPropertyChangedEventHandler<Thickness> BoundaryChanged
        {
            add { AddHandler(BoundaryChangedEvent, value); }
            remove { RemoveHandler(BoundaryChangedEvent, value); }
        }

        #endregion

        private static void OnBoundaryChanged( DependencyObject d, DependencyPropertyChangedEventArgs args )
        {
            var src = (ResizableRectangle) d;
            var evargs = new RoutedPropertyChangedEventArgs<Thickness>( (Thickness) args.OldValue, (Thickness) args.NewValue, BoundaryChangedEvent );
            src.OnBoundaryChanged( evargs );
        }

        private void OnBoundaryChanged( RoutedPropertyChangedEventArgs<Thickness> args )
        {
            this.RaiseEvent( args );
        }

        #region Dependency Property BoundaryStroke

        /// <summary>
        /// This default is a metadata value, so a single brush instance is shared by every
        /// ResizableRectangle that leaves the property unset. It uses the same colour as
        /// contentBorderBrush.
        /// </summary>
        public static readonly DependencyProperty BoundaryStrokeProperty =
            DependencyProperty.Register("BoundaryStroke", typeof (Brush), typeof (ResizableRectangle),
                                        new FrameworkPropertyMetadata(
                                                new SolidColorBrush(Color.FromArgb(170, 0, 0, 102)).MeFrozen() , OnBoundaryStrokeChanged));

        public Brush BoundaryStroke
        {
            get { return (Brush) GetValue(BoundaryStrokeProperty); }
            set { SetValue(BoundaryStrokeProperty, value); }
        }

        #endregion

        #region Routed Event BoundaryStrokeChanged

        public static readonly RoutedEvent BoundaryStrokeChangedEvent = EventManager.RegisterRoutedEvent(
            "BoundaryStrokeChanged", RoutingStrategy.Bubble, typeof(RoutedPropertyChangedEventHandler<Brush>),
            typeof(ResizableRectangle) );

        public event RoutedPropertyChangedEventHandler<Brush> BoundaryStrokeChanged
        {
            add { AddHandler(BoundaryStrokeChangedEvent, value); }
            remove { RemoveHandler(BoundaryStrokeChangedEvent, value); }
        }

        #endregion

        private static void OnBoundaryStrokeChanged( DependencyObject d, DependencyPropertyChangedEventArgs args )
        {
            var src = (ResizableRectangle) d;
            var evargs = new RoutedPropertyChangedEventArgs<Brush>( (Brush) args.OldValue, (Brush) args.NewValue,
                                                                    BoundaryStrokeChangedEvent );
            src.OnBoundaryStrokeChanged( evargs );
        }

        private void OnBoundaryStrokeChanged( RoutedPropertyChangedEventArgs<Brush> args )
        {
            this.RaiseEvent( args );
        }

        #region Dependency Property BoundaryStrokeThickness

        /// <summary>
        /// Defaults to 1 on every side; a change raises BoundaryStrokeThicknessChanged.
        /// </summary>
        public static readonly DependencyProperty BoundaryStrokeThicknessProperty =
            DependencyProperty.Register("BoundaryStrokeThickness", typeof (Thickness), typeof (ResizableRectangle),
                                        new FrameworkPropertyMetadata(
                                                new Thickness(1), OnBoundaryStrokeThicknessChanged));

        public Thickness BoundaryStrokeThickness
        {
            get { return (Thickness) GetValue(BoundaryStrokeThicknessProperty); }
            set { SetValue(BoundaryStrokeThicknessProperty, value); }
        }

        #endregion

        #region Routed Event BoundaryStrokeThicknessChanged

        public static readonly RoutedEvent BoundaryStrokeThicknessChangedEvent = EventManager.RegisterRoutedEvent(
            "BoundaryStrokeThicknessChanged", RoutingStrategy.Bubble, typeof(RoutedPropertyChangedEventHandler<Thickness>),
            typeof(ResizableRectangle) );

        public event RoutedPropertyChangedEventHandler<Thickness> BoundaryStrokeThicknessChanged
        {
            add { AddHandler(BoundaryStrokeThicknessChangedEvent, value); }
            remove { RemoveHandler(BoundaryStrokeThicknessChangedEvent, value); }
        }

        #endregion

        private static void OnBoundaryStrokeThicknessChanged( DependencyObject d, DependencyPropertyChangedEventArgs args )
        {
            var src = (ResizableRectangle) d;
            var evargs = new RoutedPropertyChangedEventArgs<Thickness>(
                    (Thickness) args.OldValue,
                    (Thickness) args.NewValue, BoundaryStrokeThicknessChangedEvent );
            src.OnBoundaryStrokeThicknessChanged( evargs );
        }

        private void OnBoundaryStrokeThicknessChanged( RoutedPropertyChangedEventArgs<Thickness> args )
        {
            this.RaiseEvent( args );
        }

        #region Dependency Property BoundaryBackground

        /// <summary>
        /// The default is a semi-transparent blue brush, likewise shared across instances through
        /// the metadata.
        /// </summary>
        public static readonly DependencyProperty BoundaryBackgroundProperty =
            DependencyProperty.Register("BoundaryBackground", typeof (Brush), typeof (ResizableRectangle),
                                        new FrameworkPropertyMetadata(
                                                new SolidColorBrush(Color.FromArgb(170, 0, 0, 255)).MeFrozen(), OnBoundaryBackgroundChanged));

        public Brush BoundaryBackground
        {
            get { return (Brush) GetValue(BoundaryBackgroundProperty); }
            set { SetValue(BoundaryBackgroundProperty, value); }
        }

        #endregion

        #region Routed Event BoundaryBackgroundChanged

        public static readonly RoutedEvent BoundaryBackgroundChangedEvent = EventManager.RegisterRoutedEvent(
            "BoundaryBackgroundChanged", RoutingStrategy.Bubble,
            typeof(RoutedPropertyChangedEventHandler<Brush>), typeof(ResizableRectangle) );

        public event RoutedPropertyChangedEventHandler<Brush> BoundaryBackgroundChanged
        {
            add { AddHandler(BoundaryBackgroundChangedEvent, value); }
            remove { RemoveHandler(BoundaryBackgroundChangedEvent, value); }
        }

        #endregion

        private static void OnBoundaryBackgroundChanged( DependencyObject d, DependencyPropertyChangedEventArgs args )
        {
            var src = (ResizableRectangle) d;
            var evargs = new RoutedPropertyChangedEventArgs<Brush>(
                    (Brush) args.OldValue, (Brush) args.NewValue, BoundaryBackgroundChangedEvent );
            src.OnBoundaryBackgroundChanged( evargs );
        }

        private void OnBoundaryBackgroundChanged( RoutedPropertyChangedEventArgs<Brush> args )
        {
            this.RaiseEvent( args );
        }

        public RectangleResizeCenterMode CenterMode
        {
            get { return (RectangleResizeCenterMode)GetValue(CenterModeProperty); }
            set { SetValue(CenterModeProperty, value); }
        }

        /// <summary>
        /// Defaults to Fill, so SetGeometry adds the rectangle-sized middle handle unless Centered
        /// is set.
        /// </summary>
        public static readonly DependencyProperty CenterModeProperty =
            DependencyProperty.Register("CenterMode", typeof (RectangleResizeCenterMode), typeof (ResizableRectangle),
                                        new FrameworkPropertyMetadata(
                                                RectangleResizeCenterMode.Fill, OnCenterModeChanged));

        /// <summary>
        /// Every change, through the property, a binding, a style or SetValue, toggles the thumbs'
        /// Visibility; SetGeometry reads CenterMode and picks the child itself.
        /// </summary>
        private static void OnCenterModeChanged( DependencyObject d, DependencyPropertyChangedEventArgs args )
        {
            var src = (ResizableRectangle) d;
            // Only Visibility changes here. After a Fill→Centered switch, the fill thumb stays a
            // child but collapsed, and the centred thumb, though visible, is not a child until
            // SetGeometry runs again.
            if ((RectangleResizeCenterMode) args.NewValue == RectangleResizeCenterMode.Centered)
            {
                src.PART_centerCentered.Visibility = Visibility.Visible;
                src.PART_centerFill.Visibility = Visibility.Collapsed;
            }
            else
            {
                src.PART_centerFill.Visibility = Visibility.Visible;
                src.PART_centerCentered.Visibility = Visibility.Collapsed;
            }
        }

        /// <summary>
        /// Edge-style defaults: a 10-unit stroke in the shared brush and a transparent fill. A
        /// transparent brush, unlike a null one, is still hit-tested, so the inside of the path
        /// also catches the mouse. The tag is stored unchanged.
        /// </summary>
        protected PathThumb CreateDefaultPathThumb( object tag = null )
        {
            // The nested Path initializer sets members on the Path object the thumb already
            // exposes rather than assigning a new one.
            return new PathThumb
                   {
                       Tag = tag,
                       Cursor = Cursors.Hand,
                       Path =
                       {
                           Stroke = this.contentBorderBrush,
                           StrokeThickness = 10.0,
                           Fill = Brushes.Transparent
                       }
                   };
        }

        /// <summary>
        /// Builds one thumb and wires its drag events to raise this control's routed events. Each
        /// lambda captures singleMode and the thumb, so every event reports the handle it came
        /// from. The styling overrides run in order, so a later block wins where two apply.
        /// </summary>
        private PathThumb InitThumb( RectangleResizeMode singleMode, RectangleResizeCenterMode centerMode = RectangleResizeCenterMode.Fill )
        {
            PathThumb thumb = this.CreateDefaultPathThumb( );
            // The start event passes the thumb itself so Convert can map the press point out of
            // that thumb's coordinates.
            thumb.DragStarted += ( sender, args ) => this.RaiseEvent(this.Convert(thumb, args, singleMode));
            thumb.DragDelta += ( sender, args ) => this.RaiseEvent( this.Convert( args, singleMode ) );
            thumb.DragCompleted += (sender, args) => this.RaiseEvent(this.Convert(args, singleMode));

            // The middle handles draw no stroke, so their hit area is exactly the fill geometry.
            if( singleMode == RectangleResizeMode.Center )
            {
                thumb.Path.StrokeThickness = 0.0;
            }

            // Corners become solid squares in the shared brush with no stroke, so each grab area
            // is exactly 10×10.
            if ( singleMode == RectangleResizeMode.BottomLeft ||
                 singleMode == RectangleResizeMode.BottomRight ||
                 singleMode == RectangleResizeMode.TopLeft ||
                 singleMode == RectangleResizeMode.TopRight ){
                thumb.Path.StrokeThickness = 0.0;
                thumb.Path.Fill = this.contentBorderBrush;
            }

            // Only the centred middle handle is drawn solid, because it is a small box. The fill
            // variant stays transparent so the rectangle's content shows through.
            if (centerMode == RectangleResizeCenterMode.Centered)
            {
                thumb.Path.Fill = this.contentBorderBrush;
                thumb.Path.Stroke = Brushes.Transparent;
            }

            return thumb;
        }
    }
}
