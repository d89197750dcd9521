/*
 * Draws an interactive WPF graph on the canvas CVS: two boundary lines (lineTOP and lineBOT) with
 * draggable marker controls, shaded quadrilateral paths between those markers and the lines, and a
 * TargetArea result for the target marker. Any marker move, a visibility change of the four
 * near/far markers, a canvas resize or RefreshView leads to the marker line lengths being
 * recomputed, every shaded path being rebuilt, and the target area being re-evaluated. Dragging
 * uses the CVS mouse handlers in a fixed order: button down records a grab offset and captures the
 * mouse, each move repositions the captured marker within bounds, and button up ends the drag. The
 * shared state is the drag flag, the grab offset and one field per shaded path, which lets each
 * rebuild remove the shape it added last time. The computed TargetPosition goes to the data
 * context through a OneWayToSource binding, and a TwoWay-bound IsReadOnly hides the target marker
 * and blocks dragging.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using System.Windows.Shapes;
using System.Windows.Media;
using System.Windows.Threading;
using WPFLocalizeExtension.Extensions;
using JaldeMex.XXSoftware.Common.Resource;

namespace MainModulePresentation.Views.Graph
{
    using ViewModel;

    /// <summary>
    /// Interaction logic for GraphView.xaml
    /// </summary>
    public partial class GraphView : UserControl, IRefreshableView
    {
        /// <summary>
        /// Defaults to None and is written only by UpdateTargetArea; the constructor binds it
        /// OneWayToSource so each new value reaches the data context's TargetPosition.
        /// </summary>
        public static readonly DependencyProperty TargetPositionProperty = DependencyProperty.Register("TargetPosition", typeof(TargetArea), typeof(GraphView), new PropertyMetadata(TargetArea.None));
        /// <summary>
        /// Defaults to false; OnReadOnlyChanged shows or hides the target marker, and
        /// CVS_MouseLeftButtonDown refuses to start a drag while it is true.
        /// </summary>
        public static readonly DependencyProperty IsReadOnlyProperty = DependencyProperty.Register("IsReadOnly", typeof(bool), typeof(GraphView), new PropertyMetadata(false, OnReadOnlyChanged));

        /// <summary>
        /// Set true when a drag starts on a movable marker and false on any left button release;
        /// CVS_MouseMove ignores the mouse while it is false.
        /// </summary>
        bool objectMoving = false;
        /// <summary>
        /// Grab offset subtracted from the mouse position on every move, so the marker keeps the
        /// same relation to the cursor instead of jumping to it.
        /// </summary>
        Point cursorPositionInObject;
        /// <summary>
        /// Each of these fields holds the Path that the matching CreateTrapezium method last added
        /// to CVS, so the next call can remove it before adding a new one; without that, every
        /// redraw would stack another shape. They are null until the first draw.
        /// </summary>
        private Path lastPathDetectionO1;
        private Path lastPathDetectionO2;
        private Path lastPathDeadband;
        private Path lastPathRange;
        private Path lastPathBackground;
        private Path lastPathForeground;

        #region Constructors

        public GraphView()
        {
            InitializeComponent();
            // Most markers share Object_XPositionChanged, so moving any one of them redraws all
            // line lengths and all shaded paths, because several paths take their corners from
            // more than one marker.
            DeadbandView.XPositionChanged += Object_XPositionChanged;
            UC_Far1.XPositionChanged += Object_XPositionChanged;
            UC_Near1.XPositionChanged += Object_XPositionChanged;
            UC_Far2.XPositionChanged += Object_XPositionChanged;
            UC_Near2.XPositionChanged += Object_XPositionChanged;
            Range.XPositionChanged += Object_XPositionChanged;
            // The target only affects the TargetArea result, so its X and Y changes skip the shape
            // rebuild.
            uc_target.XPositionChanged += uc_target_XPositionChanged;
            uc_target.YPositionChanged += uc_target_YPositionChanged;
            BackgroundLimitView.XPositionChanged += Object_XPositionChanged;
            ForegroundLimitView.XPositionChanged += Object_XPositionChanged;
            // A reflector move only realigns the reflector line; no shaded path depends on it.
            ReflectorView.XPositionChanged += Reflector_XPositionChanged;
            ReflectorNearLimit.XPositionChanged += Object_XPositionChanged;
            ReflectorFarLimit.XPositionChanged += Object_XPositionChanged;

            ThresholdLimit.XPositionChanged += Object_XPositionChanged;
            Threshold2Limit.XPositionChanged += Object_XPositionChanged;

            HystFarView.XPositionChanged += Object_XPositionChanged;
            HystNearView.XPositionChanged += Object_XPositionChanged;
            HystFarView2.XPositionChanged += Object_XPositionChanged;
            HystNearView2.XPositionChanged += Object_XPositionChanged;

            // The detection paths are drawn only while both markers of a near/far pair are
            // visible, so showing or hiding any of them has to trigger a full redraw.
            UC_Far1.IsVisibleChanged += ObjectIsVisibleChanged;
            UC_Near1.IsVisibleChanged += ObjectIsVisibleChanged;
            UC_Far2.IsVisibleChanged += ObjectIsVisibleChanged;
            UC_Near2.IsVisibleChanged += ObjectIsVisibleChanged;

            // Both bindings have no Source, so they resolve against this control's DataContext.
            // OneWayToSource means the view only writes TargetPosition and never reads it back
            // from the data context.
            SetBinding(TargetPositionProperty, new Binding("TargetPosition") { Mode = BindingMode.OneWayToSource });
            SetBinding(IsReadOnlyProperty, new Binding("IsReadOnly") { Mode = BindingMode.TwoWay });
        }

        private void ObjectIsVisibleChanged(object sender, DependencyPropertyChangedEventArgs e)
        {
            // Object_XPositionChanged does not read its arguments, so nulls are acceptable here.
            Object_XPositionChanged(null, null);
        }

        #endregion

        #region Manage

        #region Event

        /// <summary>
        /// The target's vertical position decides whether it overlaps the band between the lines,
        /// so a Y change re-evaluates the target area.
        /// </summary>
        void uc_target_YPositionChanged(object sender, YPositionChangedEventArg e)
        {
            UpdateTargetArea();
        }

        void Reflector_XPositionChanged(object sender, XPositionChangedEventArg e)
        {
            UpdateReflectorLayout();
        }

        /// <summary>
        /// The work is queued at DataBind priority rather than run at once, so it reads the
        /// reflector's Left value after pending updates have been processed. The line is vertical
        /// at the reflector's left edge and runs from the upper boundary line to the lower one. If
        /// Left is unset (NaN) or 0, only X1 and X2 are assigned and the previous Y values remain.
        /// </summary>
        private void UpdateReflectorLayout()
        {
            Dispatcher.BeginInvoke(new Action(() =>
            {
                // Set indicator position
                double begXpos = Canvas.GetLeft(ReflectorView);
                lineReflector.X1 = begXpos;
                lineReflector.X2 = begXpos;
                if (!double.IsNaN(begXpos) && begXpos != 0)
                {
                    lineReflector.Y1 = GetYPosFromXLineSup(begXpos);
                    lineReflector.Y2 = GetYPosFromXLineInf(begXpos);
                }
            }), DispatcherPriority.DataBind);
        }

        /// <summary>
        /// The order is required. The Draw methods first set the marker line lengths and the
        /// reflector's top, then all six shaded paths are rebuilt from the current marker
        /// positions, and finally the target area is queued for re-evaluation.
        /// </summary>
        private void Object_XPositionChanged(object sender, XPositionChangedEventArg e)
        {
            DrawDeadbandLine();
            DrawRangeLine();
            DrawBackground();
            DrawForeground();
            DrawReflectorLine();

            CreateTrapeziumRANGE();
            CreateTrapeziumDEADBAND();
            CreateTrapeziumDETECTO1();
            CreateTrapeziumDETECTO2();
            CreateTrapeziumBACKGROUND();
            CreateTrapeziumFOREGROUND();
            UpdateTargetArea();
        }

        /// <summary>
        /// This handler is not subscribed in the constructor; RefreshView calls it to re-evaluate
        /// the target area.
        /// </summary>
        private void Object_YPositionChanged(object sender, YPositionChangedEventArg e)
        {
            UpdateTargetArea();
        }

        /// <summary>
        /// Only a GraphObjectViewBase that can move on at least one axis starts a drag, and only
        /// while IsReadOnly is false; clicks on other elements leave objectMoving unchanged.
        /// </summary>
        private void CVS_MouseLeftButtonDown(object sender, MouseButtonEventArgs e)
        {
            // Select object
            GraphObjectViewBase uiObject = e.Source as GraphObjectViewBase;
            if ((uiObject != null) && (!IsReadOnly) && (uiObject.CanMoveX || uiObject.CanMoveY))
            {
                objectMoving = true;
                // For these markers the offset is the click point inside the object, so X in
                // CVS_MouseMove equals the object's left edge relative to the cursor.
                if (uiObject is TargetView || uiObject is FarView || uiObject is ReflectorView)
                {
                    cursorPositionInObject = e.GetPosition(uiObject);
                }
                else if (uiObject is NearView)
                {
                    // The offset is shifted left by the marker's width. For example, a click 5 px
                    // into a 30 px-wide NearView gives an offset X of -25, so a mouse X of 100
                    // yields a requested X of 125.
                    cursorPositionInObject = e.GetPosition(uiObject);
                    cursorPositionInObject.Offset(-(uiObject.ActualWidth), 0);
                }
                else if (uiObject is ThresholdView)
                {
                    // The offset is shifted by the marker's own MouseXOffset, so the requested X
                    // is measured from that point inside the object rather than from its left
                    // edge.
                    cursorPositionInObject = e.GetPosition(uiObject);
                    cursorPositionInObject.Offset(-(uiObject.MouseXOffset), 0);
                }
                else
                {
                    // For any other movable marker there is no offset, so the requested position
                    // is the raw mouse position on CVS.
                    cursorPositionInObject = new Point(0, 0);
                }
                // Capturing routes later mouse events through this object even when the cursor
                // leaves it, which keeps e.Source in CVS_MouseMove pointing at the dragged marker.
                Mouse.Capture(uiObject);
            }
        }

        /// <summary>
        /// Always clears the drag and releases capture, even when no drag was in progress.
        /// </summary>
        private void CVS_MouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            // Deselect object
            objectMoving = false;
            Mouse.Capture(null);
        }

        /// <summary>
        /// A move is ignored when the requested X equals the marker's current Left value or lies
        /// outside the open range (0, CVS width). For example, with a 600 px canvas, a mouse X of
        /// 50 and an offset of 10, X = 40 is accepted; a mouse X of 5 gives -5, which is rejected.
        /// </summary>
        private void CVS_MouseMove(object sender, MouseEventArgs e)
        {
            if (objectMoving)
            {
                // Avoid Object to be move toward mouse direction
                Point mousePosition = e.GetPosition(CVS);
                GraphObjectViewBase uiObject = e.Source as GraphObjectViewBase;
                Point modifiedMPPoint = new Point(mousePosition.X - cursorPositionInObject.X, mousePosition.Y - cursorPositionInObject.Y);
                if ((uiObject != null) && (modifiedMPPoint.X != Canvas.GetLeft(uiObject)) && (modifiedMPPoint.X > 0) && (modifiedMPPoint.X < CVS.ActualWidth))
                {
                    if (uiObject.CanMoveX || uiObject.CanMoveY)
                    {
                        if (uiObject.CanMoveX)
                        {
                            // When the marker refuses the requested X, it is moved to its nearest
                            // allowed bound instead, so a fast drag past a limit still ends up at
                            // the limit.
                            if (!uiObject.CanMoveToX(modifiedMPPoint.X))
                            {
                                uiObject.SetNearestBoundXposition(modifiedMPPoint.X);
                            }
                            else
                            {
                                uiObject.SetCanvasXPosition(modifiedMPPoint.X);
                            }
                        }
                        // Y is applied only within [0, CVS height − marker height], which keeps
                        // the marker fully inside the canvas vertically; out-of-range Y values are
                        // dropped instead of clamped.
                        if (uiObject.CanMoveY && modifiedMPPoint.Y >= 0 && modifiedMPPoint.Y <= CVS.ActualHeight - uiObject.ActualHeight)
                        {
                            Canvas.SetTop(uiObject, modifiedMPPoint.Y);
                            uiObject.SetCanvasYPosition(modifiedMPPoint.Y);
                        }
                        // Target and reflector updates are triggered directly here; redraws for
                        // the other markers are left to their XPositionChanged subscriptions.
                        if (uiObject is TargetView)
                        {
                            TargetHasMovedOnCanvas();
                        }
                        if (uiObject is ReflectorView)
                        {
                            UpdateReflectorLayout();
                        }
                    }
                }
            }
        }

        #endregion

        #region Layout Methods

        /// <summary>
        /// Sets the marker's line length from the lower boundary line's height at the marker's left
        /// edge, minus 20. For example, with lineBOT running from (0,200) to (600,260) and Left =
        /// 300: 0.1·300 + 200 = 230, so Y2Line = 210.
        /// </summary>
        private void DrawDeadbandLine()
        {
            double limitDeadBeginXPos = Canvas.GetLeft(DeadbandView);
            double limitDeadEndYPos = 0;
            limitDeadEndYPos = GetYPosFromXLineInf(limitDeadBeginXPos);
            DeadbandView.Y2Line = limitDeadEndYPos - 20;
        }

        /// <summary>
        /// The line height is sampled at Left + OffsetY instead of at Left, with the same 20 px
        /// reduction.
        /// </summary>
        private void DrawRangeLine()
        {
            double limitRangeBeginXPos = Canvas.GetLeft(Range);
            double limitRangeEndYPos = 0;
            limitRangeEndYPos = GetYPosFromXLineInf(limitRangeBeginXPos + Range.OffsetY);
            Range.Y2Line = limitRangeEndYPos - 20;
        }

        /// <summary>
        /// The height is sampled at Left + MouseXOffset, and the line is shortened by 40 instead of
        /// 20.
        /// </summary>
        private void DrawForeground()
        {
            double limitDeadEndXPos = Canvas.GetLeft(ForegroundLimitView) + ForegroundLimitView.MouseXOffset;
            double limitDeadEndYPos = 0;
            limitDeadEndYPos = GetYPosFromXLineInf(limitDeadEndXPos);
            ForegroundLimitView.Y2Line = limitDeadEndYPos - 40;
        }

        /// <summary>
        /// The height is sampled at Left + OffsetY, and the line is shortened by 40.
        /// </summary>
        private void DrawBackground()
        {
            double backgroundBeginXPos = Canvas.GetLeft(BackgroundLimitView);
            double backgroundEndYPos = 0;
            backgroundEndYPos = GetYPosFromXLineInf(backgroundBeginXPos + BackgroundLimitView.OffsetY);
            BackgroundLimitView.Y2Line = backgroundEndYPos - 40;
        }

        /// <summary>
        /// Only the reflector's vertical position is set here: its label is centered on the canvas.
        /// For example, a canvas height of 300 and a label height of 20 give a top of 140. This is
        /// skipped while Left is unset or either line yields NaN.
        /// </summary>
        private void DrawReflectorLine()
        {
            // Get position
            double begXpos = Canvas.GetLeft(ReflectorView);
            double begYposSup = GetYPosFromXLineSup(begXpos);
            double begYposInf = GetYPosFromXLineInf(begXpos);
            if (!double.IsNaN(begXpos) && !double.IsNaN(begYposSup) && !double.IsNaN(begYposInf))
            {
                Canvas.SetTop(ReflectorView, CVS.ActualHeight / 2 - ReflectorView.ReflectorLabel.ActualHeight / 2);
            }
        }

        /// <summary>
        /// Samples the upper boundary line lineTOP.
        /// </summary>
        private double GetYPosFromXLineSup(double x)
        {
            return GetYPosFromXLine(x, lineTOP);
        }

        /// <summary>
        /// Samples the lower boundary line lineBOT.
        /// </summary>
        private double GetYPosFromXLineInf(double x)
        {
            return GetYPosFromXLine(x, lineBOT);

        }

        /// <summary>
        /// Evaluates slope·x + Y1, which equals the line's height at canvas x only when X1 is 0. If
        /// X1 and X2 are equal, the division gives infinity, or NaN when Y1 and Y2 are also equal
        /// (for example, all zero before layout); the NaN checks in callers rely on this.
        /// </summary>
        private double GetYPosFromXLine(double x, Line line)
        {
            return (line.Y2 - line.Y1) / (line.X2 - line.X1) * x + line.Y1;
        }

        /// <summary>
        /// Rebuilds the first detection shape. The old shape is always removed first, and a new one
        /// is added only while both UC_Near1 and UC_Far1 are visible. The left edge sits at the
        /// near marker's Left + MouseXOffset, with heights sampled at Left + OffsetY; the right
        /// edge sits at the far marker's Left.
        /// </summary>
        private void CreateTrapeziumDETECTO1()
        {
            if (lastPathDetectionO1 != null)
            {
                CVS.Children.Remove(lastPathDetectionO1);
            }

            if (UC_Near1.Visibility==Visibility.Visible && UC_Far1.Visibility == Visibility.Visible)
            {
                Point DetectProcessLeftUp = new Point();
                Point DetectProcessLeftDown = new Point();
                Point DetectProcessRightDown = new Point();
                Point DetectProcessRightUp = new Point();
                DetectProcessLeftDown = new Point(Canvas.GetLeft(UC_Near1) + UC_Near1.MouseXOffset, GetYPosFromXLineSup(Canvas.GetLeft(UC_Near1) + UC_Near1.OffsetY));
                DetectProcessLeftUp = new Point(Canvas.GetLeft(UC_Near1) + UC_Near1.MouseXOffset, GetYPosFromXLineInf(Canvas.GetLeft(UC_Near1) + UC_Near1.OffsetY));
                DetectProcessRightUp = new Point(Canvas.GetLeft(UC_Far1), GetYPosFromXLineInf(Canvas.GetLeft(UC_Far1)));
                DetectProcessRightDown = new Point(Canvas.GetLeft(UC_Far1), GetYPosFromXLineSup(Canvas.GetLeft(UC_Far1)));


                // Create a PathFigure.
                PathFigure pthFigure = new PathFigure();
                // The start point is repeated as the first polyline point, and the figure is left
                // open; Fill still covers the enclosed four-corner area.
                pthFigure.StartPoint = DetectProcessLeftDown;

                // Create a PolyLineSegment.
                PolyLineSegment plSegment = new PolyLineSegment();
                plSegment.Points.Add(DetectProcessLeftDown);
                plSegment.Points.Add(DetectProcessRightDown);
                plSegment.Points.Add(DetectProcessRightUp);
                plSegment.Points.Add(DetectProcessLeftUp);

                // Add the LineSegment to the path.
                PathSegmentCollection pthSegmentCollection = new PathSegmentCollection();
                pthSegmentCollection.Add(plSegment);
                pthFigure.Segments = pthSegmentCollection;

                // Add just the PathFigure to a PathFigureCollection
                PathFigureCollection pthFigureCollection = new PathFigureCollection();
                pthFigureCollection.Add(pthFigure);

                // Assign the collection to the PathGeometry's
                // Figures property.
                PathGeometry pthGeometry = new PathGeometry();
                pthGeometry.Figures = pthFigureCollection;

                Path p = new Path();
                p.Opacity = 0.2;
                p.StrokeThickness = 1;
                p.Data = pthGeometry;
                // FindResource throws when the key is not found, and the as cast yields a null
                // fill if the resource is not a Brush.
                p.Fill = FindResource("SE_WellezoCyan_HighlightStroke") as Brush;

                var locExtension = new LocExtension(Translation.GraphHelpDetectionArea);
                // The tooltip content is the extension's Key string; the extension is disposed
                // once the key has been read.
                p.ToolTip = locExtension.Key;

                // The tooltip is enabled only while the element named helpButton is checked, so
                // the help text appears only in help mode.
                Binding bindingEnabled = new Binding();
                bindingEnabled.ElementName = "helpButton";
                bindingEnabled.Path = new PropertyPath("IsChecked");

                BindingOperations.SetBinding(p, ToolTipService.IsEnabledProperty, bindingEnabled);

                CVS.Children.Add(p);
                lastPathDetectionO1 = p;

                locExtension.Dispose();

                // A z-index of 25 sets where the shape stacks relative to the other CVS children.
                Panel.SetZIndex(p, 25);
            }
        }

        /// <summary>
        /// Same construction as the first detection shape, driven by the UC_Near2/UC_Far2 pair and
        /// stored in its own field so the two shapes are replaced independently.
        /// </summary>
        private void CreateTrapeziumDETECTO2()
        {
            if (lastPathDetectionO2 != null)
            {
                CVS.Children.Remove(lastPathDetectionO2);
            }

            if (UC_Near2.Visibility == Visibility.Visible && UC_Far2.Visibility == Visibility.Visible)
            {
                Point DetectProcessLeftUp = new Point();
                Point DetectProcessLeftDown = new Point();
                Point DetectProcessRightDown = new Point();
                Point DetectProcessRightUp = new Point();
                DetectProcessLeftDown = new Point(Canvas.GetLeft(UC_Near2) + UC_Near2.MouseXOffset, GetYPosFromXLineSup(Canvas.GetLeft(UC_Near2) + UC_Near2.OffsetY));
                DetectProcessLeftUp = new Point(Canvas.GetLeft(UC_Near2) + UC_Near2.MouseXOffset, GetYPosFromXLineInf(Canvas.GetLeft(UC_Near2) + UC_Near2.OffsetY));
                DetectProcessRightUp = new Point(Canvas.GetLeft(UC_Far2), GetYPosFromXLineInf(Canvas.GetLeft(UC_Far2)));
                DetectProcessRightDown = new Point(Canvas.GetLeft(UC_Far2), GetYPosFromXLineSup(Canvas.GetLeft(UC_Far2)));


                // Create a PathFigure.
                PathFigure pthFigure = new PathFigure();
                pthFigure.StartPoint = DetectProcessLeftDown;

                // Create a PolyLineSegment.
                PolyLineSegment plSegment = new PolyLineSegment();
                plSegment.Points.Add(DetectProcessLeftDown);
                plSegment.Points.Add(DetectProcessRightDown);
                plSegment.Points.Add(DetectProcessRightUp);
                plSegment.Points.Add(DetectProcessLeftUp);

                // Add the LineSegment to the path.
                PathSegmentCollection pthSegmentCollection = new PathSegmentCollection();
                pthSegmentCollection.Add(plSegment);
                pthFigure.Segments = pthSegmentCollection;

                // Add just the PathFigure to a PathFigureCollection
                PathFigureCollection pthFigureCollection = new PathFigureCollection();
                pthFigureCollection.Add(pthFigure);

                // Assign the collection to the PathGeometry's
                // Figures property.
                PathGeometry pthGeometry = new PathGeometry();
                pthGeometry.Figures = pthFigureCollection;

                Path p = new Path();
                p.Opacity = 0.2;
                p.StrokeThickness = 1;
                p.Data = pthGeometry;
                p.Fill = FindResource("SE_WellezoCyan_HighlightStroke") as Brush;

                var locExtension = new LocExtension(Translation.GraphHelpDetectionArea);
                p.ToolTip = locExtension.Key;

                Binding bindingEnabled = new Binding();
                bindingEnabled.ElementName = "helpButton";
                bindingEnabled.Path = new PropertyPath("IsChecked");

                BindingOperations.SetBinding(p, ToolTipService.IsEnabledProperty, bindingEnabled);

                CVS.Children.Add(p);
                lastPathDetectionO2 = p;

                locExtension.Dispose();

                Panel.SetZIndex(p, 25);
            }
        }


        /// <summary>
        /// Always drawn, with no visibility check. It spans from the left ends of both boundary
        /// lines to the deadband marker. The x of the marker-side corners includes MouseXOffset,
        /// but their heights are sampled at the plain Left value.
        /// </summary>
        private void CreateTrapeziumDEADBAND()
        {
            if (lastPathDeadband != null)
            {
                CVS.Children.Remove(lastPathDeadband);
            }

            Point DeadProcessLeftUp = new Point(lineTOP.X1, lineTOP.Y1);
            Point DeadProcessLeftDown = new Point(Canvas.GetLeft(DeadbandView) + DeadbandView.MouseXOffset, GetYPosFromXLineSup(Canvas.GetLeft(DeadbandView)));
            Point DeadProcessRightDown = new Point(Canvas.GetLeft(DeadbandView) + DeadbandView.MouseXOffset, GetYPosFromXLineInf(Canvas.GetLeft(DeadbandView)));
            Point DeadProcessRightUp = new Point(lineBOT.X1, lineBOT.Y1);


            // Create a PathFigure.
            PathFigure pthFigure = new PathFigure();
            pthFigure.StartPoint = DeadProcessLeftUp;

            // Create a PolyLineSegment.
            PolyLineSegment plSegment = new PolyLineSegment();
            plSegment.Points.Add(DeadProcessLeftUp);
            plSegment.Points.Add(DeadProcessLeftDown);
            plSegment.Points.Add(DeadProcessRightDown);
            plSegment.Points.Add(DeadProcessRightUp);

            // Add the LineSegment to the path.
            PathSegmentCollection pthSegmentCollection = new PathSegmentCollection();
            pthSegmentCollection.Add(plSegment);
            pthFigure.Segments = pthSegmentCollection;

            // Add just the PathFigure to a PathFigureCollection
            PathFigureCollection pthFigureCollection = new PathFigureCollection();
            pthFigureCollection.Add(pthFigure);

            // Assign the collection to the PathGeometry's
            // Figures property.
            PathGeometry pthGeometry = new PathGeometry();
            pthGeometry.Figures = pthFigureCollection;

            Path p = new Path();
            // Drawn more opaque (0.35) than the detection shapes (0.2).
            p.Opacity = 0.35;
            p.StrokeThickness = 1;
            p.Data = pthGeometry;
            p.Fill = FindResource("SE_WellezoFuschiaRed_HighlightStroke") as Brush;

            CVS.Children.Add(p);
            lastPathDeadband = p;

            var locExtension = new LocExtension(Translation.GraphHelpDeadband);
            p.ToolTip = locExtension.Key;

            Binding bindingEnabled = new Binding();
            bindingEnabled.ElementName = "helpButton";
            bindingEnabled.Path = new PropertyPath("IsChecked");

            BindingOperations.SetBinding(p, ToolTipService.IsEnabledProperty, bindingEnabled);

            locExtension.Dispose();

            Panel.SetZIndex(p, 25);
        }


        /// <summary>
        /// Always drawn. It spans from the range marker (x at Left + MouseXOffset, heights sampled
        /// at Left + OffsetY) to the right ends of both boundary lines, where the deadband shape
        /// uses the left ends.
        /// </summary>
        private void CreateTrapeziumRANGE()
        {
            if (lastPathRange != null)
            {
                CVS.Children.Remove(lastPathRange);
            }


            Point DeadProcessLeftUp = new Point(Canvas.GetLeft(Range) + Range.MouseXOffset, GetYPosFromXLineSup(Canvas.GetLeft(Range) + Range.OffsetY));
            Point DeadProcessLeftDown = new Point(lineTOP.X2, lineTOP.Y2);
            Point DeadProcessRightDown = new Point(lineBOT.X2, lineBOT.Y2);
            Point DeadProcessRightUp = new Point(Canvas.GetLeft(Range) + Range.MouseXOffset, GetYPosFromXLineInf(Canvas.GetLeft(Range) + Range.OffsetY));


            // Create a PathFigure.
            PathFigure pthFigure = new PathFigure();
            pthFigure.StartPoint = DeadProcessLeftUp;

            // Create a PolyLineSegment.
            PolyLineSegment plSegment = new PolyLineSegment();
            plSegment.Points.Add(DeadProcessLeftUp);
            plSegment.Points.Add(DeadProcessLeftDown);
            plSegment.Points.Add(DeadProcessRightDown);
            plSegment.Points.Add(DeadProcessRightUp);

            // Add the LineSegment to the path.
            PathSegmentCollection pthSegmentCollection = new PathSegmentCollection();
            pthSegmentCollection.Add(plSegment);
            pthFigure.Segments = pthSegmentCollection;

            // Add just the PathFigure to a PathFigureCollection
            PathFigureCollection pthFigureCollection = new PathFigureCollection();
            pthFigureCollection.Add(pthFigure);

            // Assign the collection to the PathGeometry's
            // Figures property.
            PathGeometry pthGeometry = new PathGeometry();
            pthGeometry.Figures = pthFigureCollection;

            Path p = new Path();
            p.Opacity = 0.35;
            p.StrokeThickness = 1;
            p.Data = pthGeometry;
            p.Fill = FindResource("SE_WellezoFuschiaRed_HighlightStroke") as Brush;

            var locExtension = new LocExtension(Translation.GraphHelpRange);
            p.ToolTip = locExtension.Key;

            Binding bindingEnabled = new Binding();
            bindingEnabled.ElementName = "helpButton";
            bindingEnabled.Path = new PropertyPath("IsChecked");

            BindingOperations.SetBinding(p, ToolTipService.IsEnabledProperty, bindingEnabled);

            CVS.Children.Add(p);
            lastPathRange = p;

            locExtension.Dispose();

            Panel.SetZIndex(p, 25);
        }

        /// <summary>
        /// Spans from the background limit to the range marker, so it depends on two markers; this
        /// is why both share the redraw handler. It has no tooltip and a lighter opacity of 0.15.
        /// </summary>
        private void CreateTrapeziumBACKGROUND()
        {
            if (lastPathBackground != null)
            {
                CVS.Children.Remove(lastPathBackground);
            }
            Point DetectProcessLeftUp = new Point(Canvas.GetLeft(BackgroundLimitView) + BackgroundLimitView.MouseXOffset, GetYPosFromXLineSup(Canvas.GetLeft(BackgroundLimitView) + BackgroundLimitView.OffsetY));
            Point DetectProcessLeftDown = new Point(Canvas.GetLeft(Range) + Range.MouseXOffset, GetYPosFromXLineSup(Canvas.GetLeft(Range) + Range.OffsetY));
            Point DetectProcessRightDown = new Point(Canvas.GetLeft(Range) + Range.MouseXOffset, GetYPosFromXLineInf(Canvas.GetLeft(Range) + Range.OffsetY));
            Point DetectProcessRightUp = new Point(Canvas.GetLeft(BackgroundLimitView) + BackgroundLimitView.MouseXOffset, GetYPosFromXLineInf(Canvas.GetLeft(BackgroundLimitView) + BackgroundLimitView.OffsetY));


            // Create a PathFigure.
            PathFigure pthFigure = new PathFigure();
            pthFigure.StartPoint = DetectProcessLeftUp;

            // Create a PolyLineSegment.
            PolyLineSegment plSegment = new PolyLineSegment();
            plSegment.Points.Add(DetectProcessLeftUp);
            plSegment.Points.Add(DetectProcessLeftDown);
            plSegment.Points.Add(DetectProcessRightDown);
            plSegment.Points.Add(DetectProcessRightUp);

            // Add the LineSegment to the path.
            PathSegmentCollection pthSegmentCollection = new PathSegmentCollection();
            pthSegmentCollection.Add(plSegment);
            pthFigure.Segments = pthSegmentCollection;

            // Add just the PathFigure to a PathFigureCollection
            PathFigureCollection pthFigureCollection = new PathFigureCollection();
            pthFigureCollection.Add(pthFigure);

            // Assign the collection to the PathGeometry's
            // Figures property.
            PathGeometry pthGeometry = new PathGeometry();
            pthGeometry.Figures = pthFigureCollection;

            Path p = new Path();
            p.Opacity = 0.15;
            p.StrokeThickness = 1;
            p.Data = pthGeometry;
            p.Fill = FindResource("SE_WellezoFuschiaRed_HighlightStroke") as Brush;

            CVS.Children.Add(p);
            lastPathBackground = p;

            Panel.SetZIndex(p, 25);
        }

        /// <summary>
        /// Spans from the deadband marker to the foreground limit, with heights sampled at each
        /// marker's plain Left value. It has no tooltip and an opacity of 0.15.
        /// </summary>
        private void CreateTrapeziumFOREGROUND()
        {
            if (lastPathForeground != null)
            {
                CVS.Children.Remove(lastPathForeground);
            }

            Point DetectProcessLeftUp = new Point(Canvas.GetLeft(DeadbandView) + DeadbandView.MouseXOffset, GetYPosFromXLineSup(Canvas.GetLeft(DeadbandView)));
            Point DetectProcessLeftDown = new Point(Canvas.GetLeft(ForegroundLimitView) + ForegroundLimitView.MouseXOffset, GetYPosFromXLineSup(Canvas.GetLeft(ForegroundLimitView)));
            Point DetectProcessRightDown = new Point(Canvas.GetLeft(ForegroundLimitView) + ForegroundLimitView.MouseXOffset, GetYPosFromXLineInf(Canvas.GetLeft(ForegroundLimitView)));
            Point DetectProcessRightUp = new Point(Canvas.GetLeft(DeadbandView) + DeadbandView.MouseXOffset, GetYPosFromXLineInf(Canvas.GetLeft(DeadbandView)));

            // Create a PathFigure.
            PathFigure pthFigure = new PathFigure();
            pthFigure.StartPoint = DetectProcessLeftUp;

            // Create a PolyLineSegment.
            PolyLineSegment plSegment = new PolyLineSegment();
            plSegment.Points.Add(DetectProcessLeftUp);
            plSegment.Points.Add(DetectProcessLeftDown);
            plSegment.Points.Add(DetectProcessRightDown);
            plSegment.Points.Add(DetectProcessRightUp);

            // Add the LineSegment to the path.
            PathSegmentCollection pthSegmentCollection = new PathSegmentCollection();
            pthSegmentCollection.Add(plSegment);
            pthFigure.Segments = pthSegmentCollection;

            // Add just the PathFigure to a PathFigureCollection
            PathFigureCollection pthFigureCollection = new PathFigureCollection();
            pthFigureCollection.Add(pthFigure);

            // Assign the collection to the PathGeometry's
            // Figures property.
            PathGeometry pthGeometry = new PathGeometry();
            pthGeometry.Figures = pthFigureCollection;

            Path p = new Path();
            p.Opacity = 0.15;
            p.StrokeThickness = 1;
            p.Data = pthGeometry;
            p.Fill = FindResource("SE_WellezoFuschiaRed_HighlightStroke") as Brush;

            CVS.Children.Add(p);
            lastPathForeground = p;

            Panel.SetZIndex(p, 25);
        }

        #endregion

        #region Events

        /// <summary>
        /// The boundary lines are refreshed first, so every later call that samples them uses the
        /// new canvas size. Each marker and echo is then asked to update its position, followed by
        /// the wiring view and the target area.
        /// </summary>
        private void CVS_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            UpdateLineLayout(lineBOT);
            UpdateLineLayout(lineTOP);
            DeadbandView.UpdateXPosition();
            UC_Far1.UpdateXPosition();
            UC_Near1.UpdateXPosition();
            UC_Far2.UpdateXPosition();
            UC_Near2.UpdateXPosition();
            Range.UpdateXPosition();
            uc_target.UpdateXPosition();
            uc_target.UpdateYPosition();
            BackgroundLimitView.UpdateXPosition();
            ForegroundLimitView.UpdateXPosition();
            ReflectorView.UpdateXPosition();
            ReflectorNearLimit.UpdateXPosition();
            ReflectorFarLimit.UpdateXPosition();
            ThresholdLimit.UpdateXPosition();
            Threshold2Limit.UpdateXPosition();
            HystFarView.UpdateXPosition();
            HystNearView.UpdateXPosition();
            HystFarView2.UpdateXPosition();
            HystNearView2.UpdateXPosition();
            echo1.UpdateXPosition();
            echo1.UpdateYPosition();
            echo2.UpdateXPosition();
            echo2.UpdateYPosition();
            echo3.UpdateXPosition();
            echo3.UpdateYPosition();
            echo4.UpdateXPosition();
            echo4.UpdateYPosition();
            echo5.UpdateXPosition();
            echo5.UpdateYPosition();
            wiringUC.RefreshView();
            UpdateTargetArea();
        }

        /// <summary>
        /// Forces each coordinate binding to re-read its source. All four coordinates must be
        /// data-bound; otherwise GetBindingExpression returns null and the call throws.
        /// </summary>
        private static void UpdateLineLayout(Line line)
        {
            line.GetBindingExpression(Line.X1Property).UpdateTarget();
            line.GetBindingExpression(Line.X2Property).UpdateTarget();
            line.GetBindingExpression(Line.Y1Property).UpdateTarget();
            line.GetBindingExpression(Line.Y2Property).UpdateTarget();
        }

        #endregion

        #region Properties

        /// <summary>
        /// CLR wrapper over TargetPositionProperty; values set here reach the data context through
        /// the OneWayToSource binding.
        /// </summary>
        public TargetArea TargetPosition
        {
            get { return (TargetArea)GetValue(TargetPositionProperty); }
            set { SetValue(TargetPositionProperty, value); }
        }

        #endregion

        #region Methods

        void uc_target_XPositionChanged(object sender, XPositionChangedEventArg e)
        {
            UpdateTargetArea();
        }

        private void TargetHasMovedOnCanvas()
        {
            UpdateTargetArea();
        }

        /// <summary>
        /// Does nothing while the control is not visible. Otherwise the evaluation is queued at
        /// DataBind priority, so it reads the target's position after pending updates. Several
        /// calls queue several evaluations, and the last one to run decides the result.
        /// </summary>
        private void UpdateTargetArea()
        {
            if (IsVisible)
            {
                Dispatcher.BeginInvoke(new Action(() =>
                {
                    TargetArea newTargetArea = GetCurrentTargetArea();
                    TargetPosition = newTargetArea;
                }), DispatcherPriority.DataBind);
            }
        }

        /// <summary>
        /// Samples both boundary lines at the target's right edge and reports InDetectionArea when
        /// the target's vertical span overlaps the band between them; it never returns None. For
        /// example, with lineTOP at 100 and lineBOT at 200 there, a target spanning 180–210 is
        /// inside (100 ≤ 210 and 200 ≥ 180), while one spanning 220–250 gives Other.
        /// </summary>
        private TargetArea GetCurrentTargetArea()
        {
            TargetArea result = TargetArea.Other;
            double targetRight = Canvas.GetLeft(uc_target) + uc_target.ActualWidth;
            double targetBottom = Canvas.GetTop(uc_target) + uc_target.ActualHeight;
            double targetTop = Canvas.GetTop(uc_target);

            double YPosFromXLineSup = GetYPosFromXLineSup(targetRight);
            double YPosFromXLineInf = GetYPosFromXLineInf(targetRight);
            if (!(double.IsNaN(YPosFromXLineSup) || double.IsNaN(YPosFromXLineInf)))
            {
                bool inDeadBand = (YPosFromXLineSup <= targetBottom && YPosFromXLineInf >= targetTop);
                if (inDeadBand)
                {
                    result = TargetArea.InDetectionArea;
                }
            }
            else
            {
                // When either line yields NaN (lines not yet laid out, or an unset position), the
                // current TargetPosition is kept instead of defaulting to Other.
                result = TargetPosition;
            }

            return result;
        }

        #endregion

        #endregion

        /// <summary>
        /// CLR wrapper over IsReadOnlyProperty, which is TwoWay-bound to the data context's
        /// IsReadOnly.
        /// </summary>
        public bool IsReadOnly
        {
            get { return (bool)GetValue(IsReadOnlyProperty); }
            set { SetValue(IsReadOnlyProperty, value); }
        }

        /// <summary>
        /// True collapses the target marker so it can be neither seen nor dragged; false shows it
        /// again.
        /// </summary>
        private static void OnReadOnlyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var view = d as GraphView;
            Visibility control = Convert.ToBoolean(e.NewValue) ? Visibility.Collapsed : Visibility.Visible;

            view.uc_target.Visibility = control;
        }

        /// <summary>
        /// Shapes are rebuilt and the target area re-evaluated from the positions the markers hold
        /// at the time of the call, before the wiring refresh and the UpdateXPosition calls below;
        /// the echoes, reflector markers and target are not updated here.
        /// </summary>
        public void RefreshView()
        {
            Object_XPositionChanged(null, null);
            Object_YPositionChanged(null, null);
            wiringUC.RefreshView();
            HystNearView.UpdateXPosition();
            HystFarView.UpdateXPosition();
            HystNearView2.UpdateXPosition();
            HystFarView2.UpdateXPosition();
            UC_Near1.UpdateXPosition();
            UC_Near2.UpdateXPosition();
            UC_Far1.UpdateXPosition();
            UC_Far2.UpdateXPosition();
            BackgroundLimitView.UpdateXPosition();
            ForegroundLimitView.UpdateXPosition();
            ThresholdLimit.UpdateXPosition();
            Threshold2Limit.UpdateXPosition();
            DeadbandView.UpdateXPosition();
            Range.UpdateXPosition();
        }
    }
}
