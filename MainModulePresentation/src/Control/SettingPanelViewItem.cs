/*
 * Base control for the entries of SettingPanelView. Order holds the entry's position, and OrderId
 * is the key its saved position is stored under.
 */
namespace MainModulePresentation.Control
{
    using System.Windows;
    using System.Windows.Controls;
    using MainModulePresentation.Service;

    public class SettingPanelViewItem : UserControl
    {
        /// <summary>
        /// The default of 0 means entries with no saved order tie, so the stable sort keeps them in
        /// declaration order.
        /// </summary>
        public static readonly DependencyProperty OrderProperty = DependencyProperty.Register("Order", typeof(int), typeof(SettingPanelViewItem), new PropertyMetadata(0));
        /// <summary>
        /// The field is named IdProperty but is registered as "OrderId", the name the wrapper below
        /// uses.
        /// </summary>
        public static readonly DependencyProperty IdProperty = DependencyProperty.Register("OrderId", typeof(string), typeof(SettingPanelViewItem), new PropertyMetadata(string.Empty));

        public int Order
        {
            get { return (int)GetValue(OrderProperty); }
            set { SetValue(OrderProperty, value); }
        }

        public string OrderId
        {
            get { return (string)GetValue(IdProperty); }
            set { SetValue(IdProperty, value); }
        }
    }
}
