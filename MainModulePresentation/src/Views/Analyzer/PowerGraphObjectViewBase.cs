/*
 * Base for power-graph elements whose height is a power percentage of the vertical span between
 * two bounding lines. Setting LineHeight triggers OnLineHeightChange, which calls SetLineHeight to
 * size the element and pin its bottom edge to the bottom line on the canvas. UpdateLineHeight
 * reruns that calculation with the current value for when the bound lines have moved. IsDashedLine
 * is only stored here.
 */
using System;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Shapes;
using MainModulePresentation.Views.Graph;

namespace MainModulePresentation.Views.Analyzer
{
    public class PowerGraphObjectViewBase : GraphObjectViewBase
    {
        // Using a DependencyProperty as the backing store for LineHeight.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty LineHeightProperty = DependencyProperty.Register("LineHeight", typeof(double), typeof(PowerGraphObjectViewBase), new PropertyMetadata(0.0, OnLineHeightChange));

        // Using a DependencyProperty as the backing store for IsDashedLine.  This enables animation, styling, binding, etc...
        public static readonly DependencyProperty IsDashedLineProperty = DependencyProperty.Register("IsDashedLine", typeof(bool), typeof(PowerGraphObjectViewBase), new PropertyMetadata(false));

        public override void SetCanvasXPosition(double left)
        {
            base.SetCanvasXPosition(left);
        }

        public double LineHeight
        {
            get { return (double)GetValue(LineHeightProperty); }
            set { SetValue(LineHeightProperty, value); }
        }

        private static void OnLineHeightChange(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            PowerGraphObjectViewBase graphObj = d as PowerGraphObjectViewBase;
            if (graphObj != null)
            {
                SetLineHeight(Convert.ToDouble(e.NewValue), graphObj);
            }
        }

        /// <summary>
        /// Uses each bound line's Y1 as its vertical origin, and the percentage scaling applies
        /// only when both bounds are Lines.
        /// </summary>
        private static void SetLineHeight(double power, PowerGraphObjectViewBase graphObj)
        {
            Line bottomBound = graphObj.BottomBoundObject as Line;
            Line topBound = graphObj.TopBoundObject as Line;

            // test if the TopBoundObject and BottomBoundObject are effectively set
            if ((graphObj.TopBoundObject != null) &&
                (graphObj.BottomBoundObject != null) &&
                (bottomBound != null) &&
                (topBound != null))
            {
                double bottomOrigin = bottomBound.Y1;
                double topOrigin = topBound.Y1;

                // set height
                graphObj.Height = Math.Abs((bottomOrigin - topOrigin) * power / 100);

                // set top
                Canvas.SetTop(graphObj, bottomOrigin - graphObj.Height);
            }
            // if not, consider height = power
            else
            {
                // Without both bound lines, the value is used as a raw height and the canvas top
                // is left unchanged.
                graphObj.Height = power;
            }
        }

        public void UpdateLineHeight()
        {
            SetLineHeight(LineHeight, this);
        }

        public bool IsDashedLine
        {
            get { return (bool)GetValue(IsDashedLineProperty); }
            set { SetValue(IsDashedLineProperty, value); }
        }
    }
}
