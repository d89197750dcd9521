/*
 * Writes a TextBox's Text binding to its source on every text change, so the source sees each edit
 * regardless of the binding's own update trigger.
 */
namespace MainModulePresentation.Behavior
{
    using System.Windows.Controls;
    using System.Windows.Data;

    using BehaviorBase = System.Windows.Interactivity.Behavior<System.Windows.Controls.TextBox>;

    public class TextBoxValueBehavior : BehaviorBase
    {
        protected override void OnAttached()
        {
            base.OnAttached();
            this.AssociatedObject.TextChanged += AssociatedObject_TextChanged;
        }

        protected override void OnDetaching()
        {
            base.OnDetaching();
            this.AssociatedObject.TextChanged -= AssociatedObject_TextChanged;
        }

        void AssociatedObject_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (sender is TextBox view)
            {
                BindingExpression be = view.GetBindingExpression(TextBox.TextProperty);
                if (be != null)
                {
                    // Text changes made in code raise TextChanged too, so they are also written
                    // back. With no binding on Text, nothing happens.
                    be.UpdateSource();
                }
            }
        }
    }
}
