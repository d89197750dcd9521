/*
 * Keeps a draggable graph marker inside its limits: it may move only while its right edge stays
 * left of a right-hand bound object on the canvas, it snaps to the nearest bound shifted left by
 * its own width in percent, and positions above 100 are pinned to 99.
 */
using System;
using System.Windows;
using System.Windows.Controls;

namespace MainModulePresentation.Views.Graph
{
    /// <summary>
    /// Interaction logic for TargetView.xaml
    /// </summary>
    public partial class TargetView
    {
        #region Construction | Init

        /// <summary>
        /// Initializes a new instance of the <see cref="TargetView"/> class.
        /// </summary>
        public TargetView()
        {
            InitializeComponent();
        }

        #endregion Construction | Init

        #region Public Methods

        /// <inheritdoc />
        public override bool CanMoveToX(double x)
        {
            // x is the marker's left edge, so adding ActualWidth tests its right edge against the
            // bound object's canvas left; both this test and the base check must pass.
            return x + ActualWidth <= Canvas.GetLeft((UIElement)RightBoundObject) &&
                   base.CanMoveToX(x);
        }

        /// <inheritdoc />
        public override void SetNearestBoundXposition(double leftX)
        {
            var newPos = GetNearestXBound(leftX) - GetXInBoundAsPercent(ActualWidth);

            // The new XPosition is queued on the dispatcher rather than set here, so it takes
            // effect after the current call returns.
            Dispatcher.BeginInvoke((Action)(() => { XPosition = newPos; }));
        }

        #endregion Public Methods

        #region Protected Methods

        /// <inheritdoc />
        protected override void SetOutOfBoundPosition(double newPosition, double oldPosition)
        {
            // For example, a requested 120 becomes 99, while anything up to 100 goes to the base
            // handling.
            if (newPosition > 100)
            {
                XPosition = 99d;
            }
            else
            {
                base.SetOutOfBoundPosition(newPosition, oldPosition);
            }
        }

        #endregion Protected Methods
    }
}
