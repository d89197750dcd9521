/*
 * Places a graph element on a WPF Canvas from percentage positions measured between bound
 * elements. XPosition and YPosition each hold a percent of the span between two bound elements.
 * The change callbacks turn these percents into Canvas.Left or Canvas.Top inside dispatcher passes
 * at Render priority, and then raise XPositionChanged or YPositionChanged. In the other direction,
 * SetCanvasXPosition and SetCanvasYPosition turn a canvas coordinate back into a percent and
 * assign it, which goes back through the same callbacks. Horizontal percents are kept within the
 * LeftBoundXPosition to RightBoundXPosition range, and a size change re-applies both positions
 * because the pixel limits depend on layout.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;
using MainModulePresentation.Helper;

namespace MainModulePresentation.Views.Graph
{
    public class GraphObjectViewBase : UserControl
    {
        #region Attributs

        /// <summary>
        /// XPosition is a percent of the horizontal span between LeftBoundObject and
        /// RightBoundObject; XPositionchanged converts it to a Canvas.Left value.
        /// </summary>
        public static readonly DependencyProperty XPositionProperty = DependencyProperty.Register(
        "XPosition",
        typeof(double),
        typeof(GraphObjectViewBase),
        new PropertyMetadata(default(double), XPositionchanged));

        public static readonly DependencyProperty YPositionProperty = DependencyProperty.Register(
        "YPosition",
        typeof(double),
        typeof(GraphObjectViewBase),
        new PropertyMetadata(default(double), YPositionchanged));

        /// <summary>
        /// LeftBoundObject and RightBoundObject are elements on the same Canvas whose Canvas.Left
        /// and width define the horizontal span; until both are set, horizontal positioning leaves
        /// Canvas.Left unchanged.
        /// </summary>
        public static readonly DependencyProperty LeftBoundObjectProperty = DependencyProperty.Register(
        "LeftBoundObject",
        typeof(FrameworkElement),
        typeof(GraphObjectViewBase),
        new PropertyMetadata(null));

        public static readonly DependencyProperty RightBoundObjectProperty = DependencyProperty.Register(
        "RightBoundObject",
        typeof(FrameworkElement),
        typeof(GraphObjectViewBase),
        new PropertyMetadata(null));

        /// <summary>
        /// TopBoundObject and BottomBoundObject define the vertical span through their Canvas.Top
        /// values, and vertical positioning waits until both are set.
        /// </summary>
        public static readonly DependencyProperty TopBoundProperty = DependencyProperty.Register(
        "TopBoundObject",
        typeof(FrameworkElement),
        typeof(GraphObjectViewBase),
        new PropertyMetadata(null));

        public static readonly DependencyProperty BottomBoundObjectProperty = DependencyProperty.Register(
        "BottomBoundObject",
        typeof(FrameworkElement),
        typeof(GraphObjectViewBase),
        new PropertyMetadata(null));

        /// <summary>
        /// MouseXOffset is subtracted from the computed Canvas.Left, so the point of this element
        /// that lies that far in from its left edge lands on the target position.
        /// </summary>
        public static readonly DependencyProperty MouseXOffsetProperty = DependencyProperty.Register(
        "MouseXOffset",
        typeof(double),
        typeof(GraphObjectViewBase),
        new PropertyMetadata((double)0));

        public static readonly DependencyProperty CanMoveXProperty = DependencyProperty.Register(
        "CanMoveX",
        typeof(bool),
        typeof(GraphObjectViewBase),
        new PropertyMetadata(false));

        public static readonly DependencyProperty CanMoveYProperty = DependencyProperty.Register(
        "CanMoveY",
        typeof(bool),
        typeof(GraphObjectViewBase),
        new PropertyMetadata(false));

        /// <summary>
        /// LeftBoundXPosition and RightBoundXPosition are percents that limit XPosition;
        /// XPositionchanged treats 0 as unset and falls back to 0 and 100.
        /// </summary>
        public static readonly DependencyProperty LeftBoundXPositionProperty = DependencyProperty.Register(
        "LeftBoundXPosition",
        typeof(double),
        typeof(GraphObjectViewBase),
        new PropertyMetadata((double)0));

        public static readonly DependencyProperty RightBoundXPositionProperty = DependencyProperty.Register(
        "RightBoundXPosition",
        typeof(double),
        typeof(GraphObjectViewBase),
        new PropertyMetadata((double)0));

        /// <summary>
        /// While one of these flags is true, the next dispatched pass skips the canvas move for
        /// that axis; every pass clears its flag afterwards.
        /// </summary>
        private bool ignoreXPositionChange;
        private bool ignoreYPositionChange;
        #endregion Attributs

        public GraphObjectViewBase()
        {
            SizeChanged += OnSizeChanged;
        }

        protected virtual void OnSizeChanged(object sender, SizeChangedEventArgs e)
        {
            // The pixel limits come from the bound elements' layout, so a resize re-runs both
            // conversions with the current percents.
            UpdateXPosition();
            UpdateYPosition();
        }

        #region Properties

        public double XPosition
        {
            get
            {
                return (double)GetValue(XPositionProperty);
            }

            set
            {
                SetValue(XPositionProperty, value);
            }
        }

        private static void XPositionchanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var currentObject = d as GraphObjectViewBase;
            // The guard also drops calls from objects that are not GraphObjectViewBase instances.
            if (e.OldValue == e.NewValue || currentObject == null)
            {
                return;
            }

            // crée un nouveau calcul le pourcentage devrais progresser
            double currentOffsetPosition = Convert.ToDouble(e.NewValue);
            // These are the default limits used when the percent bounds are left at 0.
            double leftBound = 0;
            double rightBound = 100;

            // Vérifie les bornes si elles sont modifiés
            if (currentObject.LeftBoundXPosition != 0)
            {
                leftBound = currentObject.LeftBoundXPosition;
            }

            if (currentObject.RightBoundXPosition != 0)
            {
                rightBound = currentObject.RightBoundXPosition;
            }

            // positionne les objets dans la position courante
            // si les valeurs ne sont pas assez valides
            if (currentOffsetPosition < leftBound || currentOffsetPosition > rightBound)
            {
                // Example: with bounds 10 and 90, a new value of 95 goes to SetOutOfBoundPosition
                // along with the old value, and the canvas position is not moved to 95.
                currentObject.SetOutOfBoundPosition(currentOffsetPosition, Convert.ToDouble(e.OldValue));
            }
            else
            {
                SetXPositionInCanvas(currentObject, currentOffsetPosition);
            }
        }

        /// <summary>
        /// The base version puts the old value back only when the control is visible and the old
        /// value lies between LeftBoundXPosition and RightBoundXPosition, or 100 if that is 0.
        /// Writing it back goes through XPositionchanged again, and since the value is now in
        /// range, the element is moved there. When the control is hidden, the out-of-range value
        /// stays and Canvas.Left is left as it was.
        /// </summary>
        protected virtual void SetOutOfBoundPosition(double newPosition, double oldPosition)
        {
            if (IsVisible)
            {
                if (oldPosition >= LeftBoundXPosition && oldPosition <= (RightBoundXPosition != 0 ? RightBoundXPosition : 100))
                {
                    XPosition = oldPosition;
                }
            }
        }

        private static void SetXPositionInCanvas(GraphObjectViewBase currentObject, double currentPosition)
        {
            // The work is queued at Render priority so that it runs after layout has given the
            // bound elements their ActualWidth. Because it is queued, Canvas.Left changes some
            // time after the property already holds the new percent.
            currentObject.Dispatcher.BeginInvoke(new Action(() =>
            {
                if (currentObject.LeftBoundObject != null &&
                    currentObject.RightBoundObject != null &&
                    !currentObject.ignoreXPositionChange)
                {
                    // Position de la bound de positionnement
                    double leftLimite = 0;
                    double rightLimite = 0;
                    // The limits are the centres of the bound objects, since half their width is
                    // added to their left edge.
                    leftLimite = Canvas.GetLeft(currentObject.LeftBoundObject) + (currentObject.LeftBoundObject.ActualWidth / 2);
                    rightLimite = UIDispatcherHelper.Invoke(() => Canvas.GetLeft(currentObject.RightBoundObject) + (currentObject.RightBoundObject.ActualWidth / 2));

                    // Nouvelle position en X selon le pourcentage
                    double newXPosition = (currentPosition * (rightLimite - leftLimite)) / 100;
                    // Example: left limit 50, right limit 450 and 25 percent give 25 × 400 / 100 =
                    // 100, so Canvas.Left becomes 150 minus MouseXOffset, rounded to one decimal.
                    // The NaN check matters because Canvas.GetLeft returns NaN for an element
                    // whose Left was never set.
                    if (!double.IsNaN(newXPosition) && !double.IsInfinity(newXPosition))
                    {
                        Canvas.SetLeft(currentObject, Math.Round(newXPosition + leftLimite - currentObject.MouseXOffset, 1));
                    }
                }

                // Si le positionnement se fait a partir de la vue
                // on signale qu'on peux procéder aux prochaines trames
                currentObject.ignoreXPositionChange = false;
                // The flag is cleared and the event is raised even when the move was skipped, so
                // listeners get the percent from every pass.
                currentObject.XPositionChanged?.Invoke(currentObject, new XPositionChangedEventArg(currentPosition));
            }), DispatcherPriority.Render);
        }

        /// <summary>
        /// The current XPosition is applied again without the range check that XPositionchanged
        /// performs.
        /// </summary>
        public void UpdateXPosition()
        {
            SetXPositionInCanvas(this, XPosition);
        }

        public double YPosition
        {
            get
            {
                return (double)GetValue(YPositionProperty);
            }

            set
            {
                SetValue(YPositionProperty, value);
            }
        }

        private static void YPositionchanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            var currentObject = d as GraphObjectViewBase;
            // Only a positive percent moves the element, so a YPosition of 0 or less leaves
            // Canvas.Top as it is; unlike X, the value is not checked against any percent bounds.
            if (e.OldValue != e.NewValue && currentObject != null)
            {
                // crée un nouveau calcul le pourcentage devrais progresser
                double currentOffsetPosition = Convert.ToDouble(e.NewValue);
                if (currentOffsetPosition > 0d)
                {
                    SetYPositionInCanvas(currentObject, currentOffsetPosition);
                }
            }
        }

        private static void SetYPositionInCanvas(GraphObjectViewBase currentObject, double currentPosition)
        {
            currentObject.Dispatcher.BeginInvoke(new Action(() =>
            {
                if (currentObject.TopBoundObject != null &&
                    currentObject.BottomBoundObject != null &&
                    !currentObject.ignoreYPositionChange)
                {
                    // Position de la bound de positionnement
                    double topLimite = Canvas.GetTop(currentObject.TopBoundObject);
                    // The vertical limits are the bound elements' top edges, not their centres as
                    // on the horizontal axis.
                    double bottomLimite = Canvas.GetTop(currentObject.BottomBoundObject);

                    // Nouvelle position en Y selon le pourcentage
                    double newYPosition = (currentPosition * (bottomLimite - topLimite)) / 100;
                    // Example: top 20, bottom 220 and 50 percent give 100, so Canvas.Top becomes
                    // 120.
                    if (!double.IsNaN(newYPosition) && !double.IsInfinity(newYPosition))
                    {
                        // An EchoView is centred on the target line by subtracting half its Height
                        // and is rounded to whole pixels; other elements are placed by their top
                        // edge and rounded to one decimal.
                        if (currentObject is EchoView)
                        {
                            Canvas.SetTop(currentObject, Math.Round(newYPosition + topLimite - (currentObject.Height / 2d)));
                        }
                        else
                        {
                            Canvas.SetTop(currentObject, Math.Round(newYPosition + topLimite, 1));
                        }
                    }
                }

                // As on the X axis, the flag is cleared and the event is raised whether or not the
                // element was moved.
                currentObject.ignoreYPositionChange = false;
                currentObject.YPositionChanged?.Invoke(currentObject, new YPositionChangedEventArg(currentPosition));
            }), DispatcherPriority.Render);
        }

        public void UpdateYPosition()
        {
            SetYPositionInCanvas(this, YPosition);
        }

        public virtual void SetCanvasXPosition(double left)
        {
            // The conversion is deferred and needs both bound elements. Assigning XPosition goes
            // through XPositionchanged, which checks the range and moves the element. The percent
            // is measured from the bound elements' left edges, while SetXPositionInCanvas places
            // by their centres.
            Dispatcher.BeginInvoke(new Action(() =>
            {
                if (LeftBoundObject != null &&
                    RightBoundObject != null)
                {
                    // Traitement du pourcentage entre les 2 bounds
                    double newXPosition = GetXInBoundAsPercent(left);
                    XPosition = newXPosition;
                }
            }));
        }

        /// <summary>
        /// The check allows a position up to 0.1 percent outside the bound range. Example: with
        /// LeftBoundXPosition 10, a percent of 9.8 gives 10 − 9.8 = 0.2, which is refused.
        /// </summary>
        public virtual bool CanMoveToX(double x)
        {
            // Tolérance de 0.1 pour autoriser le positionnement
            double tolerance = 0.1;
            double leftBoundAsPercent = GetXInBoundAsPercent(x);
            // Here RightBoundXPosition is used as it is, without the 100 fallback that
            // XPositionchanged applies to 0.
            return Math.Round(LeftBoundXPosition, 1) - Math.Round(leftBoundAsPercent, 1) <= tolerance &&
                   Math.Round(leftBoundAsPercent, 1) - Math.Round(RightBoundXPosition, 1) <= tolerance;
        }

        public double GetNearestXBound(double x)
        {
            double distanceFromLeft = Math.Abs(LeftBoundXPosition - GetXInBoundAsPercent(x));
            double distanceFromRight = Math.Abs(RightBoundXPosition - GetXInBoundAsPercent(x));
            // A tie goes to the left bound. Example: bounds 20 and 80 with x at 50 percent give
            // distances of 30 and 30, so 20 is returned.
            return Math.Min(distanceFromLeft, distanceFromRight) == distanceFromLeft
                ? LeftBoundXPosition
                : RightBoundXPosition;
        }

        public virtual void SetNearestBoundXposition(double leftX)
        {
            // The nearest bound is worked out right away, but the assignment waits for the
            // dispatcher, and that assignment then moves the element through XPositionchanged.
            double newPos = GetNearestXBound(leftX);
            Dispatcher.BeginInvoke(new Action(() =>
            {
                XPosition = newPos;
            }));
        }

        /// <summary>
        /// The canvas coordinate's offset from the left bound's left edge is divided by the
        /// distance between the two left edges, result rounded to one decimal. Example: left 0, right
        /// 400, x 100 gives 25.
        /// </summary>
        protected double GetXInBoundAsPercent(double x)
        {
            double left = Canvas.GetLeft(LeftBoundObject);
            double right = Canvas.GetLeft(RightBoundObject);
            // When both bound elements share the same Canvas.Left, the division by zero gives
            // infinity or NaN instead of throwing.
            return Math.Round(((x - left) * 100) / (right - left), 1);
        }

        public virtual void SetCanvasYPosition(double top)
        {
            Dispatcher.BeginInvoke(new Action(() =>
            {
                if (TopBoundObject != null &&
                    BottomBoundObject != null)
                {
                    // Traitement du pourcentage entre les 2 bounds
                    double newYPosition = GetYInBoundAsPercent(top);
                    YPosition = newYPosition;
                }
            }));
        }

        /// <summary>
        /// This reverses the vertical conversion from the bound elements' top edges. Example: top
        /// 20, bottom 220 and y 120 give (120 − 20) × 100 / 200 = 50.
        /// </summary>
        protected double GetYInBoundAsPercent(double y)
        {
            double topBound = Canvas.GetTop(TopBoundObject);
            double bottomBound = Canvas.GetTop(BottomBoundObject);
            return Math.Round((y - topBound) * 100 / (bottomBound - topBound), 1);
        }

        public FrameworkElement LeftBoundObject
        {
            get
            {
                return (FrameworkElement)GetValue(LeftBoundObjectProperty);
            }

            set
            {
                SetValue(LeftBoundObjectProperty, value);
            }
        }

        public FrameworkElement RightBoundObject
        {
            get
            {
                return (FrameworkElement)GetValue(RightBoundObjectProperty);
            }

            set
            {
                SetValue(RightBoundObjectProperty, value);
            }
        }

        public FrameworkElement TopBoundObject
        {
            get
            {
                return (FrameworkElement)GetValue(TopBoundProperty);
            }

            set
            {
                SetValue(TopBoundProperty, value);
            }
        }

        public FrameworkElement BottomBoundObject
        {
            get
            {
                return (FrameworkElement)GetValue(BottomBoundObjectProperty);
            }

            set
            {
                SetValue(BottomBoundObjectProperty, value);
            }
        }

        public double MouseXOffset
        {
            get
            {
                return (double)GetValue(MouseXOffsetProperty);
            }

            set
            {
                SetValue(MouseXOffsetProperty, value);
            }
        }

        public bool CanMoveX
        {
            get
            {
                return (bool)GetValue(CanMoveXProperty);
            }

            set
            {
                SetValue(CanMoveXProperty, value);
            }
        }

        public bool CanMoveY
        {
            get
            {
                return (bool)GetValue(CanMoveYProperty);
            }

            set
            {
                SetValue(CanMoveYProperty, value);
            }
        }

        public double LeftBoundXPosition
        {
            get
            {
                return (double)GetValue(LeftBoundXPositionProperty);
            }

            set
            {
                SetValue(LeftBoundXPositionProperty, value);
            }
        }

        public double RightBoundXPosition
        {
            get
            {
                return (double)GetValue(RightBoundXPositionProperty);
            }

            set
            {
                SetValue(RightBoundXPositionProperty, value);
            }
        }
        #endregion Properties

        #region Event

        /// <summary>
        /// Both events are raised from the dispatched pass after each positioning attempt and carry
        /// the percent that was applied.
        /// </summary>
        public event EventHandler<XPositionChangedEventArg> XPositionChanged;

        public event EventHandler<YPositionChangedEventArg> YPositionChanged;
        #endregion Event
    }
}
