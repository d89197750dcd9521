/*
 * When Return is pressed in a TextBox, it writes the Text binding to its source and then moves
 * keyboard focus to the next element in tab order.
 */
namespace MainModulePresentation.Behavior
{
    using System.Windows.Controls;
    using System.Windows.Data;
    using System.Windows.Input;

    using BehaviorBase = System.Windows.Interactivity.Behavior<System.Windows.Controls.TextBox>;

    [System.CLSCompliantAttribute(false)]
    public class TextBoxEnterBehavior : BehaviorBase
    {
        protected override void OnAttached()
        {
            base.OnAttached();
            this.AssociatedObject.KeyDown += AssociatedObject_KeyDown;
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();
            this.AssociatedObject.KeyDown -= AssociatedObject_KeyDown;
        }

        void AssociatedObject_KeyDown(object sender, KeyEventArgs e)
        {
            if (sender is TextBox view)
            {
                if (e.Key == Key.Return)
                {
                    BindingExpression be = view.GetBindingExpression(TextBox.TextProperty);
                    if (be != null)
                    {
                        // UpdateSource writes the current text at once, whatever
                        // UpdateSourceTrigger the binding uses.
                        be.UpdateSource();
                    }
                    // Focus moves even when Text has no binding.
                    this.AssociatedObject.MoveFocus(new TraversalRequest(FocusNavigationDirection.Next));
                }
            }
        }
    }
}
